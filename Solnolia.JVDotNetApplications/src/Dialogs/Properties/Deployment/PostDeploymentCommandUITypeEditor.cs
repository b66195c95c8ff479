/*
 * Is a property-grid editor with modal style for the post-deployment command. EditValue opens
 * DlgDefinePostStepCommand, giving it the resource title, the project path and the current
 * command. It copies the dialog's Command back into the same PostDeploymentData object and returns
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Solnolia.Controls.Dialogs;
using Solnolia.JVDotNetApplications.Properties;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment
{
    /// <summary>
    /// Edits the command run after a deployment, like the post-build command of the compiler
    /// page.
    /// </summary>
    public class PostDeploymentCommandUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Any value that is not exactly PostDeploymentData, or is null, comes back untouched.
            if (value == null || value.GetType() != typeof(DeploymentData.PostDeploymentData))
            {
                return value;
            }

            var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService == null)
            {
                return value;
            }

            var data = (DeploymentData.PostDeploymentData)value;
            var dlgDefinePostStepCommand = new DlgDefinePostStepCommand(Resources.PostDeployCommand, data.ProjectPath, data.PostDeploymentCommand);

            // The dialog result is not checked, so the next line reads Command back whichever way
            // the dialog was closed.
            editorService.ShowDialog(dlgDefinePostStepCommand);

            data.PostDeploymentCommand = dlgDefinePostStepCommand.Command;
            return data;
        }
    }
}
