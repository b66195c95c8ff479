using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.Dialogs.AddNewMask;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceView.Views.ObjectLabelReferenceList;
using System.Data;
using DevExpress.XtraGrid;
using Solnolia.Controls.Dialogs.ButtonHotKeys;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceView.Dialogs;
using Solnolia.JVWorkspaceView.ResourceView;
using Solnolia.JVWorkspaceView.VariableView;
using Solnolia.JVWorkspaceView.Dialogs.FindObject;
using Solnolia.Controls.UserControls.AddEvent;
using Solnolia.Controls.UserControls.MacroEditor;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Xunit;

namespace WorkspaceHost.Tests
{
    public class WorkspaceViewTests
    {
        /// <summary>The host started on a saved workspace with one new project Line1.</summary>
        private static MainWindow Open(out JVProjectItem project)
        {
            string workspaceFile = Path.Combine(Path.GetTempPath(), "wh-" + Guid.NewGuid().ToString("N"), "Plant.jvw");
            using (MainWindow maker = new MainWindow())
            {
                Assert.True(maker.Start(null));
                Assert.True(maker.Model.CreateNewWorkspace(workspaceFile));
                maker.Model.CreateWorkspace(workspaceFile);
                maker.Model.WorkspaceItem.AddProject(Path.Combine(Path.GetDirectoryName(workspaceFile), "Line1", "Line1.jvp"),
                    PlatformType.JVERSTXPC, JVDisplayTemplates.Items.First(), "Display1", false, false, true, true);
                Assert.True(maker.Model.SaveWorkspace(true, true));
                maker.Close();
            }
            MainWindow window = new MainWindow();
            Assert.True(window.Start(workspaceFile));
            project = window.Model.GetActiveProject();
            return window;
        }

