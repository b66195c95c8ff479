/*
 * Is a property-grid editor that shows a "…" button (modal style) for the deployment languages.
 * EditValue opens DlgLanguagesToDeploy through the grid's editor service and writes the result
 * into the same LanguagesData object.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment
{
    /// <summary>
    /// Opens DlgLanguagesToDeploy for the languages of the deployment page; OK stores the
    /// languages not to deploy.
    /// </summary>
    public class DeploymentDataLanguagesEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The exact type is required, so a derived type or null comes back unchanged without
            // opening a dialog.
            if (value == null || value.GetType() != typeof(DeploymentData.LanguagesData))
            {
                return value;
            }

            var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService == null)
            {
                return value;
            }

            var data = (DeploymentData.LanguagesData)value;
            // The using block disposes the dialog once it has closed and its result has been read.
            using (var dlg = new DlgLanguagesToDeploy(data.ResourceLanguages, data.LanguagesNotToDeploy))
            {
                if (editorService.ShowDialog(dlg) == DialogResult.OK)
                {
                    // Only OK changes the data. The same instance is returned, mutated in place,
                    // so the grid keeps its reference.
                    data.LanguagesNotToDeploy = dlg.GetLanguagesNotToDeploy();
                }
            }
            return data;
        }
    }
}
