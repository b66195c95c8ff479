/*
 * Lets a property grid edit a list of protected files and folders in a modal dialog.
 * ProtectedFilesAndFoldersData wraps the list and shows a fixed placeholder text. Its editor opens
 * DlgProtectedFilesandFolders with a title chosen by whether the edited object is compiler or
 * deployment data. On OK with changes, it returns a struct carrying the new list and raises a
 * property-changed notice.
 */
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Solnolia.JVDotNetApplications.Dialogs.Properties.Compiler;
using Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties
{
    [TypeConverter(typeof(PropertiesStructConverter))]
    [Editor(typeof(ProtectedFilesAndFoldersEditor), typeof(UITypeEditor))]
    [PropertiesSupported(false)]
    internal struct ProtectedFilesAndFoldersData: IPropertiesDataStruct
    {
        
        /// <summary>
        /// Hidden from the grid; only the editor reads and replaces it.
        /// </summary>
        [Browsable(false)]
        internal List<JetProtectedFileOrFolder> ProtectedFilesAndFolders { get; set; }


        public string DisplayText()
        {
            return "(List Of Files And Folders)";
        }
    }

    internal class ProtectedFilesAndFoldersEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// A value of any other type comes back unchanged, as does null or a missing editor
        /// service. Because the data is a struct, the edited copy reaches the grid only through the
        /// returned value, which is replaced on OK even when nothing changed.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if ((value != null) && (value.GetType() != typeof(ProtectedFilesAndFoldersData)))
            {
                return value;
            }
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService != null && value != null)
            {   
                ProtectedFilesAndFoldersData data = (ProtectedFilesAndFoldersData)value;
                // Stays empty when the edited object is neither compiler nor deployment data.
                string title = string.Empty;
                CompilerData compiler = context.Instance as CompilerData;
                if (compiler != null)
                {
                    title = ResUserControls.DlgTitleProtectedFilesAndFolders;
                }
                DeploymentData deployment = context.Instance as DeploymentData;
                if (deployment != null)
                {
                    title = ResUserControls.DlgTitleExcludedDeploýmentFilesAndFolders;
                }
                DlgProtectedFilesandFolders dlg = new DlgProtectedFilesandFolders(data.ProtectedFilesAndFolders, title);
                if (editorService.ShowDialog(dlg) == System.Windows.Forms.DialogResult.OK)
                {
                    if (dlg.HasChanges)
                    {
                        data.ProtectedFilesAndFolders = dlg.ProtectedFilesAndFolders;
                        // Each owner is notified through its own notifier, and only when it has
                        // one.
                        if (compiler != null && compiler.PropertyChangedNotifier != null)
                        {
                            compiler.PropertyChangedNotifier.OnPropertyChanged("CompilerData.ProtectedFilesAndFolders");
                        } 
                        if (deployment != null && deployment.PropertyChangedNotifier != null)
                        {
                            deployment.PropertyChangedNotifier.OnPropertyChanged("CompilerData.ExcludedDeploymentFilesAndFolders");
                        }
                    }
                    value = data;
                }
                
            }
            return value;
        }
    }
}