        /// <summary>Acts on the next modal form of the type (a message box: "MessageBoxForm") once it shows.</summary>
        private static void OnDialog<T>(Action<T> act, string typeName = null) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (typeName == null || f.GetType().Name == typeName));
                if (form == null)
                    return;
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        /// <summary>Answers the next message boxes, in turn.</summary>
        private static void AnswerMessageBoxes(params DialogResult[] answers)
        {
            int next = 0;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                box.DialogResult = answers[next++];
                if (next == answers.Length)
                    timer.Dispose();
            };
            timer.Start();
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        // From the tree's context menus, add a folder, a mask, a tag-DB file and an event on the mask (shown below it),
        // and a macro on the event; rename the mask from its name in the tree, move it into the folder, delete it (not when
        // its question is closed unanswered), each on disk and in the tree; rename the folder after that; the folder and the
        // tag-DB file are there after reopening.
        [Fact]
        public void TreeContextMenu_AddsItemsAndRenamesMovesAndDeletesAMask()
        {
            string workspaceFile;
            using (MainWindow window = Open(out JVProjectItem project))
            {
                workspaceFile = window.Model.WorkspaceItem.ItemPath;
                window.Show();
                TreeViewAdv tree = Field<TreeViewAdv>(window.WorkspaceView, "_treeView");
                void Click(object item, string command)
                {
                    tree.SelectedNode = tree.FindNodeByTag(item);
                    window.Controller.AdjustContextMenu(tree.ContextMenuStrip, tree.SelectedNode);
                    ToolStripItem entry = tree.ContextMenuStrip.Items.OfType<ToolStripItem>().Single(i => (string)i.Tag == command);
                    Assert.True(entry.Available && entry.Enabled, command);
                    entry.PerformClick();
                }

                OnDialog<DlgAddFolder>(d => { d.Controls.OfType<TextBox>().Single().Text = "Pages"; d.AcceptButton.PerformClick(); });
                Click(project.VisuFolderItem, "AddFolder");
                JVFileItem folder = project.VisuFolderItem.Items.OfType<JVFileItem>().Single(i => i.ItemType == WorkspaceItemType.Folder);
                Assert.NotNull(tree.FindNodeByTag(folder));

                string maskName = null;
                OnDialog<DlgAddMask>(d =>
                {
                    Field<ComboBox>(d, "comboBoxType").SelectedIndex = 0; // "1 - Mask"
                    Field<CheckBox>(d, "checkBoxSetActive").Checked = false;
                    maskName = d.MaskName;
                    d.AcceptButton.PerformClick();
                });
                Click(project.VisuFolderItem, "AddMask");
                JVFileItem mask = project.VisuFolderItem.Items.OfType<JVFileItem>().Single(i => i.ItemType == WorkspaceItemType.MaskFile);
                Assert.True(File.Exists(mask.ItemPath));
                Assert.Equal(maskName, mask.ObjectName);
                Assert.True(project.IsModified);

                // a tag-DB file chosen in the file dialog
                string jde = Path.Combine(Path.GetDirectoryName(project.ItemPath), "Plant.jde");
                File.WriteAllText(jde, "<JetSym-DeclarationExport FileVersion='3.3' Language='STX'><Project Name='Plant' Namespace='Plant'><STXItems Type='Scope' Name='Plant'/></Project></JetSym-DeclarationExport>");
                OnDialog<Form>(f => { f.Controls.OfType<ComboBox>().Single(c => c.Text == "").Text = jde; f.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick(); }, "DialogForm");
                Click(project.VisuFolderItem, "Project.AddTagDB");
                Assert.Equal("Plant", project.VisuFolderItem.Items.OfType<JVTagDbFileItem>().Single().TagDBFile.JetSymProjectNamespace);

                // an event of the platform template on the mask, shown below it in the tree, with the new macro of the dialog's
                // first entry, and a second macro on the event
                string events = null;
                OnDialog<DlgStxAddEvent>(d => { events = string.Join(",", ((ListBox)d.Controls.Find("listBoxEvents", true).Single()).Items.Cast<object>()); d.AcceptButton.PerformClick(); });
                Click(mask, "AddEvent");
                Assert.Equal("OnHide,OnShow", events);
                JVObjectItem onShow = (JVObjectItem)tree.FindNodeByTag(mask).Children.Single().Tag;
                window.Controller.OnCommand(window.WorkspaceView, onShow, "AddMacro");
                Assert.Equal(2, project.ObjectPool.GetNativeChildObjects(onShow.NativeObjectPoolItem).Count);
                MacroItem macro = (MacroItem)project.ObjectPool.GetNativeChildObjects(onShow.NativeObjectPoolItem).Last();
                Assert.Equal((int)macro.ObjectId, window.Controls.Find(macro.Name, true).Single().Controls.OfType<MacroEditorGrid>().Single().GetMacroID());

                // a click on the selected mask's name opens its editor; the name typed there renames the mask and its file
                NodeTextBox name = Field<NodeTextBox>(window.WorkspaceView, "_nodeName");
                for (int i = 0; i < 50; i++, System.Threading.Thread.Sleep(10))
                    Application.DoEvents(); // the tree's delayed selections of the added items
                tree.SelectedNode = tree.FindNodeByTag(mask);
                Point at = (from y in Enumerable.Range(0, tree.Height) from x in Enumerable.Range(0, tree.Width / 4).Select(x => x * 4)
                            let info = tree.GetNodeControlInfoAt(new Point(x, y)) where info.Node?.Tag == mask && info.Control == name select new Point(x, y)).First();
                foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
                for (int i = 0; i < 300 && tree.CurrentEditor == null; i++, System.Threading.Thread.Sleep(10))
                    Application.DoEvents();
                tree.CurrentEditor.Text = "Main";
                AnswerMessageBoxes(DialogResult.Yes);
                name.EndEdit(true);
                Assert.Equal("Main", mask.ObjectName);
                Assert.Equal("Main.jvi", Path.GetFileName(mask.ItemPath));
                Assert.True(File.Exists(mask.ItemPath));

                // the data the tree's drag takes along, and the move its drop makes: the file goes into the folder
                Assert.NotNull(window.Controller.PrepareDataObject(mask));
                AnswerMessageBoxes(DialogResult.Yes);
                window.Controller.MoveFile(mask, folder);
                Assert.Same(folder, tree.FindNodeByTag(mask).Parent.Tag);
                Assert.True(File.Exists(Path.Combine(folder.ItemPath, "Main.jvi")));

                // the question closed with its close box (ticked "don't show again") keeps the mask; answered OK, it goes
                OnDialog<Form>(f => { f.Controls.OfType<CheckBox>().Single().Checked = true; f.Close(); }, "DlgDontShowMeAgain");
                Click(mask, "Delete");
                Assert.True(File.Exists(mask.ItemPath));
                Assert.Same(folder, tree.FindNodeByTag(mask).Parent.Tag);
                OnDialog<Form>(f => f.Controls.OfType<Button>().Single(b => b.Text == "&OK").PerformClick(), "DlgDontShowMeAgain");
                Click(mask, "Delete");
                Assert.Empty(folder.Items);
                Assert.Null(tree.FindNodeByTag(mask));
                Assert.False(File.Exists(mask.ItemPath));

                // the folder renamed in the property grid after the delete rebuilt the tree: renamed once, on disk and in the tree
                using (Timer boxes = new Timer { Interval = 50, Enabled = true })
                {
                    boxes.Tick += (s, e) => Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm")?.Close();
                    folder.EditableName = "Screens";
                }
                Assert.Equal("Screens", folder.Name);
                Assert.True(Directory.Exists(folder.ItemPath));
                Assert.True(window.Model.SaveWorkspace(true, true));
                window.Close();
            }
            // the folder and the tag-DB file are there after reopening
            using (MainWindow window = new MainWindow())
            {
                Assert.True(window.Start(workspaceFile));
                JVProjectItem project = window.Model.GetActiveProject();
                Assert.True(project.VisuFolderItem.Items.OfType<JVTagDbFileItem>().Single().TagDBFile.FileExists);
                Assert.Single(project.VisuFolderItem.Items.OfType<JVFileItem>(), i => i.ItemType == WorkspaceItemType.Folder);
                Assert.Empty(project.NotExistingFiles);
                window.Close();
            }
        }

