using System;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Controls.UserControls.SelectFromWorkspaceTree;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.UserControls.DllFunctionCall
{
    /// <summary>
    /// Selection of dll file for function call attribute
    /// </summary>
    public partial class DlgUCSelectFromList : Form
    {
        private readonly JVProjectItem _project;
        private readonly SelectionMode _selectionMode;
        private JVWorkspaceItemBase _initialTreeNode;

        /// <summary>
        /// Sets the selected item.
        /// </summary>
        /// <param name="itemBase">The item base.</param>
        public void SetSelectedWorkspaceBaseItem(JVWorkspaceItemBase itemBase )
        {
            // Node to select once the tree is filled in OnLoad.
            _initialTreeNode = itemBase;
            // The Select button is enabled only through this handler, so this must be called
            // before the dialog is shown; every call adds another subscription.
            _workspaceTreeCtrl.SelectionChanged += OnWorkspaceTreeCtrl_SelectionChanged;
        }

        /// <summary>
        /// Changed selection in slection tree 
        /// </summary>
        /// <param name="sender">The object that pass this event.</param>
        /// <param name="e">The message that needs to be passed.</param>
        private void OnWorkspaceTreeCtrl_SelectionChanged(object sender, SelectFromWorkspaceTreeEventArgs e)
        {
            // Events without an item, or raised by another tree, disable Select.
            if ((e == null) || (e.JVWorkspaceItemBase == null) || (sender != _workspaceTreeCtrl))
            {
                _buttonSelect.Enabled = false;
                return;
            }

            bool enableSelectButton = false;

            switch (_selectionMode)
            {
                case SelectionMode.DllFile:
                    if (e.JVWorkspaceItemBase.ItemType == WorkspaceItemType.DllItem)
                    {
                        enableSelectButton = true;
                    }
                    break;
                case SelectionMode.HeaderFile:
                    if (e.JVWorkspaceItemBase.ItemType == WorkspaceItemType.Header)
                    {
                        enableSelectButton = true;
                    }
                    break;
                default:
                    // Only the two defined modes are handled; any other value throws.
                    throw new ArgumentOutOfRangeException();
            }

            _buttonSelect.Enabled = enableSelectButton;
        }

        /// <summary>
        /// DLL selection mode. A dll file can be selected or a header file. 
        /// </summary>
        public enum SelectionMode
        {
            /// <summary>
            /// Selected item shall by a dll file.
            /// </summary>
            DllFile = 0,
            /// <summary>
            /// Selected item shall by a header file.
            /// </summary>
            HeaderFile = 1,
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DlgUCSelectFromList"/> class.
        /// </summary>
        /// <param name="project">Select project before.</param>
        /// <param name="selectionMode">The selection mode.
        /// <see cref="SelectionMode"/></param>
        public DlgUCSelectFromList(JVProjectItem project, SelectionMode selectionMode )
        {
            InitializeComponent();
            _project = project;
            _selectionMode = selectionMode;
            // _buttonSelect is the AcceptButton with DialogResult OK, so it stays disabled until
            // an item of the requested type is selected.
            _buttonSelect.Enabled = false;
        }

        /// <summary>
        /// Initialize dlg contents.
        /// </summary>
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );
            SelectFromWorkspaceTreeCtrl.AllowFlags projectAllowFlags = SelectFromWorkspaceTreeCtrl.AllowFlags.AddRemoveFolder |
                SelectFromWorkspaceTreeCtrl.AllowFlags.AddRemoveFileItem;

            // Project and folders are always shown; files only of the type matching the mode, with
            // headers for every mode other than DllFile.
            SelectFromWorkspaceTreeCtrl.ShowItemFlags showItemFlags = SelectFromWorkspaceTreeCtrl.ShowItemFlags.Project |
                SelectFromWorkspaceTreeCtrl.ShowItemFlags.Folder;
            if (_selectionMode == SelectionMode.DllFile)
            {
                showItemFlags |= SelectFromWorkspaceTreeCtrl.ShowItemFlags.DllFile;
            }
            else
            {
                showItemFlags |= SelectFromWorkspaceTreeCtrl.ShowItemFlags.HeaderFile;
            }

            _workspaceTreeCtrl.ShowWorkspaceBaseItem( _project, showItemFlags, projectAllowFlags);
            // Runs after the tree has been filled by ShowWorkspaceBaseItem.
            _workspaceTreeCtrl.SelectWorkspaceBaseItem(_initialTreeNode);
        }

        /// <summary>
        /// Gets the selected dll or header file.
        /// </summary>
        /// <returns>Path of the selected file.</returns>
        public string GetSelectedDllOrHeaderFile()
        {
            JVWorkspaceItemBase selectedItem = _workspaceTreeCtrl.GetSelectedWorkspaceItem();
            if (selectedItem != null)
            {
                if (selectedItem.ItemType == WorkspaceItemType.DllItem ||
                    selectedItem.ItemType == WorkspaceItemType.Header)
                {
                    // Returns the path relative to the project path; either file type is accepted
                    // here regardless of the mode.
                    return selectedItem.Project.ProjectPath.RelativePathTo(selectedItem.ItemPath);
                }
            }
            // Empty when nothing, a folder or the project is selected.
            return string.Empty;
        }
    }
}
