/*
 * Runs a modal dialog that either gathers settings for a new project or lets the user pick an
 * existing project file. On load it fills the display tile list from JVDisplayTemplates.Items,
 * fills the platform combo with no display chosen, and proposes a default project or workspace
 * name by raising a numeric suffix until no folder of that name exists. Choosing a tile reloads
 * the platform combo for that display. OK hands every field to NewProjectHelper.ValidateSettings,
 * which also produces the project and workspace paths, while Add Existing takes a chosen file;
 * both set DialogResult.OK and close, and callers read the outcome from the public properties
 * after ShowDialog returns. A timer driven by mouse events delays a tooltip that shows the hovered
 * display's description.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.UserControls.DisplayTemplates;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceView.Common;
using Solnolia.JVWorkspaceView.Properties;

// ReSharper disable LocalizableElement

namespace Solnolia.JVWorkspaceView.Dialogs
{
    /// <summary>
    /// class for dialog to define a new JetView project folder
    /// </summary>
    public class DlgAddProject : StorableForm, IDlgAddProject
    {
        /// <summary>
        /// Written only through the out parameter of ValidateSettings, so it stays empty after Add
        /// Existing or Cancel.
        /// </summary>
        private string _workspacePath;
        /// <summary>
        /// Receives either the path from ValidateSettings or the file picked in
        /// BtnAddExistingClick.
        /// </summary>
        private string _projectPath;
        /// <summary>
        /// Copied from the selected tile on OK and set to null by Add Existing; it starts as null.
        /// </summary>
        private JVDisplayTemplate _displayTemplate;
        private bool _addToCurrentWorkspace;
        private bool _addExisting;
        /// <summary>
        /// Separate from toolTip1; its title is changed to the hovered display's name before each
        /// show.
        /// </summary>
        private ToolTip _jvItemToolTip;
        private Timer _tooltipTimer;
        /// <summary>
        /// The tile the mouse last rested on and still waiting for the timer; null once its tooltip
        /// is shown or the mouse leaves.
        /// </summary>
        private JVListViewItem _tooltipItem;
        /// <summary>
        /// Milliseconds the mouse must stay over a tile before its tooltip appears; used as the
        /// timer interval.
        /// </summary>
        private const int TooltipReshowDelayInterval = 1500;
        /// <summary>
        /// Milliseconds the tooltip stays visible, passed to ToolTip.Show.
        /// </summary>
        private const int TooltipDisplayInterval = 5000;

        private IContainer components;
        private ToolTip toolTip1;
        private Panel panelControls;
        private RadioButton radioButtonCurrentWorkspace;
        private RadioButton radioButtonNewWorkspace;
        private TextBox textBoxWorkspaceName;
        private TextBox textBoxDisplayName;
        private Label label3;
        private ComboBox comboBoxPlatforms;
        private Button buttonBrowseLocation;
        private TextBox textBoxLocation;
        private Label labelPlatforms;
        private Label label2;
        private TextBox textBoxProjectName;
        private Label label1;
        private Panel panelButton;
        private Button btnAdd;
        private Button btnAddExisting;
        private Button btnClose;
        private Label label4;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ListView listViewDisplays;
        private Label labelSelectedDisplay;
        private Label label5;
        private CheckBox checkBoxCreateSolutionFolder;

        /// <summary>
        /// DlgAddProject constructor
        /// </summary>
        public DlgAddProject()
        {
            // Both paths start empty so ProjectPath and WorkspacePath return "" rather than null
            // when the dialog is cancelled.
            _projectPath = "";
            _workspacePath = "";
            InitializeComponent();
        }

        /// <summary>
        /// loading the initial data to the dialog
        /// </summary>
        private void DlgAddProject_Load(object sender, EventArgs e)
        {
            DisplayName = "Display1";
            textBoxDisplayName.Text = DisplayName;

            // The tiles draw their icons from the image list shared on JVListViewItem.
            listViewDisplays.LargeImageList = JVListViewItem.m_ImageList;
            foreach (var displayTemplate in JVDisplayTemplates.Items)
            {
                var jvItem = JVListViewItem.CreateJVListViewItem(displayTemplate);
                listViewDisplays.Items.Add(jvItem);
            }
            // No display is selected yet, so the helper is given null.
            LoadPlatformComboBox(null);

            var currentWorkspace = Model.Instance.WorkspaceItem;
            if (currentWorkspace != null)
            {
                // The folder that holds the current workspace file becomes the default location.
                string sPath = Path.GetDirectoryName(currentWorkspace.ItemPath);
                int i = 1;
                string defaultPath = sPath + "\\" + Resources.DlgAddISOProject_DlgAddProject_MyProject;
                string out_path = defaultPath + i.ToString(CultureInfo.InvariantCulture);
                // Raises the suffix until no such folder exists: if MyProject1 and MyProject2
                // folders exist, the loop stops at i = 3.
                while (Directory.Exists(out_path))
                {
                    i++;
                    out_path = defaultPath + i.ToString(CultureInfo.InvariantCulture);
                }
                // The project name uses the same free number found by the loop.
                textBoxProjectName.Text = Resources.DlgAddISOProject_DlgAddProject_MyProject + i.ToString(CultureInfo.InvariantCulture);
                textBoxLocation.Text = sPath;
                // The workspace name stays blank because the project goes into the open workspace.
                textBoxWorkspaceName.Text = "";
                radioButtonCurrentWorkspace.Checked = true;
                radioButtonCurrentWorkspace.Enabled = true;
            }
            else
            {
                // With no workspace open, the numbering is applied to the workspace folder name
                // and the project name gets no number.
                string defaultQfp = FolderID.WorkspacePath.JVGetPath();
                int i = 1;
                string defaultPath = defaultQfp + "\\" + Resources.DlgAddISOProject_DlgAddProject_MyWorkspace;
                string out_path = defaultPath + i.ToString(CultureInfo.InvariantCulture);
                while (Directory.Exists(out_path))
                {
                    i++;
                    out_path = defaultPath + i.ToString(CultureInfo.InvariantCulture);
                }
                textBoxWorkspaceName.Text = Resources.DlgAddISOProject_DlgAddProject_MyWorkspace + i.ToString(CultureInfo.InvariantCulture);
                textBoxProjectName.Text = Resources.DlgAddISOProject_DlgAddProject_MyProject;
                textBoxLocation.Text = defaultQfp;
                radioButtonNewWorkspace.Checked = true;
                // No workspace is open, so "add to current" cannot be chosen.
                radioButtonCurrentWorkspace.Enabled = false;
            }

            _jvItemToolTip = new ToolTip { Active = true };
            _tooltipTimer = new Timer
            {
                Interval = TooltipReshowDelayInterval
            };
            // The timer only ticks after ListViewDisplaysMouseMove starts it.
            _tooltipTimer.Tick += OnTooltipTimer_Tick;
            listViewDisplays.MouseMove += ListViewDisplaysMouseMove;
            listViewDisplays.MouseLeave += ListViewDisplaysMouseLeave;

            // Called directly because radioButtonCurrentWorkspace is already checked in
            // InitializeComponent, so the current-workspace branch raises no CheckedChanged event;
            // this syncs the enabled state of the workspace name box and the folder checkbox.
            RadioButtonNewWorkspaceCheckedChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Loading the content of the platform combo box
        /// </summary>
        private void LoadPlatformComboBox(JVDisplayTemplate display)
        {
            PlatformTypesForDisplayComboboxHelper.RefreshPlatforms(display, comboBoxPlatforms, labelPlatforms, labelSelectedDisplay, false);
        }

        /// <summary>
        /// called, if user selects the button for the project's path
        /// </summary>
        private void ButtonBrowseLocationClick(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = Resources.DlgAddISOProject_DlgAddProject_DialogLocation_Title;
                // The browser opens at the current location text; on cancel the text is left
                // unchanged.
                dialog.SelectedPath = textBoxLocation.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxLocation.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// called, if user selects the AddExisting button
        /// </summary>
        private void BtnAddExistingClick(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = Resources.DlgAddProject_DialogTitle_Add_project;
                // The filter and CheckFileExists limit the choice to existing project files.
                dialog.Filter = ResFile.FILTER_JVP;
                dialog.InitialDirectory = FolderID.WorkspacePath.JVGetPath();
                dialog.CheckPathExists = true;
                dialog.CheckFileExists = true;
                dialog.AddExtension = true;
                dialog.DefaultExt = ResFile.EXT_JVP;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                // ActualFolder is updated before the duplicate check, so it changes even when the
                // file is then rejected.
                JVEnvironment.ActualFolder = Path.GetDirectoryName(dialog.FileName);
                // The file name without extension is checked as the project name, together with
                // the full path; a clash shows a message and leaves the dialog open.
                if (!Model.Instance.CanAddProject(Path.GetFileNameWithoutExtension(dialog.FileName),
                    dialog.FileName))
                {
                    MessageBox.Show(Resources.DlgAddProject_btnAddExisting_A_project_with_the_same_name_or_location_exists_already_,
                                    JVEnvironment.AppName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                    return;
                }

                _projectPath = dialog.FileName;
                // Clears the display template and the platform list so callers see no display or
                // platform choice for an existing project.
                _displayTemplate = null;
                comboBoxPlatforms.Items.Clear();
                // Records the radio state even for an existing file.
                _addToCurrentWorkspace = radioButtonCurrentWorkspace.Checked;
                _addExisting = true;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// called whiel changing the selected display in the selection list
        /// </summary>
        private void ListViewDisplaysSelectedIndexChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one item is selected; when the selection is cleared
            // the combo and label keep the previous display.
            if (listViewDisplays.SelectedItems.Count > 0)
            {
                // Items that are not JVListViewItem give null and are ignored.
                var item = listViewDisplays.SelectedItems[0] as JVListViewItem;
                if (item != null)
                {
                    LoadPlatformComboBox(item.DisplayTemplate);
                    labelSelectedDisplay.Text = item.DisplayTemplate.DisplayName;
                }
            }
        }

        /// <summary>
        /// Shows the tooltip only while the cursor is still over the tile stored in _tooltipItem
        /// and its template has a description; otherwise the timer keeps running and checks again
        /// on the next tick.
        /// </summary>
        private void OnTooltipTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Null means the mouse left or the tooltip was already shown, so ticking ends.
                if (_tooltipItem == null)
                {
                    _tooltipTimer.Stop();
                    _jvItemToolTip.Hide(listViewDisplays);
                    return;
                }

                var mousePos = listViewDisplays.PointToClient(Control.MousePosition);
                var item = listViewDisplays.GetItemAt(mousePos.X, mousePos.Y);
                if (item != null
                    && item.Equals(_tooltipItem)
                    && !string.IsNullOrEmpty(_tooltipItem.DisplayTemplate.Description))
                {
                    // Places the tooltip below and right of the cursor: a 32x32 cursor at (100,
                    // 50) gives (127, 77).
                    var location = new Point(mousePos.X + Cursor.Size.Width - 5, mousePos.Y + Cursor.Size.Height - 5);
                    string tooltipText = _tooltipItem.DisplayTemplate.Description;
                    _jvItemToolTip.ToolTipTitle = _tooltipItem.DisplayTemplate.DisplayName;
                    // Stopping and clearing before Show keeps later ticks from showing it again;
                    // the next mouse move over a tile starts the cycle anew.
                    _tooltipTimer.Stop();
                    _tooltipItem = null;

                    _jvItemToolTip.Show(tooltipText, listViewDisplays, location, TooltipDisplayInterval);
                }
            }
            catch (Exception)
            {
                _tooltipTimer.Stop();
                _jvItemToolTip.Hide(listViewDisplays);
            }
        }

        /// <summary>
        /// Leaving the list cancels a pending tooltip and hides a visible one.
        /// </summary>
        private void ListViewDisplaysMouseLeave(object sender, EventArgs e)
        {
            _tooltipTimer.Stop();
            _tooltipItem = null;
            _jvItemToolTip.Hide(listViewDisplays);
        }

        private void ListViewDisplaysMouseMove(object sender, MouseEventArgs e)
        {
            var item = listViewDisplays.GetItemAt(e.X, e.Y);

            // The exact type is compared, so subclasses of JVListViewItem are treated like empty
            // space.
            if (item == null || !item.GetType().Equals(typeof(JVListViewItem)))
            {
                _tooltipTimer.Stop();
                _tooltipItem = null;
                _jvItemToolTip.Hide(listViewDisplays);
                return;
            }

            var jvItem = (JVListViewItem)item;
            // Tiles without a template never get a tooltip.
            if (jvItem.DisplayTemplate == null)
            {
                _tooltipTimer.Stop();
                _tooltipItem = null;
                _jvItemToolTip.Hide(listViewDisplays);
                return;
            }

            // Each move over a valid tile records it and starts the timer; the tick then checks it
            // is still under the cursor.
            _tooltipItem = jvItem;
            _tooltipTimer.Start();
        }

        /// <summary>The name of the display.</summary>
        public string DisplayName
        {
            // Read from and written to the text box directly, not cached.
            get { return textBoxDisplayName.Text; }
            set { textBoxDisplayName.Text = value; }
        }

        /// <summary>
        /// The path of the workspace for a new project.
        /// </summary>
        public string WorkspacePath
        {
            // Empty until OK passes validation.
            get { return _workspacePath; }
        }

        /// <summary>
        /// The path of the project.
        /// </summary>
        public string ProjectPath
        {
            get { return _projectPath; }
        }

        /// <summary>The type of the display to create.</summary>
        public JVDisplayTemplate DisplayTemplate
        {
            get { return _displayTemplate; }
        }

        /// <summary>The platform type of the display to create.</summary>
        public PlatformType PlatformType
        {
            get 
            {
                // Looked up by the combo's text on every read; with no matching template it
                // returns the type's default value.
                JVPlatformTemplate platformTemplate = JVPlatformMgr.FindPlatformTemplateByName(comboBoxPlatforms.Text);

                if (platformTemplate != null)
                {
                    return platformTemplate.PlatformType;
                }

                return default(PlatformType);
            }
        }
        
        /// <summary>
        /// Specifies whether the new project shall be created in the current workspace.
        /// </summary>
        public bool AddToCurrentWorkspace
        {
            get { return _addToCurrentWorkspace; }
        }

        /// <summary>
        /// Specifies whether an existing project file was chosen to be added.
        /// </summary>
        public bool AddExisting
        {
            get { return _addExisting; }
        }


        /// <summary>
        /// Specifies whether new Workingset shall be created
        /// </summary>
        public bool CreateWorkingSet
        {
            // Constant true, whatever the user entered.
            get { return true; }
        }

        /// <summary>
        /// Specifies whether the newly created project shall start with start page
        /// </summary>
        public bool AddStartPage
        {
            // Constant true, whatever the user entered.
            get { return true; }
        }
        /// <summary>
        /// Called on click of OK button to validate and add the specified project.
        /// </summary>
        private void BtnAddClick(object sender, EventArgs e)
        {
            // With nothing selected, _displayTemplate keeps its earlier value (null at first), and
            // ValidateSettings gets that value through DisplayTemplate.
            var item = listViewDisplays.SelectedItems.Count > 0
                            ? listViewDisplays.SelectedItems[0] as JVListViewItem
                            : null;
            if (item != null)
            {
                _displayTemplate = item.DisplayTemplate;
            }
            // The location text is passed both as the project location and as the workspace
            // location. As out parameters, _projectPath and _workspacePath are overwritten even
            // when validation fails.
            if (!NewProjectHelper.ValidateSettings(textBoxDisplayName.Text,
                                                   DisplayTemplate,
                                                   textBoxProjectName.Text,
                                                   textBoxLocation.Text,
                                                   radioButtonCurrentWorkspace.Checked,
                                                   checkBoxCreateSolutionFolder.Checked,
                                                   textBoxWorkspaceName.Text,
                                                   textBoxLocation.Text,
                                                   PlatformType,
                                                   out _projectPath,
                                                   out _workspacePath))
            {
                // On failure the dialog stays open with all fields unchanged.
                return;
            }

            // The result flags are set only after validation succeeds.
            _addToCurrentWorkspace = radioButtonCurrentWorkspace.Checked;
            _addExisting = false;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Strips the searchstring located in sExt from input source string sPath
        /// </summary>
        /// <param name="sPath">Source string</param>
        /// <param name="sExt">searched and removing string which is included in source string sPath</param>
        /// <returns>New source string without searched string</returns>
        protected static string StripExtension(string sPath, string sExt)
        {
            // Returns the input unchanged when either string is null or empty.
            if (string.IsNullOrEmpty(sPath) || string.IsNullOrEmpty(sExt))
            {
                return sPath;
            }
            string tPath = sPath;
            // Matching is case-insensitive through lower-casing, and the cut is at the first match
            // anywhere: ("C:\A.JVP\b.jvp", ".jvp") gives "C:\A".
            sExt = sExt.ToLower();
            sPath = sPath.ToLower();
            if (sPath.IndexOf(sExt, StringComparison.Ordinal) > -1)
            {
                tPath = tPath.Substring(0, sPath.IndexOf(sExt, StringComparison.Ordinal));
            }
            return tPath;
        }

        /// <summary>
        /// Handles both radio buttons; the workspace name and folder checkbox are usable only when
        /// a new workspace is chosen.
        /// </summary>
        private void RadioButtonNewWorkspaceCheckedChanged(object sender, EventArgs e)
        {
            checkBoxCreateSolutionFolder.Enabled = radioButtonNewWorkspace.Checked;
            textBoxWorkspaceName.Enabled = radioButtonNewWorkspace.Checked;
        }

        /// <summary>
        /// The explicit interface member forwards to Form.ShowDialog, so callers holding
        /// IDlgAddProject get the same modal result.
        /// </summary>
        DialogResult IDlgAddProject.ShowDialog(IWin32Window owner)
        {
            return ShowDialog(owner);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only objects registered in components, such as toolTip1, are released here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. btnAdd is the AcceptButton, so Enter runs BtnAddClick,
        /// and btnClose is the CancelButton with DialogResult.Cancel, so Cancel or Escape closes
        /// the dialog without a handler. The Load handler is attached last.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgAddProject));
            this.toolTip1 = new ToolTip(this.components);
            this.comboBoxPlatforms = new ComboBox();
            this.textBoxLocation = new TextBox();
            this.textBoxProjectName = new TextBox();
            this.textBoxWorkspaceName = new TextBox();
            this.btnAddExisting = new Button();
            this.panelControls = new Panel();
            this.checkBoxCreateSolutionFolder = new CheckBox();
            this.labelSelectedDisplay = new Label();
            this.radioButtonCurrentWorkspace = new RadioButton();
            this.radioButtonNewWorkspace = new RadioButton();
            this.textBoxDisplayName = new TextBox();
            this.label5 = new Label();
            this.label3 = new Label();
            this.buttonBrowseLocation = new Button();
            this.labelPlatforms = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.panelButton = new Panel();
            this.btnAdd = new Button();
            this.btnClose = new Button();
            this.label4 = new Label();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.listViewDisplays = new ListView();
            this.panelControls.SuspendLayout();
            this.panelButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxPlatforms
            // 
            this.comboBoxPlatforms.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.comboBoxPlatforms.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxPlatforms.FormattingEnabled = true;
            this.comboBoxPlatforms.Location = new Point(494, 38);
            this.comboBoxPlatforms.Name = "comboBoxPlatforms";
            this.comboBoxPlatforms.Size = new Size(160, 21);
            this.comboBoxPlatforms.TabIndex = 22;
            this.toolTip1.SetToolTip(this.comboBoxPlatforms, "Please choose one of the available platforms for the selected display.");
            // 
            // textBoxLocation
            // 
            this.textBoxLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxLocation.Location = new Point(105, 91);
            this.textBoxLocation.Name = "textBoxLocation";
            this.textBoxLocation.Size = new Size(514, 20);
            this.textBoxLocation.TabIndex = 19;
            this.toolTip1.SetToolTip(this.textBoxLocation, "Please choose a location for the project.");
            // 
            // textBoxProjectName
            // 
            this.textBoxProjectName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxProjectName.Location = new Point(105, 65);
            this.textBoxProjectName.Name = "textBoxProjectName";
            this.textBoxProjectName.Size = new Size(549, 20);
            this.textBoxProjectName.TabIndex = 17;
            this.toolTip1.SetToolTip(this.textBoxProjectName, "Please choose a name for the project.");
            // 
            // textBoxWorkspaceName
            // 
            this.textBoxWorkspaceName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxWorkspaceName.Location = new Point(348, 129);
            this.textBoxWorkspaceName.Name = "textBoxWorkspaceName";
            this.textBoxWorkspaceName.Size = new Size(306, 20);
            this.textBoxWorkspaceName.TabIndex = 24;
            this.toolTip1.SetToolTip(this.textBoxWorkspaceName, "Workspace name");
            // 
            // btnAddExisting
            // 
            this.btnAddExisting.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnAddExisting.BackColor = SystemColors.Control;
            this.btnAddExisting.Location = new Point(15, 7);
            this.btnAddExisting.Name = "btnAddExisting";
            this.btnAddExisting.Size = new Size(90, 25);
            this.btnAddExisting.TabIndex = 17;
            this.btnAddExisting.Text = "Add E&xisting...";
            this.toolTip1.SetToolTip(this.btnAddExisting, "Add an existing project by selecting the project-file.");
            this.btnAddExisting.UseVisualStyleBackColor = true;
            this.btnAddExisting.Click += new EventHandler(this.BtnAddExistingClick);
            // 
            // panelControls
            // 
            this.panelControls.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelControls.BackColor = Color.FromArgb(188, 199, 216);
            this.panelControls.Controls.Add(this.labelSelectedDisplay);
            this.panelControls.Controls.Add(this.radioButtonCurrentWorkspace);
            this.panelControls.Controls.Add(this.radioButtonNewWorkspace);
            this.panelControls.Controls.Add(this.textBoxWorkspaceName);
            this.panelControls.Controls.Add(this.textBoxDisplayName);
            this.panelControls.Controls.Add(this.label5);
            this.panelControls.Controls.Add(this.label3);
            this.panelControls.Controls.Add(this.comboBoxPlatforms);
            this.panelControls.Controls.Add(this.buttonBrowseLocation);
            this.panelControls.Controls.Add(this.textBoxLocation);
            this.panelControls.Controls.Add(this.labelPlatforms);
            this.panelControls.Controls.Add(this.label2);
            this.panelControls.Controls.Add(this.textBoxProjectName);
            this.panelControls.Controls.Add(this.label1);
            this.panelControls.Controls.Add(this.checkBoxCreateSolutionFolder);
            this.panelControls.Location = new Point(0, 396);
            this.panelControls.Name = "panelControls";
            this.panelControls.Padding = new Padding(10, 5, 10, 5);
            this.panelControls.Size = new Size(667, 184);
            this.panelControls.TabIndex = 17;
            // 
            // checkBoxCreateSolutionFolder
            // 
            this.checkBoxCreateSolutionFolder.AutoSize = true;
            this.checkBoxCreateSolutionFolder.Checked = true;
            this.checkBoxCreateSolutionFolder.CheckState = CheckState.Checked;
            this.checkBoxCreateSolutionFolder.Location = new Point(205, 153);
            this.checkBoxCreateSolutionFolder.Name = "checkBoxCreateSolutionFolder";
            this.checkBoxCreateSolutionFolder.Size = new Size(159, 17);
            this.checkBoxCreateSolutionFolder.TabIndex = 28;
            this.checkBoxCreateSolutionFolder.Text = "Create folder for Workspace";
            this.checkBoxCreateSolutionFolder.UseVisualStyleBackColor = true;
            // 
            // labelSelectedDisplay
            // 
            this.labelSelectedDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelSelectedDisplay.BorderStyle = BorderStyle.FixedSingle;
            this.labelSelectedDisplay.Location = new Point(105, 12);
            this.labelSelectedDisplay.Name = "labelSelectedDisplay";
            this.labelSelectedDisplay.Size = new Size(549, 20);
            this.labelSelectedDisplay.TabIndex = 27;
            this.labelSelectedDisplay.Text = "<none selected>";
            this.labelSelectedDisplay.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // radioButtonCurrentWorkspace
            // 
            this.radioButtonCurrentWorkspace.AutoSize = true;
            this.radioButtonCurrentWorkspace.Checked = true;
            this.radioButtonCurrentWorkspace.Location = new Point(13, 130);
            this.radioButtonCurrentWorkspace.Name = "radioButtonCurrentWorkspace";
            this.radioButtonCurrentWorkspace.Size = new Size(150, 17);
            this.radioButtonCurrentWorkspace.TabIndex = 26;
            this.radioButtonCurrentWorkspace.TabStop = true;
            this.radioButtonCurrentWorkspace.Text = "&Add to current Workspace";
            this.radioButtonCurrentWorkspace.UseVisualStyleBackColor = true;
            this.radioButtonCurrentWorkspace.CheckedChanged += new EventHandler(this.RadioButtonNewWorkspaceCheckedChanged);
            // 
            // radioButtonNewWorkspace
            // 
            this.radioButtonNewWorkspace.AutoSize = true;
            this.radioButtonNewWorkspace.Location = new Point(205, 130);
            this.radioButtonNewWorkspace.Name = "radioButtonNewWorkspace";
            this.radioButtonNewWorkspace.Size = new Size(137, 17);
            this.radioButtonNewWorkspace.TabIndex = 25;
            this.radioButtonNewWorkspace.Text = "Create &new Workspace";
            this.radioButtonNewWorkspace.UseVisualStyleBackColor = true;
            this.radioButtonNewWorkspace.CheckedChanged += new EventHandler(this.RadioButtonNewWorkspaceCheckedChanged);
            // 
            // textBoxDisplayName
            // 
            this.textBoxDisplayName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxDisplayName.Location = new Point(105, 39);
            this.textBoxDisplayName.Name = "textBoxDisplayName";
            this.textBoxDisplayName.Size = new Size(329, 20);
            this.textBoxDisplayName.TabIndex = 15;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(10, 16);
            this.label5.Name = "label5";
            this.label5.Size = new Size(89, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "&Selected Display:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(10, 42);
            this.label3.Name = "label3";
            this.label3.Size = new Size(75, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "&Display Name:";
            // 
            // buttonBrowseLocation
            // 
            this.buttonBrowseLocation.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonBrowseLocation.BackColor = SystemColors.Control;
            this.buttonBrowseLocation.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buttonBrowseLocation.Location = new Point(625, 90);
            this.buttonBrowseLocation.Name = "buttonBrowseLocation";
            this.buttonBrowseLocation.Size = new Size(31, 22);
            this.buttonBrowseLocation.TabIndex = 20;
            this.buttonBrowseLocation.Text = "...";
            this.buttonBrowseLocation.UseVisualStyleBackColor = true;
            this.buttonBrowseLocation.Click += new EventHandler(this.ButtonBrowseLocationClick);
            // 
            // labelPlatforms
            // 
            this.labelPlatforms.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.labelPlatforms.AutoSize = true;
            this.labelPlatforms.Location = new Point(440, 42);
            this.labelPlatforms.Name = "labelPlatforms";
            this.labelPlatforms.Size = new Size(48, 13);
            this.labelPlatforms.TabIndex = 21;
            this.labelPlatforms.Text = "&Platform:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 94);
            this.label2.Name = "label2";
            this.label2.Size = new Size(51, 13);
            this.label2.TabIndex = 18;
            this.label2.Text = "&Location:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 68);
            this.label1.Name = "label1";
            this.label1.Size = new Size(74, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "&Project Name:";
            // 
            // panelButton
            // 
            this.panelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelButton.BackColor = Color.FromArgb(68, 88, 124);
            this.panelButton.Controls.Add(this.btnAdd);
            this.panelButton.Controls.Add(this.btnAddExisting);
            this.panelButton.Controls.Add(this.btnClose);
            this.panelButton.Location = new Point(-1, 579);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new Size(667, 40);
            this.panelButton.TabIndex = 18;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAdd.BackColor = SystemColors.Control;
            this.btnAdd.Location = new Point(469, 7);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(91, 25);
            this.btnAdd.TabIndex = 19;
            this.btnAdd.Text = "OK";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.BtnAddClick);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.BackColor = SystemColors.Control;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(566, 7);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(91, 25);
            this.btnClose.TabIndex = 18;
            this.btnClose.Text = "Cancel";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.BackColor = Color.Transparent;
            this.label4.Location = new Point(7, 0);
            this.label4.Margin = new Padding(0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(500, 20);
            this.label4.TabIndex = 1;
            this.label4.Text = "Please choose a Display:";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // listViewDisplays
            // 
            this.listViewDisplays.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewDisplays.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3,
                this.columnHeader4});
            this.listViewDisplays.HideSelection = false;
            this.listViewDisplays.Location = new Point(10, 23);
            this.listViewDisplays.MultiSelect = false;
            this.listViewDisplays.Name = "listViewDisplays";
            this.listViewDisplays.ShowGroups = false;
            this.listViewDisplays.Size = new Size(647, 361);
            this.listViewDisplays.TabIndex = 2;
            this.listViewDisplays.TileSize = new Size(150, 70);
            this.listViewDisplays.UseCompatibleStateImageBehavior = false;
            this.listViewDisplays.View = View.Tile;
            this.listViewDisplays.SelectedIndexChanged += new EventHandler(this.ListViewDisplaysSelectedIndexChanged);
            // 
            // DlgAddProject
            // 
            this.AcceptButton = this.btnAdd;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(666, 620);
            this.Controls.Add(this.panelButton);
            this.Controls.Add(this.panelControls);
            this.Controls.Add(this.listViewDisplays);
            this.Controls.Add(this.label4);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(450, 375);
            this.Name = "DlgAddProject";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add Project";
            this.Load += new EventHandler(this.DlgAddProject_Load);
            this.panelControls.ResumeLayout(false);
            this.panelControls.PerformLayout();
            this.panelButton.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