        // A mask renamed in the tree's type column while its file is gone: the rename fails with its error box; the
        // user's next rename of it, with the file back, is done.
        [Fact]
        public void TreeTypeColumn_RenameAfterAFailedRename_IsDone()
        {
            using (MainWindow window = Open(out JVProjectItem project))
            {
                OnDialog<DlgAddMask>(d => d.AcceptButton.PerformClick());
                window.Controller.OnCommand(window.WorkspaceView, project, "AddMask");
                JVFileItem mask = project.VisuFolderItem.Items.OfType<JVFileItem>().Single(i => i.ItemType == WorkspaceItemType.MaskFile);
                Assert.True(project.Save(true, true, false));
                TreeNodeAdv node = Field<TreeViewAdv>(window.WorkspaceView, "_treeView").FindNodeByTag(mask);
                NodeTextBox type = Field<NodeTextBox>(window.WorkspaceView, "_nodeType");
                string file = mask.ItemPath;
                File.Move(file, file + ".away");
                AnswerMessageBoxes(DialogResult.No, DialogResult.OK);
                type.SetValue(node, "Main");
                Assert.Equal(file, mask.ItemPath);

                File.Move(file + ".away", file);
                AnswerMessageBoxes(DialogResult.No);
                type.SetValue(node, "Main");
                Assert.Equal("Main.jvi", Path.GetFileName(mask.ItemPath));
                Assert.True(File.Exists(mask.ItemPath));
                window.Close();
            }
        }

        // The variable grid adds a variable to the project's pool and lists it; saved, the workspace reopened lists it
        // again, and the grid removes it.
        [Fact]
        public void VariableGrid_AddsListsAndRemovesAVariable()
        {
            string workspaceFile;
            using (MainWindow window = Open(out JVProjectItem project))
            {
                OnDialog<DlgAddNewVar>(d =>
                {
                    Field<Control>(d, "txtName").Text = "Speed";
                    Field<Button>(d, "btnOK").PerformClick();
                });
                Field<ToolStripMenuItem>(window.VariableGrid, "_toolStripMenuItemAddNew").PerformClick();
                Application.DoEvents();
                GridView grid = Field<GridView>(window.VariableGrid, "_gridViewVariables");
                Assert.Equal(1, grid.RowCount);
                Assert.Equal("Speed", grid.GetRowCellDisplayText(0, "Name"));
                Assert.True(project.IsModified);
                Assert.True(window.Model.SaveWorkspace(true, true));
                workspaceFile = window.Model.WorkspaceItem.ItemPath;
                window.Close();
            }

            using (MainWindow window = new MainWindow())
            {
                Assert.True(window.Start(workspaceFile));
                Application.DoEvents();
                GridView grid = Field<GridView>(window.VariableGrid, "_gridViewVariables");
                Assert.Equal("Speed", grid.GetRowCellDisplayText(0, "Name"));
                grid.SelectRow(0);
                AnswerMessageBoxes(DialogResult.OK);
                Field<ToolStripMenuItem>(window.VariableGrid, "_toolStripMenuItemRemove").PerformClick();
                Application.DoEvents();
                Assert.Equal(0, grid.RowCount);
                Assert.DoesNotContain(window.Model.GetActiveProject().ObjectPool.GetAllVariables(), v => v.Name == "Speed");
                window.Close();
            }
        }

