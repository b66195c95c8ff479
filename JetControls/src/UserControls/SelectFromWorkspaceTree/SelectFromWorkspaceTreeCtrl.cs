/*
 * Shows a workspace item and its descendants as a tree, next to a combo box that lists the
 * project-relative paths of DLL or header code components, and keeps the two in step.
 * ShowWorkspaceBaseItem stores the show and allow flags and then builds nodes recursively. Each
 * node is tagged with its workspace item and gets a context menu chosen by item type and flags.
 * The menu handlers add or remove folders and files through the shared Model and its dialogs, then
 * patch the tree to match instead of rebuilding it. Selecting a node, whether by the user or in
 * code, syncs the combo box and raises SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.Properties;
using Solnolia.Controls.Utilities;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.Controls.UserControls.SelectFromWorkspaceTree
{
    public partial class SelectFromWorkspaceTreeCtrl : UserControl
    {

        #region GLOBAL_MEMBERS
        /// <summary>
        /// DllFile and HeaderFile decide which code components go into the combo box, which add
        /// entry folder menus get, and which filter the open file dialog uses.
        /// </summary>
        [Flags]
        public enum ShowItemFlags
        {
            Project = 0x01,
            Folder = 0x02,
            DllFile = 0x04,
            HeaderFile = 0x08
        }

        /// <summary>
        /// AddRemoveFolder enables "Add folder" on project, folder and visu nodes, plus "Remove
        /// Folder" on folder nodes. AddRemoveFileItem enables "Remove" on code component nodes.
        /// </summary>
        [Flags]
        public enum AllowFlags
        {
            AddRemoveFolder = 0x01,
            AddRemoveFileItem = 0x02
        }

        /// <summary>
        /// Raised from TreeViewAfterSelect on every selection change, including ones made in code.
        /// The item is null when the node's tag is not a workspace item.
        /// </summary>
        public event EventHandler<SelectFromWorkspaceTreeEventArgs> SelectionChanged;

        /// <summary>
        /// Caches the image list index per item type, so each type's image is added to the tree's
        /// image list only once.
        /// </summary>
        private Dictionary<WorkspaceItemType, int> _dictItemType2ImageIndex;
        /// <summary>
        /// Read while nodes are built and when the open file dialog is set up, so it must be set
        /// before building, which ShowWorkspaceBaseItem does.
        /// </summary>
        private ShowItemFlags _showFlags;
        private AllowFlags _allowFlags;

        #endregion

        #region CTOR

        public SelectFromWorkspaceTreeCtrl()
        {
            InitializeComponent();
            // Starts empty; AddTreeNode adds one image per item type the first time that type is
            // shown.
            _treeView.ImageList = new ImageList();
            _dictItemType2ImageIndex = new Dictionary<WorkspaceItemType, int>();
        }
        #endregion

        #region PROPERTIES

        public WorkspaceItemType TypeForCombobox { get; set; }

        #endregion

        #region PUBLIC_METHODS
        /// <summary>
        /// Returns null when no node is selected or when the selected node's tag is not a workspace
        /// item.
        /// </summary>
        public JVWorkspaceItemBase GetSelectedWorkspaceItem()
        {
            if (_treeView.SelectedNode == null)
            {
                return null;
            }

            return _treeView.SelectedNode.Tag as JVWorkspaceItemBase;
        }

        public void ShowWorkspaceBaseItem(JVWorkspaceItemBase itemBase, ShowItemFlags showFlags, AllowFlags allowFlags)
        {
            // The flags are stored first because node building reads them. Existing nodes and
            // combo entries are kept, so each call adds one more root with its subtree.
            _showFlags = showFlags;
            _allowFlags = allowFlags;
            AddWorkspaceItemBaseItem(null, itemBase);
        }

        public void SelectWorkspaceBaseItem(JVWorkspaceItemBase itemBase)
        {
            if (itemBase != null)
            {
                if(itemBase.ItemType != WorkspaceItemType.CodeComponentItemType || itemBase.ItemType != WorkspaceItemType.CodeComponentHeaderItemType)
                {                   
                    _comboBox.SelectedText = GetComboboxText(itemBase);

                    // Searches every root node and its subtree; selecting a null node clears the
                    // selection.
                    TreeNode node = null;
                    foreach (TreeNode root in _treeView.Nodes)
                    {
                        // Tag is typed object, so == compares references: the node must hold this
                        // very item instance, not just an equal one.
                        node = root.Tag == itemBase ? root : FindNodeByTag(root, itemBase);
                        if (node != null)
                        {
                            break;
                        }
                    }
                    _treeView.SelectedNode = node;
                }
            }           
        }

        /// <summary>
        /// Depth-first search below node, not checking node itself, comparing Tag by reference.
        /// Returns the first match or null, and returns null at once for a null tag.
        /// </summary>
        private TreeNode FindNodeByTag(TreeNode node, object tag)
        {
            if(tag == null)
            {
                return null;
            }

            foreach(TreeNode child in node.Nodes)
            {
                if(child.Tag == tag)
                {
                    return child;
                }
                var match = FindNodeByTag(child, tag);
                if(match != null)
                {
                    return match;
                }
            }
            return null;        
        }
        #endregion

        #region PRIVATE_METHODS

        /// <summary>
        /// Adds a node for each child of the parent's item; child types that
        /// AddWorkspaceItemBaseItem ignores get no node.
        /// </summary>
        private void AddSubItems(TreeNode parentNode)
        {
            var item = parentNode.Tag as JVWorkspaceItemBase;
            if (item == null)
            {
                return;
            }

            foreach (JVWorkspaceItemBase child in item.Items)
            {
                AddWorkspaceItemBaseItem(parentNode, child);
            }
        }

        /// <summary>
        /// Creates the node for one item with its context menu. For project, folder and visu items
        /// it recurses through AddSubItems to build the whole subtree. Any other item type gets no
        /// node, null is returned, and none of its children are shown.
        /// </summary>
        private TreeNode AddWorkspaceItemBaseItem(TreeNode parentNode, JVWorkspaceItemBase childItem)
        {
            TreeNode node = null;
            switch (childItem.ItemType)
            {
                case WorkspaceItemType.ProjectType:
                case WorkspaceItemType.FolderType:
                case WorkspaceItemType.VisuType:
                {
                    ContextMenu menu = new ContextMenu();
                    if (childItem.ItemType == WorkspaceItemType.FolderType)
                    {
                        // HeaderFile is checked first, so when both flags are set a folder gets
                        // only "Add Header".
                        if (_showFlags.HasFlag(ShowItemFlags.HeaderFile))
                        {
                            MenuItem addHeader = new MenuItem("Add Header");
                            addHeader.Click += AddDllOrHeaderMenuItem_Click;
                            menu.MenuItems.Add(addHeader);
                        }
                        else if (_showFlags.HasFlag(ShowItemFlags.DllFile))
                        {
                            MenuItem addDll = new MenuItem("Add Dll");
                            addDll.Click += AddDllOrHeaderMenuItem_Click;
                            menu.MenuItems.Add(addDll);
                        }
                    }

                    if (_allowFlags.HasFlag(AllowFlags.AddRemoveFolder))
                    {
                        // The separator is added only when a file entry already exists, so the
                        // menu never starts with one.
                        if (menu.MenuItems.Count > 0)
                        {
                            menu.MenuItems.Add("-");
                        }

                        MenuItem item = new MenuItem("Add folder");
                        item.Click += OnAddFolderClicked;
                        menu.MenuItems.Add(item);

                        if (childItem.ItemType == WorkspaceItemType.FolderType)
                        {
                            MenuItem removeItem = new MenuItem("Remove Folder");
                            removeItem.Click += OnRemoveFolderClicked;
                            menu.MenuItems.Add(removeItem);
                        }
                    }

                    menu.Tag = childItem;

                    // The node is added before its children so that AddSubItems can read the item
                    // back from the node's tag.
                    node = AddTreeNode(parentNode, childItem, menu);
                    AddSubItems(node);
                }
                    break;
                case WorkspaceItemType.CodeComponentItemType:
                case WorkspaceItemType.CodeComponentHeaderItemType:
                {
                    ContextMenu menu = new ContextMenu();

                    // Without AddRemoveFileItem the file node still gets a menu, but an empty one.
                    if (_allowFlags.HasFlag(AllowFlags.AddRemoveFileItem))
                    {
                        MenuItem item = new MenuItem("Remove");
                        item.Click += OnRemoveFileClicked;
                        menu.MenuItems.Add(item);
                    }

                    node = AddTreeNode(parentNode, childItem, menu);
                }
                    break;
            }
            return node;
        }

        private TreeNode AddTreeNode(TreeNode parentNode, JVWorkspaceItemBase itemBase, ContextMenu menu)
        {
            TreeNode treeNode = new TreeNode();

            int iImageIndex;
            // Example: the first folder node adds the folder image and stores its index, say 2,
            // and every later folder node reuses 2. White is passed as the image's transparent
            // colour.
            if (!_dictItemType2ImageIndex.TryGetValue(itemBase.ItemType, out iImageIndex))
            {
                iImageIndex = _treeView.ImageList.Images.Add(GetImage(itemBase.ItemType), Color.White);
                _dictItemType2ImageIndex.Add(itemBase.ItemType, iImageIndex);
            }

            treeNode.ImageIndex = iImageIndex;
            treeNode.SelectedImageIndex = iImageIndex;
            treeNode.Text = itemBase.DisplayName;
            treeNode.ContextMenu = menu;

            treeNode.Tag = itemBase;
            // The menu handlers find the clicked node through this tag, so it replaces any tag set
            // on the menu earlier.
            menu.Tag = treeNode;

            if (parentNode == null)
            {
                _treeView.Nodes.Add(treeNode);
            }
            else
            {
                parentNode.Nodes.Add(treeNode);
            }


            // Combo entries follow the order in which the tree is built.
            if (IsItemTypeForCombobox(itemBase.ItemType))
            {
                _comboBox.Items.Add(GetComboboxText(itemBase));
            }

            return treeNode;
        }

        /// <summary>
        /// With DllFile only code component items qualify, with HeaderFile only header items, and
        /// with both flags either type. Without these flags nothing goes into the combo box.
        /// </summary>
        private bool IsItemTypeForCombobox(WorkspaceItemType type)
        {
            var result = false;
            if (_showFlags.HasFlag(ShowItemFlags.DllFile))
            {
               result = type == WorkspaceItemType.CodeComponentItemType;
            }

            if(result)
            {
                return true;
            }

            if(_showFlags.HasFlag(ShowItemFlags.HeaderFile))
            {
                result = type == WorkspaceItemType.CodeComponentHeaderItemType;
            }
            return result;
        }

        /// <summary>
        /// Returns the item's path relative to its project path, or an empty string for null, which
        /// TreeViewAfterSelect uses when a selection has no item.
        /// </summary>
        private string GetComboboxText(JVWorkspaceItemBase itemBase)
        {
            if(itemBase == null)
            {
                return string.Empty;
            }

            return JetFileUtils.RelativePathTo(itemBase.Project.ProjectPath, itemBase.ItemPath);
        }

        /// <summary>
        /// Asks for confirmation, then removes the item through the model, also from disk when the
        /// dialog's RemoveFromDisk says so, and takes the node and its subtree out of the tree.
        /// Cancelling changes nothing, and a node whose tag is not a JVFileItem is ignored.
        /// </summary>
        private void OnRemoveFolderClicked(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
            {
                return;
            }

            // item.Parent is the context menu the entry belongs to, and AddTreeNode set that
            // menu's Tag to the node.
            Menu contextMenu = item.Parent;
            TreeNode selectedNode = contextMenu.Tag as TreeNode;
            if (selectedNode == null)
            {
                return;
            }

            JVFileItem folderItemBase = selectedNode.Tag as JVFileItem;
            if (folderItemBase == null)
            {
                return;
            }

            // Removes from the model and the tree, as in OnRemoveFileClicked.
            DlgDeleteItem dlg = new DlgDeleteItem("Remove: " + folderItemBase.Name, "Do You really want to delete the selected folder ?", true);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                Model.Instance.RemoveFile(folderItemBase, dlg.RemoveFromDisk);
                selectedNode.Remove();
            }
        }

        private void OnAddFolderClicked(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
            {
                return;
            }

            Menu contextMenu = item.Parent;
            TreeNode selectedNode = contextMenu.Tag as TreeNode;
            if (selectedNode == null)
            {
                return;
            }

            JVWorkspaceItemBase parentItemBase = selectedNode.Tag as JVWorkspaceItemBase;
            if (parentItemBase == null)
            {
                return;
            }

            DlgAddFolder dlgAddFolder = new DlgAddFolder(parentItemBase);

            // The default name is pre-filled only when the parent has no item at that path yet.
            // Example: a parent item path C:\W\P\x gives the checked path C:\W\P\ExecuteFunction.
            const string defaultFolderName = "ExecuteFunction";
            var path = System.IO.Path.GetDirectoryName(parentItemBase.ItemPath) + "\\" + defaultFolderName;
            if (parentItemBase.FindByPath(path) == null)
            {
                dlgAddFolder.FolderName = defaultFolderName;
            }
            // Cancelling the name dialog returns here with nothing changed.
            if (dlgAddFolder.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // Built the same way as the path checked above, but with the name entered in the
            // dialog.
            string newPath = System.IO.Path.GetDirectoryName(parentItemBase.ItemPath) + System.IO.Path.DirectorySeparatorChar + dlgAddFolder.FolderName;

            var addExistingFolder = false;
            // A directory that already exists on disk may be added to the project instead of
            // created; answering No aborts.
            if (System.IO.Directory.Exists(newPath))
            {
                string message = String.Format("The folder '{0}' already exists. \nDo you want to add this folder to the project?", dlgAddFolder.FolderName);

                if (DialogResult.No == MessageBox.Show(message, dlgAddFolder.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    return;
                }
                addExistingFolder = true;
            }

            JVFileItem newItem;
            // The model reports failure by leaving newItem null, in which case the tree is left as
            // it is.
            Model.Instance.AddFolder(parentItemBase, dlgAddFolder.FolderName, addExistingFolder, out newItem);

            if (newItem == null)
            {
                return;
            }
            // Building the node also builds any subtree of the new folder, and selecting it fires
            // TreeViewAfterSelect and therefore SelectionChanged.
            var node = AddWorkspaceItemBaseItem(selectedNode, newItem);
            _treeView.SelectedNode = node;
        }

        /// <summary>
        /// Maps item types to resource images; any type not listed gets the Trigger image.
        /// </summary>
        private Image GetImage(WorkspaceItemType itemType)
        {
            switch (itemType)
            {
                case WorkspaceItemType.ProjectType:
                    return Resources.Project;
                case WorkspaceItemType.VisuType:
                    return Resources.Visualisation;
                case WorkspaceItemType.FolderType:
                    return Resources.CloseFolder;
                case WorkspaceItemType.CodeComponentHeaderItemType:
                    return Resources.CodeComponentHeader;
                case WorkspaceItemType.CodeComponentItemType:
                    return Resources.CodeComponent;
                default:
                    return Resources.Trigger;
            }
        }

        private void TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            JVWorkspaceItemBase item = null;
            if (e.Node != null)
            {
                item = e.Node.Tag as JVWorkspaceItemBase;
            }

            // Relative path of the selected item, or empty when there is no item.
            string comboBoxText = GetComboboxText(item);

            // FindStringExact returns -1 when there is no match, which clears the combo selection, e.g.
            // for folders or null.
            _comboBox.SelectedIndex = _comboBox.FindStringExact(comboBoxText);

            var handler = SelectionChanged;
            if (handler != null)
            {
                handler(this, new SelectFromWorkspaceTreeEventArgs(item));
            }
        }

        /// <summary>
        /// Same flow as OnRemoveFolderClicked, but for file nodes: confirm, remove in the model
        /// (optionally from disk), then remove the node.
        /// </summary>
        private void OnRemoveFileClicked(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
            {
                return;
            }

            Menu contextMenu = item.Parent;
            TreeNode selectedNode = contextMenu.Tag as TreeNode;
            if (selectedNode == null)
            {
                return;
            }

            JVFileItem itemBase = selectedNode.Tag as JVFileItem;
            if (itemBase == null)
            {
                return;
            }

            DlgDeleteItem dlg = new DlgDeleteItem("Remove: " + itemBase.Name, "Do You really want to delete the selected file?", true);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                Model.Instance.RemoveFile(itemBase, dlg.RemoveFromDisk);
                selectedNode.Remove();
            }
        }

        /// <summary>
        /// Lets the user pick a file, adds it under the clicked node's item and mirrors each new
        /// item in the tree, selecting only the first new node.
        /// </summary>
        private void AddDllOrHeaderMenuItem_Click(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
            {
                return;
            }

            Menu contextMenu = item.Parent;
            TreeNode selectedNode = contextMenu.Tag as TreeNode;
            if (selectedNode == null)
            {
                return;
            }

            JVWorkspaceItemBase itemBase = selectedNode.Tag as JVWorkspaceItemBase;
            if (itemBase == null)
            {
                return;
            }

            List<JVFileItem> items;
            // Multiselect is off, but the result is a list, so every returned item is still added.
            AddFileTo(itemBase, false, out items);

            if (items == null)
            {
                return;
            }

            for (int i = 0; i < items.Count; i++)
            {
                var node = AddWorkspaceItemBaseItem(selectedNode, items[i]);
                if (i == 0)
                {
                    _treeView.SelectedNode = node;
                }
            }
        }

        /// <summary>
        /// Opens a file dialog starting in JVEnvironment.ActualFolder, set up for DLLs if DllFile
        /// is set, otherwise for headers if HeaderFile is set; with neither flag it has no filter
        /// or title. Returns null items on cancel, otherwise passes the dialog to
        /// AddFilesToWorkspaceItemBase.AddFile, which fills the list.
        /// </summary>
        private void AddFileTo(JVWorkspaceItemBase parentItem, bool allowMultiselect, out List<JVFileItem> newFileItems)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
            
                AddExtension = true,
                CheckFileExists = true,
                CheckPathExists = true,
                DereferenceLinks = true,
                InitialDirectory = JVEnvironment.ActualFolder,
                Multiselect = allowMultiselect,
                RestoreDirectory = false,
                SupportMultiDottedExtensions = false
            };

            if (_showFlags.HasFlag(ShowItemFlags.DllFile))
            {
                // DefaultExt takes the extension without its dot, so dots at either end are
                // trimmed and the text is lowercased.
                openFileDialog.DefaultExt = ResFile.EXT_DLL.Trim(new char[] { '.' }).ToLower();
                openFileDialog.Filter = ResFile.FILTER_DLL;
                openFileDialog.Title = Properties.Resources.SelectFromWorkspaceTreeCtrl_AddFileTo_Select_a_dll_file;
            }
            else if (_showFlags.HasFlag(ShowItemFlags.HeaderFile))
            {
                openFileDialog.DefaultExt = ResFile.EXT_H.Trim(new char[] { '.' }).ToLower();
                openFileDialog.Filter = ResFile.FILTER_H;
                openFileDialog.Title = Properties.Resources.SelectFromWorkspaceTreeCtrl_AddFileTo_Select_a_header_file;
            }
          
            if (openFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                newFileItems = null;
                return;
            }

            AddFilesToWorkspaceItemBase.AddFile(this, openFileDialog, parentItem, false, out newFileItems);
        }
        
        #endregion

    }
}
