/*
 * Edits one PLAYSOUND macro command line: OnLoad splits the stored line into a sound path, a
 * signed loop count and a display argument, and fills the dialog from them. OnLoad also lists the
 * project's sound files and the local variables in the combo box, and builds a sorted tree of
 * visualisation folders, folders and sound files from the project item. Context menus on tree
 * nodes add folders, add or remove sound files through Model.Instance, or play a file with the
 * shell. Selecting a sound node writes its slash path into the combo. OK, or a double-click on a
 * sound node, rebuilds MacroCommandLine from the controls.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.Properties;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

#endregion

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    public class DlgSelectPlaySound : StorableForm
    {
        /// <summary>
        /// Lower-case extensions without the dot. OnLoad's combo filling, IsSoundFileItem and the
        /// open-file filter all read this list, so adding an entry widens all three at once.
        /// </summary>
        private readonly List<string> _listValidSoundExtensions = new List<string>();
        /// <summary>
        /// Root of the tree and base for relative paths. It is also passed to DisplayComboboxHelper
        /// on load and save.
        /// </summary>
        private readonly JVProjectItem _projectItem;
        private IContainer components;
        private CheckBox checkBoxDuration;
        private TextBox textBoxLoops;
        private Label label1;
        private ComboBox comboBoxValue;
        private TreeView treeViewItems;
        private Button buttonCancel;
        private Button buttonOk;
        private ImageList imageListTree;
        private ComboBox _comboBoxDisplay;
        private Label label2;

        /// <summary>
        /// Only stores the inputs here; the combo, the tree and the parsed values are filled in
        /// OnLoad once the controls exist.
        /// </summary>
        public DlgSelectPlaySound(string sCommandLine, List<string> listLocalVars, JVProjectItem projectItem, string sEventParameterOrExternVariables)
        {
            MacroCommandLine = sCommandLine;
            LocalVariables = listLocalVars;
            _projectItem = projectItem;
            _listValidSoundExtensions = new List<string>
            {
                @"wav",
                @"mp3"
            };
            EventParameterOrExternVariables = sEventParameterOrExternVariables;
            InitializeComponent();
        }

        public List<string> LocalVariables { get; set; }
        public string MacroCommandLine { get; set; }

        /// <summary>
        /// Not parsed here; it is only handed to DisplayComboboxHelper.Load to fill the display
        /// combo.
        /// </summary>
        private string EventParameterOrExternVariables { get; set; }

        /// <summary>
        /// Win32 shell call used to open a sound file with its associated program; the returned
        /// handle is ignored.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation,
            string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = ResMacros.PLAYSOUND;

            // Collects project files of type Otherfile. The third argument is passed as true to
            // GetFileItemsByType.
            var listItems = Model.Instance.GetFileItemsByType(_projectItem, WorkspaceItemType.Otherfile, true);
            foreach (var soundFile in listItems)
            {
                foreach (var extension in _listValidSoundExtensions)
                {
                    // Prefix test on the dot-stripped extension, ordinal and so case-sensitive.
                    // IsSoundFileItem instead lower-cases and needs an exact match.
                    if (soundFile.FileExtension.Trim(new[] {'.'}).IndexOf(extension, StringComparison.Ordinal) == 0)
                    {
                        // Turns the path into a project-relative entry with forward slashes. A
                        // result of ".\Sounds\beep.wav" becomes "Sounds/beep.wav" after the trim
                        // and replace.
                        var s = JetFileUtils.RelativePathTo(Path.GetDirectoryName(_projectItem.ItemPath), soundFile.ItemPath);
                        s = s.Trim(new[] {'.', '\\'});
                        s = s.Replace('\\', '/');
                        comboBoxValue.Items.Add(s);
                    }
                }
            }

            foreach (var s in LocalVariables)
            {
                comboBoxValue.Items.Add(s);
            }

            var sText = string.Empty;
            var iLoops = 1;
            // Removes the command name and the surrounding spaces and parentheses, then splits on
            // commas. For example, (  "Sounds/beep.wav", -3, X  ) gives parts "Sounds/beep.wav" in
            // quotes, " -3" and " X". With fewer than two parts, the defaults of no path and one
            // loop stay.
            var parameterText = MacroCommandLine.Replace(ResMacros.PLAYSOUND, string.Empty);
            parameterText = parameterText.Trim(new[] {' ', '(', ')'});

            var split = parameterText.Split(',');
            if (split.Length >= 2)
            {
                sText = split[0].Trim('"');
                iLoops = JVConvert.toInt(split[1]);
            }

            if (!string.IsNullOrEmpty(sText))
            {
                comboBoxValue.SelectedItem = sText;
            }

            // A negative count stores "use duration": -3 checks the box and shows 3. A zero shows
            // as 1. buttonOk_Click negates the value again when the box is checked.
            if (iLoops < 0)
            {
                checkBoxDuration.Checked = true;
                iLoops *= -1;
            }

            if (iLoops == 0)
            {
                iLoops = 1;
            }

            textBoxLoops.Text = iLoops.ToString(CultureInfo.InvariantCulture);

            // These keys are the ImageKey values that AddTreeNode assigns to nodes.
            imageListTree.Images.Add("project", Resources.Project);
            imageListTree.Images.Add("visufolder", Resources.Visualisation);
            imageListTree.Images.Add("folderopened", Resources.openfolder16);
            imageListTree.Images.Add("otherfile", Resources.OtherFile);
            imageListTree.Images.Add("otherfilelink", Resources.OtherFileLnk);


            // Only the double-click handler is attached here; AfterSelect is wired in
            // InitializeComponent.
            treeViewItems.NodeMouseDoubleClick += treeViewItems_NodeMouseDoubleClick;

            treeViewItems.BeginUpdate();
            // The sorter compares the names of the tagged workspace items; the untagged project
            // root compares equal to everything.
            treeViewItems.TreeViewNodeSorter = new NodeSorter();

            var tnProject = new TreeNode(_projectItem.Name);
            tnProject.ImageKey = @"project";
            treeViewItems.Nodes.Add(tnProject);

            foreach (var item in _projectItem.Items)
            {
                AddTreeNode(item, tnProject);
            }

            treeViewItems.ExpandAll();

            // Runs after the tree is built, because the search walks existing nodes. Selecting the
            // match raises AfterSelect, which writes the same slash path back into the combo.
            var foundNode = FindNodeByText(treeViewItems.Nodes, comboBoxValue.Text);
            if (foundNode != null)
            {
                treeViewItems.SelectedNode = foundNode;
            }

            // The optional third comma part of the command line is the stored display value; an
            // empty string is passed when it is missing.
            DisplayComboboxHelper.Load(_comboBoxDisplay,
                split.Length > 2 ? split[2] : "",
                EventParameterOrExternVariables,
                _projectItem);

            treeViewItems.EndUpdate();

            Cursor = Cursors.Default;
            Text = ResMacros.PLAYSOUND;
        }

        /// <summary>
        /// Depth-first search that returns the first sound-file node whose slash path
        /// (GetNodeFullName) equals sText, ignoring case. Folder and other nodes are never
        /// returned, but their children are searched. A null collection or empty text gives null.
        /// </summary>
        private TreeNode FindNodeByText(TreeNodeCollection nodes, string sText)
        {
            if (nodes == null || string.IsNullOrEmpty(sText))
            {
                return null;
            }

            foreach (TreeNode node in nodes)
            {
                if (IsSoundFileItem(node.Tag as JVItemBase))
                {
                    var sNodeText = GetNodeFullName(node);
                    if (sText.Equals(sNodeText, StringComparison.OrdinalIgnoreCase))
                    {
                        return node;
                    }
                }

                var foundNode = FindNodeByText(node.Nodes, sText);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates one node for a workspace item under nodeParent and returns it, or returns null
        /// for items that are neither folders nor sound files. Such items and anything below them
        /// are left out. Visualisation folders and Folder items recurse into their children. Each
        /// context-menu item keeps its node in Tag, so the click handlers can find both the node
        /// and, through the node's Tag, the workspace item.
        /// </summary>
        private TreeNode AddTreeNode(JVItemBase item, TreeNode nodeParent)
        {
            TreeNode tn = null;
            var bAddChildren = false;

            var visuFolder = item as JVVisuFolderItem;
            if (visuFolder != null)
            {
                tn = new TreeNode(visuFolder.Name);
                tn.Tag = visuFolder;
                tn.ImageKey = @"visufolder";
                bAddChildren = true;
                tn.ContextMenu = new ContextMenu();
                var mi = new MenuItem("Add folder", AddFolder_Clicked, Shortcut.CtrlA);
                mi.Tag = tn;
                tn.ContextMenu.MenuItems.Add(mi);
            }
            else
            {
                if (item is JVFileItem fileItem)
                    switch (fileItem.ItemType)
                    {
                        case WorkspaceItemType.Folder:
                            tn = new TreeNode(fileItem.Name);
                            tn.ImageKey = @"folderopened";
                            tn.Tag = fileItem;
                            bAddChildren = true;
                            tn.ContextMenu = new ContextMenu();
                            var mi = new MenuItem("Add sound file", AddSoundFile_Clicked, Shortcut.CtrlA);
                            mi.Tag = tn;
                            tn.ContextMenu.MenuItems.Add(mi);
                            break;

                        default:
                            if (IsSoundFileItem(fileItem))
                            {
                                tn = new TreeNode(fileItem.Name);
                                if (fileItem.IsLink)
                                {
                                    tn.ImageKey = @"otherfilelink";
                                }
                                else
                                {
                                    tn.ImageKey = @"otherfile";
                                }

                                tn.Tag = fileItem;

                                tn.ContextMenu = new ContextMenu();

                                mi = new MenuItem("Remove sound file", RemoveSoundFile_Clicked, Shortcut.Del);
                                mi.Tag = tn;
                                tn.ContextMenu.MenuItems.Add(mi);

                                mi = new MenuItem("Play sound", PlaySoundFile_Clicked);
                                mi.Tag = tn;
                                tn.ContextMenu.MenuItems.Add(mi);
                            }
                            break;
                    }
            }

            // A skipped item adds nothing, and callers get null. AddSoundFile_Clicked may then
            // pass null to SelectedNode.
            if (tn == null)
            {
                return null;
            }

            nodeParent.Nodes.Add(tn);

            if (bAddChildren)
            {
                foreach (var child in item.Items)
                {
                    AddTreeNode(child, tn);
                }
            }

            // Copying the key keeps the icon the same when the node is selected.
            tn.StateImageKey = tn.ImageKey;
            tn.SelectedImageKey = tn.ImageKey;

            return tn;
        }

        private void PlaySoundFile_Clicked(object sender, EventArgs e)
        {
            // Walks from the menu item to its node and then to the node's file item; any missing
            // link ends the handler silently.
            if (!(sender is MenuItem mi))
            {
                return;
            }

            if (!(mi.Tag is TreeNode treeNode))
            {
                return;
            }

            if (treeNode.Tag is JVFileItem fileItem && IsSoundFileItem(fileItem))
            {
                // https://msdn.microsoft.com/en-us/library/bb762153%28v=vs.85%29.aspx
                // run associated file type by Windows Shell
                // use hWnd=0, Operation=open, nShowCmd = 4 (SW_SHOWNOACTIVATE)
                ShellExecute(IntPtr.Zero, @"open", fileItem.ItemPath, @"", @"", 4);
            }
        }

        /// <summary>
        /// Adds one or more files from disk to the folder behind the clicked node, then adds
        /// matching nodes to the tree. Any name clash with an existing file in that folder cancels
        /// the whole action before anything is added.
        /// </summary>
        private void AddSoundFile_Clicked(object sender, EventArgs e)
        {
            if (!(sender is MenuItem mi))
            {
                return;
            }

            if (!(mi.Tag is TreeNode tnFolder))
            {
                return;
            }

            if (!(tnFolder.Tag is JVWorkspaceItemBase folderItem))
            {
                Model.Instance.TraceEvent(JVTraceEventType.Error, 0, @"Cannot add a file to this item");
                return;
            }

            var fileDlg = new OpenFileDialog();
            var allSoundExtensions = string.Empty;
            var allSoundExtensionsString = string.Empty;
            // With the extensions wav and mp3, the final filter reads: All sound files
            // (*.wav;*.mp3)|*.wav;*.mp3|wav-files (*.wav)|*.wav|mp3-files (*.mp3)|*.mp3|All files
            // (*.*)|*.*
            foreach (var extension in _listValidSoundExtensions)
            {
                allSoundExtensions += string.Format(@"{0}-files (*.{0})|*.{0}|", extension);
                allSoundExtensionsString += string.Format(@"*.{0};", extension);
            }
            allSoundExtensionsString = allSoundExtensionsString.TrimEnd(';');
            fileDlg.Filter = string.Format(@"All sound files ({0})|{0}|{1}{2}", allSoundExtensionsString, allSoundExtensions, @"All files (*.*)|*.*");
            fileDlg.Title = Resources.DlgSelectPlaySound_AddSoundFile_FileOpenDialogTitle;
            fileDlg.Multiselect = true;
            fileDlg.CheckFileExists = true;
            fileDlg.InitialDirectory = Model.Instance.GetActualFolder();

            if (fileDlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // Remembers the folder of the first chosen file as the start folder for the next
            // dialog that uses GetActualFolder.
            Model.Instance.SetActualFolder(Path.GetDirectoryName(fileDlg.FileName));

            try
            {
                foreach (var newFile in fileDlg.FileNames)
                {
                    // Compares each chosen file name with every existing file item in the folder,
                    // ignoring case. Non-file children are skipped.
                    foreach (var childItem in folderItem.Items)
                    {
                        if (!(childItem is JVFileItem fileItem))
                        {
                            continue;
                        }

                        if (fileItem.Name.Equals(Path.GetFileName(newFile), StringComparison.InvariantCultureIgnoreCase))
                        {
                            MessageBox.Show(this, Resources.A_file_with_the_same_name_already_exists,
                                Resources.Cannot_add_file,
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                    }
                }

                bool useLink;
                // Yes adds the files as links and No adds them without the link flag. Any other
                // result cancels without adding anything.
                var dlg = new DlgAddFile(null, true);
                switch (dlg.ShowDialog(this))
                {
                    case DialogResult.Yes:
                        useLink = true;
                        break;
                    case DialogResult.No:
                        useLink = false;
                        break;
                    default:
                        return;
                }

                treeViewItems.BeginUpdate();
                // Only the first file that is added successfully becomes the selected node, which
                // also puts its path into the combo through AfterSelect.
                var bSelected = true;
                foreach (var newFile in fileDlg.FileNames)
                {
                    // Each file has its own try block, so one failed add reports that file by name
                    // and the loop goes on with the rest.
                    try
                    {
                        JVFileItem item;
                        item = Model.Instance.AddFile(folderItem, newFile, useLink);

                        if (item != null)
                        {
                            var foundNode = AddTreeNode(item, tnFolder);
                            if (bSelected)
                            {
                                treeViewItems.SelectedNode = foundNode;
                            }

                            bSelected = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Model.Instance.TraceEvent(JVTraceEventType.Error, 0, ex.Message);
                        MessageBox.Show(ex.Message + Environment.NewLine + Path.GetFileName(newFile),
                            Resources.DlgSelectPlaySound_AddSoundFile_Clicked_Error_adding_sound_file, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                Model.Instance.TraceEvent(JVTraceEventType.Error, 0, ex.Message);
            }
            finally
            {
                treeViewItems.EndUpdate();
                // Re-sorts the tree with the NodeSorter so the new nodes move into name order.
                treeViewItems.Sort();
            }
        }

        /// <summary>
        /// Asks for confirmation, with an option to remove the file from disk as well, then removes
        /// the file item from the model. The tree node is removed only after the model call
        /// succeeds. If the call throws, the node stays and the error is traced and shown.
        /// </summary>
        private void RemoveSoundFile_Clicked(object sender, EventArgs e)
        {
            if (!(sender is MenuItem mi))
            {
                return;
            }

            if (!(mi.Tag is TreeNode node))
            {
                return;
            }

            if (!(node.Tag is JVFileItem fileItem))
            {
                return;
            }

            var sTitle = string.Format(Resources.DlgSelectPlaySound_RemoveSoundFile_DialogTitle, fileItem.Name);
            var dlg = new DlgDeleteItem(sTitle, Resources.DlgSelectPlaySound_RemoveSoundFile_DialogText, true);
            if (dlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            try
            {
                Model.Instance.RemoveFile(fileItem, dlg.RemoveFromDisk);
                node.Remove();
            }
            catch (Exception ex)
            {
                Model.Instance.TraceEvent(JVTraceEventType.Error, 0, ex.Message);
                MessageBox.Show(ex.Message, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates a subfolder under the clicked visualisation folder, offering the default
        /// sound-folder name unless a sibling Folder item already has that name (ignoring case). In
        /// that case the name field starts empty.
        /// </summary>
        private void AddFolder_Clicked(object sender, EventArgs e)
        {
            if (!(sender is MenuItem mi))
            {
                return;
            }

            if (!(mi.Tag is TreeNode tnFolder))
            {
                return;
            }

            if (!(tnFolder.Tag is JVWorkspaceItemBase folderItem))
            {
                return;
            }

            var dlg = new DlgAddFolder(folderItem)
            {
                FolderName = Resources.DefaultFolderForSoundFiles
            };

            foreach (var childItem in folderItem.Items)
            {
                if (childItem is JVFileItem fileItem &&
                    fileItem.ItemType == WorkspaceItemType.Folder &&
                    string.Compare(fileItem.Name, dlg.FolderName, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    dlg.FolderName = string.Empty;
                    break;
                }
            }

            if (dlg.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            // The folder's disk path is built from the directory part of the parent item's
            // ItemPath plus the typed name.
            var sPath = Path.GetDirectoryName(folderItem.ItemPath) + Path.DirectorySeparatorChar + dlg.FolderName;

            var bOnlyInWorkspace = false;
            // An existing directory on disk is not created again. After the user agrees, it is
            // only added to the workspace. Answering No ends here.
            if (Directory.Exists(sPath))
            {
                var sMsg = $"The folder '{dlg.FolderName}' already exists. \nDo you want to add this folder to the project?";
                if (DialogResult.No == MessageBox.Show(sMsg, dlg.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    return;
                }

                bOnlyInWorkspace = true;
            }

            JVFileItem newItem;
            Model.Instance.AddFolder(folderItem, dlg.FolderName, bOnlyInWorkspace, out newItem);

            // The model reports failure by leaving newItem null; the tree is then left unchanged.
            if (newItem == null)
            {
                return;
            }

            AddTreeNode(newItem, tnFolder);
            treeViewItems.Sort();
        }

        /// <summary>
        /// True only for Otherfile items whose extension, lower-cased and without the dot, is
        /// exactly in the valid list. For example, "Beep.WAV" gives "wav" and passes, but a path
        /// without an extension gives "" and fails.
        /// </summary>
        private bool IsSoundFileItem(JVItemBase item)
        {
            if (item == null)
                return false;

            if (item is JVFileItem fileItem &&
                fileItem.ItemType == WorkspaceItemType.Otherfile)
            {
                var szFileExtension = Path.GetExtension(fileItem.ItemPath);
                if (szFileExtension == null)
                {
                    return false;
                }
     
                var szExtension = szFileExtension.ToLower().TrimStart('.');
                return _listValidSoundExtensions.Contains(szExtension);
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the command line from the controls. Path "Sounds/beep.wav", loops 3 with the
        /// duration box checked and an empty display give the command name followed by
        /// ("Sounds/beep.wav", -3). A non-empty display value is added as a third argument after ",
        /// ".
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;

            var loops = JVConvert.toInt(textBoxLoops.Text);
            if (checkBoxDuration.Checked)
                loops *= -1;

            string szDisplay = DisplayComboboxHelper.Save(_comboBoxDisplay, _projectItem);
            if (!string.IsNullOrEmpty(szDisplay))
                szDisplay = ", " + szDisplay;

            MacroCommandLine = string.Format("{0}(\"{1}\", {2}{3})",
                ResMacros.PLAYSOUND, comboBoxValue.Text, loops, szDisplay);

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// A double-click on a sound node puts its path in the combo and then acts like OK. Setting
        /// DialogResult there closes a modal dialog. Other nodes only expand or collapse as usual.
        /// </summary>
        private void treeViewItems_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (ShowSoundFileInCombo(e.Node))
            {
                buttonOk_Click(sender, new EventArgs());
            }
        }

        private void treeViewItems_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowSoundFileInCombo(e.Node);
        }

        /// <summary>
        /// Returns whether the node was a sound file, so the double-click handler knows whether to
        /// accept.
        /// </summary>
        private bool ShowSoundFileInCombo(TreeNode node)
        {
            if (node != null && IsSoundFileItem(node.Tag as JVItemBase))
            {
                comboBoxValue.Text = GetNodeFullName(node);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the slash path of a sound node by prefixing the names of parent Folder items
        /// until another kind of parent is reached. A file beep.wav in folder Sounds inside folder
        /// Media under a visualisation folder gives "Media/Sounds/beep.wav". Non-sound nodes give
        /// an empty string.
        /// </summary>
        private string GetNodeFullName(TreeNode node)
        {
            if (node == null || !IsSoundFileItem(node.Tag as JVItemBase))
            {
                return string.Empty;
            }

            if (!(node.Tag is JVItemBase item))
            {
                return string.Empty;
            }

            var sName = item.Name;
            var parent = item.Parent;
            while (parent != null)
            {
                if (!(parent is JVFileItem folder) || folder.ItemType != WorkspaceItemType.Folder)
                {
                    break;
                }

                sName = folder.Name + '/' + sName;
                parent = parent.Parent;
            }

            return sName;
        }

        /// <summary>
        /// Orders tree nodes by item name, ordinal and so case-sensitive, which puts "Zeta" before
        /// "alpha". Nodes whose Tag is not a workspace item compare as equal.
        /// </summary>
        internal class NodeSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                if (!(x is TreeNode tx) || !(y is TreeNode ty))
                {
                    return 0;
                }

                if (!(tx.Tag is JVWorkspaceItemBase item1) || !(ty.Tag is JVWorkspaceItemBase item2))
                {
                    return 0;
                }

                return string.Compare(item1.Name, item2.Name, StringComparison.Ordinal);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The OK button carries DialogResult.OK and is the AcceptButton, so
        /// pressing Enter runs buttonOk_Click and closes the form. AfterSelect is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.checkBoxDuration = new System.Windows.Forms.CheckBox();
            this.textBoxLoops = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxValue = new System.Windows.Forms.ComboBox();
            this.treeViewItems = new System.Windows.Forms.TreeView();
            this.imageListTree = new System.Windows.Forms.ImageList(this.components);
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this._comboBoxDisplay = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // checkBoxDuration
            // 
            this.checkBoxDuration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxDuration.AutoSize = true;
            this.checkBoxDuration.Location = new System.Drawing.Point(211, 130);
            this.checkBoxDuration.Name = "checkBoxDuration";
            this.checkBoxDuration.Size = new System.Drawing.Size(88, 17);
            this.checkBoxDuration.TabIndex = 18;
            this.checkBoxDuration.Text = "Use &Duration";
            this.checkBoxDuration.UseVisualStyleBackColor = true;
            // 
            // textBoxLoops
            // 
            this.textBoxLoops.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLoops.Location = new System.Drawing.Point(213, 103);
            this.textBoxLoops.Name = "textBoxLoops";
            this.textBoxLoops.Size = new System.Drawing.Size(81, 20);
            this.textBoxLoops.TabIndex = 17;
            this.textBoxLoops.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(210, 86);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "&Loops/Duration:";
            // 
            // comboBoxValue
            // 
            this.comboBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxValue.FormattingEnabled = true;
            this.comboBoxValue.Location = new System.Drawing.Point(7, 14);
            this.comboBoxValue.Name = "comboBoxValue";
            this.comboBoxValue.Size = new System.Drawing.Size(196, 21);
            this.comboBoxValue.TabIndex = 12;
            // 
            // treeViewItems
            // 
            this.treeViewItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewItems.HideSelection = false;
            this.treeViewItems.ImageIndex = 0;
            this.treeViewItems.ImageList = this.imageListTree;
            this.treeViewItems.Location = new System.Drawing.Point(7, 43);
            this.treeViewItems.Name = "treeViewItems";
            this.treeViewItems.SelectedImageIndex = 0;
            this.treeViewItems.Size = new System.Drawing.Size(196, 115);
            this.treeViewItems.TabIndex = 13;
            this.treeViewItems.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewItems_AfterSelect);
            // 
            // imageListTree
            // 
            this.imageListTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListTree.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(209, 41);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(85, 23);
            this.buttonCancel.TabIndex = 15;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(209, 12);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(85, 23);
            this.buttonOk.TabIndex = 14;
            this.buttonOk.Text = "&OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // _comboBoxDisplay
            // 
            this._comboBoxDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._comboBoxDisplay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxDisplay.FormattingEnabled = true;
            this._comboBoxDisplay.Location = new System.Drawing.Point(54, 167);
            this._comboBoxDisplay.Name = "_comboBoxDisplay";
            this._comboBoxDisplay.Size = new System.Drawing.Size(149, 21);
            this._comboBoxDisplay.TabIndex = 20;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 170);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "Display:";
            // 
            // DlgSelectPlaySound
            // 
            this.AcceptButton = (IButtonControl)this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = (IButtonControl)this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(306, 200);
            this.Controls.Add(this._comboBoxDisplay);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.checkBoxDuration);
            this.Controls.Add(this.textBoxLoops);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxValue);
            this.Controls.Add(this.treeViewItems);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSelectPlaySound";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PlaySound";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