        // The tree's Edit on a project's label-reference-list object makes the host show it in its list control; a
        // row added there shows in the property grid, where the object to label is chosen; it is saved in the .jop. The
        // drop-downs of the String Variable and Graphical Reference columns offer only the string variables and the drawn
        // objects. The row, with its choices, is back after File > Close workspace and File > Open workspace.
        [Fact]
        public void ObjectLabelReferenceList_IsShownByTheHostFromTheTree()
        {
            using (MainWindow window = Open(out JVProjectItem project))
            {
                OnDialog<DlgAddMask>(d => d.AcceptButton.PerformClick());
                window.Controller.OnCommand(window.WorkspaceView, project, "AddMask");
                ObjectLabelReferenceList list = (ObjectLabelReferenceList)project.ObjectPool.CreateNewObject(NativeObjectType.ObjectLabelReferenceList, false);
                // the item as the tree's model makes it below the mask
                window.Controller.OnCommand(window.WorkspaceView, new JVObjectItem(project.VisuFolderItem.Items.OfType<JVFileItem>().Single(), list), "Edit");
                ObjectLabelReferenceListCtrl control = window.Controls.Find(list.Name, true).Single().Controls.OfType<ObjectLabelReferenceListCtrl>().Single();
                Assert.Same(list.LabelReferences, Field<GridControl>(control, "_jvGridCtrlObjectLabelReferenceList").DataSource);

                ObjectPoolItem button = project.ObjectPool.CreateNewObject(NativeObjectType.Button, false);
                Assert.True(project.Save(true, true, false)); // the label's change below marks the project modified again
                GridView view = Field<GridView>(control, "_jvGridViewObjectLabelReferenceList");
                view.AddNewRow(); // the grid's "+"
                ObjectLabelReference label = list.LabelReferences.Single();
                Assert.Same(label, JVPropertyGridControl.InstanceOfMainFrameWithSink.PropGridSelectedObject);
                string choice = button.ObjectId + " - " + button.Name;
                label.ObjectToLabelAsString = label.GetValuesCollection("ObjectPoolItem").Cast<string>().Single(v => v == choice);
                Assert.Equal(choice, view.GetRowCellDisplayText(0, "ObjectToLabelAsString"));
                ObjectPoolItem text = project.ObjectPool.CreateNewObject(NativeObjectType.StringVariable, false);
                project.ObjectPool.CreateNewObject(NativeObjectType.BoolVariable, false); // not offered for the String Variable
                foreach (var (column, offered) in new[] { ("StringVariableAsString", new[] { text }), ("GraphicalReferenceAsString", new[] { button }) })
                {
                    view.FocusedColumn = view.Columns[column];
                    view.ShowEditor();
                    var popup = (DevExpress.XtraEditors.PopupContainerEdit)view.ActiveEditor;
                    popup.ShowPopup();
                    Assert.Equal(new[] { ResXML.RESOURCE_NULL_NONE }.Concat(offered.Select(o => o.ObjectId + " - " + o.Name)),
                        popup.Properties.PopupControl.Controls.OfType<Solnolia.Controls.UserControls.ObjectPoolItemTextListBox.ObjectPoolItemTextListBox>().Single().ListBoxControl.Items.Cast<string>());
                    popup.CancelPopup();
                    view.HideEditor();
                }

                label.StringVariableAsString = text.ObjectId + " - " + text.Name;
                label.FontType = ISOFontType.ISO_Latin9;
                label.GraphicalReferenceAsString = choice;

                Assert.True(project.Save(true, true, false));
                System.Xml.XmlDocument jop = new System.Xml.XmlDocument();
                jop.Load(Path.ChangeExtension(project.ItemPath, ".jop"));
                Assert.NotNull(jop.SelectSingleNode($"//Object[@ObjectName='{list.Name}']/Objects/Object[@JVS-ID='{button.ObjectId}']"));
                CloseAndOpenWorkspace(window); // the list's page closes with it
                ObjectPool pool = window.Model.GetActiveProject().ObjectPool;
                ObjectLabelReference row = ((ObjectLabelReferenceList)pool.GetObjectPoolItemById(list.ObjectId)).LabelReferences.Single();
                Assert.Equal((choice, text.ObjectId + " - " + text.Name, ISOFontType.ISO_Latin9, choice),
                    (row.ObjectToLabelAsString, row.StringVariableAsString, row.FontType, row.GraphicalReferenceAsString));
                window.Close();
            }
        }

        // The docked alarm editor shows the active project's alarm service, loaded with the project's object pool,
        // also after File > Close workspace and File > Open workspace. A variable selected in the property grid leaves
        // it with the closed workspace (the open dialog disables the window, which refreshes the grid).
        [Fact]
        public void AlarmCtrl_ShowsTheAlarmServiceAfterTheWorkspaceIsClosedAndOpenedAgain()
        {
            using (MainWindow window = Open(out JVProjectItem project))
            {
                window.Show();
                VariablenController.Instance.ChangeSelection(new List<VariableItem> { (VariableItem)project.ObjectPool.CreateNewObject(NativeObjectType.BoolVariable, false) });
                CloseAndOpenWorkspace(window);
                AlarmServiceFile alarms = window.Model.GetActiveProject().AlarmServiceFile;
                Assert.Same(alarms, Field<AlarmServiceFile>(window.AlarmCtrl, "_alarmServiceFile"));
                Assert.NotEmpty(alarms.Root.Children);
                window.Close();
            }
        }

        /// <summary>File > Close workspace, then File > Open workspace on the same file, in its open dialog.</summary>
        private static void CloseAndOpenWorkspace(MainWindow window)
        {
            string workspaceFile = window.Model.WorkspaceItem.ItemPath;
            ClickMenu(window, "Close workspace");
            OnDialog<Form>(f => { f.Controls.OfType<ComboBox>().Single(c => c.Text == "").Text = workspaceFile; f.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick(); }, "DialogForm");
            ClickMenu(window, "Open workspace");
        }

        /// <summary>Clicks the item of the host's menu.</summary>
        private static void ClickMenu(MainWindow window, string text)
        {
            window.Controls.OfType<MenuStrip>().Single().Items.OfType<ToolStripMenuItem>()
                .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Text == text).PerformClick();
        }

        // A soft key's and a button's hot keys, chosen from the platform template's keys in the dialog of the host's
        // menu, are applied by the host to the project's pool and are there after saving and reopening.
        [Fact]
        public void ProjectHotkeys_AreAppliedByTheHostAndKeptAfterReopening()
        {
            string workspaceFile;
            uint softKeyId, buttonId;
            using (MainWindow window = Open(out JVProjectItem project))
            {
                // each platform template has its own keys, whichever was asked first (the ISO one has none)
                Assert.Empty(JVPlatformMgr.GetPlatformTemplate(PlatformType.JVERSTXISO).GetKeyCodes());
                Assert.NotEmpty(JVPlatformMgr.GetPlatformTemplate(PlatformType.JVERSTXPC).GetKeyCodes());
                ObjectPoolItem softKey = project.ObjectPool.CreateNewObject(NativeObjectType.SoftKey, false);
                softKeyId = softKey.ObjectId;
                ObjectPoolItem button = project.ObjectPool.CreateNewObject(NativeObjectType.Button, false);
                buttonId = button.ObjectId;
                OnDialog<DlgEditProjectHotkeys>(d =>
                {
                    // the row the dialog's Add and the key columns make
                    ((DataTable)Field<GridControl>(d, "gridControlHotKeys").DataSource).Rows.Add(softKey.Name, softKey.ObjectId, "Softkey", "F1", 112, "None", 0, "");
                    ((DataTable)Field<GridControl>(d, "gridControlHotKeys").DataSource).Rows.Add(button.Name, button.ObjectId, "Button", "F2", 113, "None", 0, "");
                    Field<Button>(d, "btnOK").PerformClick();
                });
                ClickMenu(window, "Hotkeys");
                Assert.Equal(112, ((ObjectPoolSoftkey)softKey).HotKey);
                Assert.Equal(113, ((ObjectPoolButton)button).HotKey);
                Assert.True(window.Model.SaveWorkspace(true, true));
                workspaceFile = window.Model.WorkspaceItem.ItemPath;
                window.Close();
            }

            using (MainWindow window = new MainWindow())
            {
                Assert.True(window.Start(workspaceFile));
                Assert.Equal(112, ((ObjectPoolSoftkey)window.Model.GetActiveProject().ObjectPool.GetObjectPoolItemById(softKeyId)).HotKey);
                Assert.Equal(113, ((ObjectPoolButton)window.Model.GetActiveProject().ObjectPool.GetObjectPoolItemById(buttonId)).HotKey);
                window.Close();
            }
        }

        // A resource added from the tree with a text; its Open from the tree makes the host open it in its
        // resource grid, which shows the text's type and id; a row added there, whose id the first text cannot take;
        // a language added and deleted, the texts exported to CSV and imported again, and the new row's runtime id in
        // the .jfi after saving; the page closed.
        [Fact]
        public void ResourceGrid_OpenedByTheHost_ShowsTheTypeAndIdOfAText()
        {
            using (MainWindow window = Open(out JVProjectItem project))
            {
                OnDialog<DlgAddResource>(d => { d.Controls.OfType<TextBox>().Single().Text = "Texts.jrc"; d.AcceptButton.PerformClick(); });
                window.Controller.OnCommand(window.WorkspaceView, project, "AddResource");
                JVResourceItem texts = project.ResourcesFolderItem.Items.OfType<JVResourceItem>().Single(r => Path.GetFileName(r.ItemPath) == "Texts.jrc");
                DataTable rows = project.ResourceManager.GetResource(texts.Guid).DataTableResources;
                DataRow text = rows.NewRow();
                text[ResXML.TYPE] = ResourceType.TEXT.ToString();
                text[ResXML.ID] = "ID_START";
                text["English"] = "Start";
                rows.Rows.Add(text);
                project.ResourceManager.GetResource(texts.Guid).IsModified = true;
                Assert.True(project.Save(true, true, false));

                window.Controller.OnCommand(window.WorkspaceView, texts, "Open");
                ResourceGrid grid = window.Controls.Find(texts.ItemPath, true).Single().Controls.OfType<ResourceGrid>().Single();
                GridView view = Field<GridView>(grid, "_resourceGridView");
                Assert.Equal(1, view.RowCount);
                Assert.Equal("ID_START", view.GetRowCellDisplayText(0, ResXML.ID));
                Assert.Equal(ResourceType.TEXT, (ResourceType)Enum.Parse(typeof(ResourceType), view.GetRowCellDisplayText(0, ResXML.TYPE)));
                Assert.DoesNotContain(",", view.GetRowCellDisplayText(0, ResXML.TYPE));

                // a row added in the grid gets a runtime id; a language added and deleted with the language dialog
                view.FocusedColumn = view.Columns["English"];
                view.AddNewRow();
                string newId = view.GetRowCellDisplayText(1, ResXML.ID);
                Assert.Equal("TEXT_1", newId);
                // the first text's id typed over with the new row's id: the grid refuses it with its message
                view.FocusedRowHandle = 0;
                view.FocusedColumn = view.Columns[ResXML.ID];
                view.ShowEditor();
                view.ActiveEditor.Text = newId;
                view.CloseEditor();
                Assert.Equal(ResResourceManagement.DUPLICATE_KEY, view.GridControl.Controls.OfType<DataGridView>().Single().Rows[0].ErrorText);
                view.HideEditor();
                Assert.Equal("ID_START", view.GetRowCellDisplayText(0, ResXML.ID));
                OnDialog<DlgResourceLanguageHandling>(d => TickLanguage(d, "German"));
                ((IResourceGrid)grid).AddLanguage();
                Assert.NotNull(view.Columns.ColumnByFieldName("German"));
                OnDialog<DlgResourceLanguageHandling>(d => TickLanguage(d, "German"));
                ((IResourceGrid)grid).DeleteLanguage();
                Assert.Null(view.Columns.ColumnByFieldName("German"));

                // CSV export from the tree, a text changed in the file, imported again from the tree
                JVResourceItem item = texts;
                OnDialog<DlgResourceLanguageHandling>(d => TickLanguage(d, "English"));
                AnswerMessageBoxes(DialogResult.OK, DialogResult.OK);
                window.Controller.OnCommand(window.WorkspaceView, item, "ExportResourceToCSV");
                string csv = Path.Combine(project.ProjectPath, item.Name + ".csv");
                File.WriteAllText(csv, File.ReadAllText(csv).Replace("\"Start\"", "\"Go\""), System.Text.Encoding.Unicode);
                OnDialog<Form>(f =>
                {
                    Control[] all = f.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Prepend(c)).ToArray();
                    all.OfType<ComboBox>().ElementAt(1).Text = csv;
                    all.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                }, "DialogForm");
                window.Controller.OnCommand(window.WorkspaceView, item, "ImportResourceFromCSV");
                Assert.Equal("Go", view.GetRowCellDisplayText(0, "English"));

                Assert.True(project.Save(true, true, false));
                Assert.Contains(">Texts::" + newId + "<", File.ReadAllText(Path.ChangeExtension(project.ItemPath, ".jfi")));

                // the page closed: the project's resource manager no longer calls the disposed grid
                window.CloseDocuments();
                Assert.True(grid.IsDisposed);
                Assert.DoesNotContain(grid, (Field<EventHandler<EventArgs>>(project.ResourceManager, "CacheForReferencedResourceIdsChanged")?.GetInvocationList() ?? new Delegate[0]).Select(h => h.Target));
                window.Close();
            }
        }

        // A resource added from another folder with "Copy to project folder", as it is and converted from an older
        // format, while the project folder holds a file of the name it gets there: each add ends with a message, and
        // the file in the project folder stays as it was.
        [Fact]
        public void AddResource_CopiedOntoAnExistingFile_EndsWithAMessage()
        {
            using (MainWindow window = Open(out JVProjectItem project))
            {
                string old = Path.Combine(Path.GetDirectoryName(project.ProjectPath.TrimEnd('\\', '/')), "Old");
                Directory.CreateDirectory(old);
                const string current = "<JVResource ProductVersion='5.7.2.7013'><Resources/></JVResource>";
                File.WriteAllText(Path.Combine(old, "Plain.jrc"), current);
                File.WriteAllText(Path.Combine(old, "Texts.jrc"), "<JVResource ProductVersion='4.0.0.0'><Languages><Language Name='English'/></Languages><Resources/></JVResource>");
                File.WriteAllText(Path.Combine(old, "Texts_2012.jrc"), current);
                foreach (string name in new[] { "Plain.jrc", "Texts_2012.jrc" })
                    File.WriteAllText(Path.Combine(project.ProjectPath, name), "kept");

                foreach (string file in new[] { "Plain.jrc", "Texts.jrc" })
                {
                    string caption = null;
                    OnDialog<DlgAddResource>(d => { d.Controls.OfType<TextBox>().Single().Text = Path.Combine(old, file); d.AcceptButton.PerformClick(); });
                    if (file == "Texts.jrc")
                        OnDialog<Form>(f => f.AcceptButton.PerformClick(), "DlgSynchronizeLanguages");
                    OnDialog<Form>(f => { caption = f.Text; f.Close(); }, "MessageBoxForm");
                    window.Controller.OnCommand(window.WorkspaceView, project, "AddResource");
                    Assert.Equal("Error creating or loading file", caption);
                }
                Assert.All(new[] { "Plain.jrc", "Texts_2012.jrc" }, name => Assert.Equal("kept", File.ReadAllText(Path.Combine(project.ProjectPath, name))));
                window.Close();
            }
        }

        /// <summary>Ticks the language in the language dialog and closes it with OK.</summary>
        private static void TickLanguage(DlgResourceLanguageHandling dialog, string language)
        {
            GridView languages = Field<GridView>(dialog, "_jvGridViewLanguages");
            int row = Enumerable.Range(0, languages.RowCount).Single(i => (string)languages.GetRowCellValue(i, ResXML.NAME) == language);
            languages.SetRowCellValue(row, Field<DevExpress.XtraGrid.Columns.GridColumn>(dialog, "_gridColumnSelected"), true);
            Field<Button>(dialog, "_buttonOK").PerformClick();
        }

        // Find by name and go to object id from the host's menu over two masks; a bookmark toggled and found again.
        [Fact]
        public void FindByNameGotoObjectIdAndBookmarks_SelectTheMasksInTheTree()
        {
            using (MainWindow window = Open(out JVProjectItem project))
            {
                for (int i = 0; i < 2; i++)
                {
                    OnDialog<DlgAddMask>(d => d.AcceptButton.PerformClick());
                    window.Controller.OnCommand(window.WorkspaceView, project, "AddMask");
                }
                JVFileItem[] masks = project.VisuFolderItem.Items.OfType<JVFileItem>().Where(i => i.ItemType == WorkspaceItemType.MaskFile).ToArray();
                Assert.Equal(2, masks.Length);
                window.WorkspaceView.SelectItem(project);

                ClickMenu(window, "Find");
                DlgFindObjectByName find = Application.OpenForms.OfType<DlgFindObjectByName>().Single();
                find.FindObjectByNameData.ObjectName = masks[1].ObjectName;
                ClickMenu(window, "Find next");
                Assert.Same(masks[1], window.WorkspaceView.GetSelectedItem());
                find.Close();

                window.WorkspaceView.SelectItem(project);
                ClickMenu(window, "Go to object id");
                DlgGotoObjectId gotoId = Application.OpenForms.OfType<DlgGotoObjectId>().Single();
                gotoId.Controls.OfType<TextBox>().Single().Text = masks[0].ObjectID;
                gotoId.AcceptButton.PerformClick();
                Assert.Same(masks[0], window.WorkspaceView.GetSelectedItem());
                gotoId.Close();

                ClickMenu(window, "Toggle bookmark");
                window.WorkspaceView.SelectItem(project);
                ClickMenu(window, "Next bookmark");
                Assert.Same(masks[0], window.WorkspaceView.GetSelectedItem());
                window.Close();
            }
        }

        // A display, a controller and a camera added from the hardware view's context menus are saved in the project's
        // .jhw and there after the host starts again on the workspace; a project added to the workspace shows in the view.
        // (The OPC UA dialog holds a WPF ElementHost: not under Mono.)
        [Fact]
        public void HardwareView_AddsADisplayControllerAndCamera_KeptAfterReopening()
        {
            string workspaceFile;
            using (MainWindow window = Open(out JVProjectItem project))
            {
                TreeViewAdv tree = Field<TreeViewAdv>(window.HardwareView, "m_TreeView");
                void Click(object item, string command)
                {
                    tree.SelectedNode = tree.FindNodeByTag(item);
                    tree.ContextMenuStrip.Items.OfType<ToolStripItem>().Single(i => (string)i.Tag == command).PerformClick();
                }
                OnDialog<DlgAddNewHardwareDisplay>(d =>
                {
                    Field<TextBox>(d, "textBox_DisplayName").Text = "Display2";
                    Field<ListView>(d, "listView_DisplayType").Items[0].Selected = true;
                    d.AcceptButton.PerformClick();
                });
                Click(project.HardwareItem.DisplayListItem, "AddDisplay");
                OnDialog<DlgAddNewHardwareController>(d =>
                {
                    Field<TextBox>(d, "textBox_ControllerName").Text = "PLC1";
                    Field<ListView>(d, "listView_ControllerType").Items[0].Selected = true;
                    d.AcceptButton.PerformClick();
                });
                tree.FindNodeByTag(project.HardwareItem.DataSourceListItem).Expand();
                Click(project.HardwareItem.DataSourceListItem.ControllerListItem, "AddController");
                Click(project.HardwareItem.CameraListItem, "AddCamera");
                Click(project, "AddCamera");
                Assert.Contains(project.HardwareItem.DisplayListItem.Items, d => d.Name == "Display2");
                Assert.Equal(new[] { "Camera1", "Camera2" }, project.HardwareItem.CameraListItem.Items.Select(c => c.Name));

                // a project added with the host's File > Add project (and its start mask) shows in the hardware tree
                OnDialog<DlgAddProject>(d =>
                {
                    Field<ListView>(d, "listViewDisplays").Items[0].Selected = true;
                    Field<Button>(d, "btnAdd").PerformClick();
                });
                OnDialog<DlgAddMask>(d => d.AcceptButton.PerformClick());
                ClickMenu(window, "Add project");
                Assert.NotNull(tree.FindNodeByTag(window.Model.WorkspaceItem.Items.OfType<JVProjectItem>().Single(p => p != project)));
                Assert.True(window.Model.SaveWorkspace(true, true));
                workspaceFile = window.Model.WorkspaceItem.ItemPath;
                window.Close();
            }

            using (MainWindow window = new MainWindow())
            {
                Assert.True(window.Start(workspaceFile));
                JVHardwareItem hardware = window.Model.WorkspaceItem.Items.OfType<JVProjectItem>().First().HardwareItem;
                Assert.Contains(hardware.DisplayListItem.Items, d => d.Name == "Display2");
                Assert.Contains(hardware.CameraListItem.Items, c => c.Name == "Camera1");
                Assert.Contains(hardware.DataSourceListItem.ControllerListItem.Items, c => c.Name == "PLC1");
                window.Close();
            }
        }
    }
}
