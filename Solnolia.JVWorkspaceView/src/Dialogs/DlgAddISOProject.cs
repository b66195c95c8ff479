/*
 * Shows a modal dialog where the user either fills in a new project (platform, display, name,
 * location, workspace) or picks an existing project file, then exposes the result through the
 * IDlgAddProject properties. On load the platform list is filled and a default chosen, which
 * drives the display dropdown through the selection-changed handlers. The last display chosen for
 * each platform is kept in a cache so switching platforms back restores it. The two buttons that
 * accept the dialog copy the choices into private fields, check them against Model.Instance, and
 * close with OK; callers read the properties only after that.
 */
using System;
using Solnolia.Common.DataTypes.Resources;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.Controls.Configuration;

namespace Solnolia.JVWorkspaceView.Dialogs
{
    /// <summary>
    ///   Defines the <see cref="DlgAddISOProject" />.
    /// </summary>
    public class DlgAddISOProject : StorableForm, IDlgAddProject
    {
        #region Private Fields

        /// <summary>
        ///  The Workspace Path where the new project will be stored.
        /// </summary>
        private string _workspacePath;

        /// <summary>
        ///  The File Path of the new project.
        /// </summary>
        private string _projectPath;

        /// <summary>
        ///  The selected DisplayTemplate.
        /// </summary>
        private JVDisplayTemplate _displayTemplate;

        /// <summary>
        ///   The selected <see cref="T:PlatformType" />.
        /// </summary>
        private PlatformType _platformType;

        /// <summary>
        ///  Add Project to the current Workspace.
        /// </summary>
        private bool _addToCurrentWorkspace;

        /// <summary>
        ///  Add an existing Project.
        /// </summary>
        private bool _addExisting;

        /// <summary>
        /// Designer container that owns the tooltip; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip1;
        private Panel panelControls;
        private RadioButton radioButtonCurrentWorkspace;
        private RadioButton radioButtonNewWorkspace;
        private TextBox textBoxWorkspaceName;
        private TextBox textBoxDisplayName;
        private Label label3;
        private ComboBox comboBoxDisplays;
        private Button buttonBrowseLocation;
        private TextBox textBoxLocation;
        private Label labelDisplays;
        private Label label2;
        private TextBox textBoxProjectName;
        private Label label1;
        private Panel panelButton;
        private Button btnAdd;
        private Button btnAddExisting;
        private Button btnClose;
        private Label label4;
        private Label labelSelectedPlatform;
        private Label label5;
        private CheckBox checkBoxCreateSolutionFolder;
        private ListBox listBoxPlatform;
        private CheckBox _checkBoxCreateWorkingSetAndActiveMask;
        #endregion

        /// <summary>
        /// Maps each platform type to the display template last selected while that platform was
        /// active; filled by ComboBoxDisplaysSelectedIndexChanged and read by LoadDisplayDropdown.
        /// </summary>
        private readonly Dictionary<PlatformType, JVDisplayTemplate> _dictDisplaySelectionCache = new Dictionary<PlatformType, JVDisplayTemplate>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DlgAddISOProject"/> class.
        /// </summary>      
        public DlgAddISOProject()
        {
            // Default values so the properties return something defined even if neither accept
            // button ran, such as after Cancel.
            _platformType = PlatformType.ajet036;
            _projectPath = string.Empty;
            _workspacePath = string.Empty;

         
            // Builds the controls and wires the Load, click and selection-changed handlers, so
            // every handler depends on this call.
            InitializeComponent();
        }

        private void DlgAddProject_Load(object sender, EventArgs e)
        {
            // Goes through the DisplayName property, which writes the display name text box.
            DisplayName = "Display1";
            textBoxDisplayName.Text = DisplayName;
            // One checkbox backs both CreateWorkingSet and AddStartPage, so both start out true.
            _checkBoxCreateWorkingSetAndActiveMask.CheckState = CheckState.Checked;


            // Stays -1 when JVPlatformMgr.DefaultTemplate is not among the listed templates.
            int nIndexDefaultPlatform = -1;
            foreach (JVPlatformTemplate platformTemplate in JVPlatformMgr.Templates)
            {
                listBoxPlatform.Items.Add(platformTemplate.Name);
                // Reference comparison, so only the very instance held as the default template
                // matches.
                if (platformTemplate == JVPlatformMgr.DefaultTemplate)
                {
                    nIndexDefaultPlatform = listBoxPlatform.Items.Count - 1;
                }
            }


            if (nIndexDefaultPlatform > -1)
            {
                // Changing SelectedIndex raises ListBoxPlatformSelectedIndexChanged, which updates
                // the platform label and refills the display dropdown.
                listBoxPlatform.SelectedIndex = nIndexDefaultPlatform;
            }
            else
            {
                // With an empty list the index stays -1, no change event fires and the label keeps
                // its designer text.
                listBoxPlatform.SelectedIndex = listBoxPlatform.Items.Count > 0 ? 0 : -1;
            }

            // Explicit call so the display dropdown is filled even when no platform selection
            // event fired; with no platform every display template is listed.
            LoadDisplayDropdown();

            // decide default values for dialog controls - depending on if we have a current workspace project
            if (Model.Instance.WorkspaceItem != null)
            {
                // The workspace folder is the directory that contains the workspace item file.
                string sCurrentWorkspaceRootFolder = Path.GetDirectoryName(Model.Instance.WorkspaceItem.ItemPath);
                        

                // Finds the first free numbered project folder: if MyProject1 and MyProject2 exist
                // as folders, the loop stops at 3.
                int nNumberAppend = 1;
                string sProjectName = sCurrentWorkspaceRootFolder + "\\" + Properties.Resources.DlgAddISOProject_DlgAddProject_MyProject;
                string nextTrySimilarProjectName = sProjectName + nNumberAppend.ToString(CultureInfo.InvariantCulture);

                while (Directory.Exists(nextTrySimilarProjectName))
                {
                    nNumberAppend++;
                    nextTrySimilarProjectName = sProjectName + nNumberAppend.ToString(CultureInfo.InvariantCulture);
                }


                // The text box gets only the numbered name; the folder goes in the location box.
                textBoxProjectName.Text = Properties.Resources.DlgAddISOProject_DlgAddProject_MyProject + nNumberAppend.ToString(CultureInfo.InvariantCulture);
                textBoxLocation.Text = sCurrentWorkspaceRootFolder;

                textBoxWorkspaceName.Text = "";
                // Defaults to adding into the open workspace, while still allowing a new one.
                radioButtonCurrentWorkspace.Checked = true;
                radioButtonCurrentWorkspace.Enabled = true;
            }
            else
            {
                // if we don't have a current workspace, make new workspace just default and able only to that
                string sWorkspaceRootFolder = JetFileUtils.JVGetPath(FolderID.Workspaces);
                

                {
                    // Same numbered probing as for projects, but for workspace folders under the
                    // workspaces root.
                    int nNumberAppend = 1;
                    string sWorkspaceName = sWorkspaceRootFolder + "\\" + Properties.Resources.DlgAddISOProject_DlgAddProject_MyWorkspace;

                    string nextTrySimilarWorkspaceName = sWorkspaceName + nNumberAppend.ToString(CultureInfo.InvariantCulture);
                    while (Directory.Exists(nextTrySimilarWorkspaceName))
                    {
                        nNumberAppend++;
                        nextTrySimilarWorkspaceName = sWorkspaceName + nNumberAppend.ToString(CultureInfo.InvariantCulture);
                    }


                    textBoxWorkspaceName.Text = Properties.Resources.DlgAddISOProject_DlgAddProject_MyWorkspace + nNumberAppend.ToString(CultureInfo.InvariantCulture);
                    // The project name is not numbered here, since it goes into the new workspace.
                    textBoxProjectName.Text = Properties.Resources.DlgAddISOProject_DlgAddProject_MyProject;
                    textBoxLocation.Text = sWorkspaceRootFolder;

                    radioButtonNewWorkspace.Checked = true;
                    // With no open workspace only a new workspace can be created.
                    radioButtonCurrentWorkspace.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Refills the display dropdown with the templates that support the selected platform and
        /// reselects the cached display for that platform, falling back to the first entry or none.
        /// </summary>
        private void LoadDisplayDropdown()
        {
            // remember last selection
            JVPlatformTemplate platform = GetSelectedPlatform();
            JVDisplayTemplate currentSelectedDisplay = null;
            // The cached template is read before the dropdown is cleared, because clearing and
            // reselecting raises the selection handler, which overwrites the cache entry.
            if (platform != null && _dictDisplaySelectionCache.ContainsKey(platform.PlatformType))
            {
                currentSelectedDisplay = _dictDisplaySelectionCache[platform.PlatformType];
            }

            // populate display dropdown
            comboBoxDisplays.Items.Clear();
            int nIndexDefaultDisplay = -1;
            foreach (JVDisplayTemplate displayTemplate in JVDisplayTemplates.Items)
            {
                bool bAddItem = true;
                if (platform != null)
                {
                    // Without a platform no filter is applied.
                    bAddItem &= displayTemplate.DoesSupportPlatform(platform.PlatformType);
                }

                // Only the first template with a given display name is listed; GetSelectedDisplay
                // also resolves a name to its first match, so the two stay consistent.
                bAddItem &= !comboBoxDisplays.Items.Contains(displayTemplate.DisplayName);
                if (bAddItem)
                {
                    comboBoxDisplays.Items.Add(displayTemplate.DisplayName);
                    // Reference comparison with the cached template marks the item to reselect.
                    if (displayTemplate == currentSelectedDisplay)
                    {
                        nIndexDefaultDisplay = comboBoxDisplays.Items.Count - 1;
                    }
                }
            }

            if (nIndexDefaultDisplay > -1)
            {
                comboBoxDisplays.SelectedIndex = nIndexDefaultDisplay;
            }
            else
            {
                // First entry as fallback, or -1 when no template fits the platform.
                comboBoxDisplays.SelectedIndex = comboBoxDisplays.Items.Count > 0 ? 0 : -1;
            }
        }

        /// <summary>
        /// The button browse location_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ButtonBrowseLocationClick(object sender, EventArgs e)
        {
            // The folder browser opens at the path currently typed in the location box.
            var folderBrowserDialog = new FolderBrowserDialog
            {
                Description = Properties.Resources.DlgAddISOProject_DlgAddProject_DialogLocation_Title,
                SelectedPath = textBoxLocation.Text
            };

            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                textBoxLocation.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// The btn add existing_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void BtnAddExistingClick(object sender, EventArgs e)
        {
            // Only existing files can be chosen, starting in the workspaces folder.
            var fileDlg = new OpenFileDialog
            {
                Title = Properties.Resources.DlgAddProject_DialogTitle_Add_project,
                Filter = ResFile.FILTER_JVP_ISODESIGNER,
                InitialDirectory = JetFileUtils.JVGetPath(FolderID.Workspaces),
                CheckPathExists = true,
                CheckFileExists = true,
                AddExtension = true,
                DefaultExt = ResFile.EXT_JVP
            };

            DialogResult result = fileDlg.ShowDialog(this);

            if (result != DialogResult.OK)
            {
                return;
            }

            // The folder is recorded as soon as a file is picked, even if the project is rejected
            // below.
            JVEnvironment.ActualFolder = Path.GetDirectoryName(fileDlg.FileName);

            // The duplicate check takes the file name without extension as the name and the full
            // file path as the location.
            if (!Model.Instance.CanAddProject(Path.GetFileNameWithoutExtension(fileDlg.FileName), fileDlg.FileName))
            {
                MessageBox.Show(Properties.Resources.DlgAddProject_btnAddExisting_A_project_with_the_same_name_or_location_exists_already_,
                    JVEnvironment.AppName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);

                return;
            }

            // An existing project carries no display template and the default platform; only the
            // path and the workspace choice come from the user.
            _projectPath = fileDlg.FileName;
            _displayTemplate = null;
            _platformType = PlatformType.ajet036;
            _addToCurrentWorkspace = radioButtonCurrentWorkspace.Checked;
            _addExisting = true;

            // Setting DialogResult makes ShowDialog return OK to the caller.
            DialogResult = DialogResult.OK;
            Close();
        }

        #region IDlgAddProject Members

        /// <summary>
        ///   Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            // Reads the text box live, so the value is whatever is typed at the time of the call.
            get { return textBoxDisplayName.Text; }
            set { textBoxDisplayName.Text = value; }
        }

        /// <summary>
        ///   Gets the Workspace path.
        /// </summary>
        public string WorkspacePath
        {
            // Filled by NewProjectHelper.ValidateSettings in BtnAddClick; stays empty after Add
            // Existing.
            get { return _workspacePath; }
        }

        /// <summary>
        ///   Gets the project path.
        /// </summary>
        public string ProjectPath
        {
            // Set from ValidateSettings in BtnAddClick or from the chosen file in
            // BtnAddExistingClick.
            get { return _projectPath; }
        }

        /// <summary>
        ///   Gets the display template.
        /// </summary>
        public JVDisplayTemplate DisplayTemplate
        {
            get { return _displayTemplate; }
        }

        /// <summary>
        ///   Gets the platform type.
        /// </summary>
        public PlatformType PlatformType
        {
            get { return _platformType; }
        }

        /// <summary>
        ///   Gets a value indicating if We have to add the Project to the current Workspace.
        /// </summary>
        public bool AddToCurrentWorkspace
        {
            get { return _addToCurrentWorkspace; }
        }

        /// <summary>
        ///   Gets a value indicating Add an existing Project.
        /// </summary>
        public bool AddExisting
        {
            get { return _addExisting; }
        }

        /// <summary>
        ///   Gets a value indicating whether to create working set and active mask in project automatically
        /// </summary>
        public bool CreateWorkingSet
        {
            get { return _checkBoxCreateWorkingSetAndActiveMask.CheckState == CheckState.Checked; }
        }

        /// <summary>
        ///   Gets a value indicating whether to create start page in project automatically
        /// </summary>
        public bool AddStartPage
        {
            // Reads the same checkbox as CreateWorkingSet, so the two values are always equal.
            get { return _checkBoxCreateWorkingSetAndActiveMask.CheckState == CheckState.Checked; }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the form's own modal ShowDialog.
        /// </summary>
        DialogResult IDlgAddProject.ShowDialog(IWin32Window owner)
        {
            return base.ShowDialog(owner);
        }

        #endregion

        /// <summary>
        /// The btn add_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void BtnAddClick(object sender, EventArgs e)
        {
            // The choices are stored before validation because ValidateSettings is given the
            // DisplayTemplate and PlatformType properties, which read these fields.
            _addToCurrentWorkspace = radioButtonCurrentWorkspace.Checked;
            _displayTemplate = GetSelectedDisplay();
            _platformType = PlatformType.ajet036;
            JVPlatformTemplate platform = GetSelectedPlatform();
            if (platform != null)
            {
                _platformType = platform.PlatformType;
            }

            // Out parameters are assigned whenever the call returns, so _projectPath and
            // _workspacePath are overwritten even when validation fails and the dialog stays open.
            if (!NewProjectHelper.ValidateSettings(textBoxDisplayName.Text,
                DisplayTemplate, textBoxProjectName.Text, textBoxLocation.Text,
                radioButtonCurrentWorkspace.Checked, checkBoxCreateSolutionFolder.Checked,
                textBoxWorkspaceName.Text, textBoxLocation.Text,
                PlatformType,
                out _projectPath, out _workspacePath))
            {
                return;
            }

            // The project name is checked without the project file extension, e.g. "Demo" plus
            // that extension becomes "Demo".
            string sProjectName = StripExtension(textBoxProjectName.Text.Trim(), ResFile.EXT_JVP);
            string sWorkspacePath = _workspacePath;

            // Unlike Add Existing, the location given here is the workspace path produced by
            // validation.
            if (!Model.Instance.CanAddProject(sProjectName.Trim(), sWorkspacePath.Trim()))
            {
                MessageBox.Show(Properties.Resources.DlgAddProject_btnAddExisting_A_project_with_the_same_name_or_location_exists_already_,
                    JVEnvironment.AppName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);

                return;
            }

            // Cleared so a previous Add Existing run cannot leave the flag set.
            _addExisting = false;

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The strip extension.
        /// </summary>
        /// <param name="sPath">The path.</param>
        /// <param name="sExt">The extension.</param>
        /// <returns>The stripped string.</returns>
        protected string StripExtension(string sPath, string sExt)
        {
            // Null or empty input comes back unchanged.
            if (string.IsNullOrEmpty(sPath) || string.IsNullOrEmpty(sExt))
            {
                return sPath;
            }

            string sNewPath = sPath;
            // Both strings are lowered only for the search; the cut is made on the original, so
            // its case is kept: "Test.JVP" with ".jvp" finds index 4 and returns "Test".
            sExt = sExt.ToLower();
            sPath = sPath.ToLower();

            // The cut is at the first occurrence anywhere in the string, not only at its end.
            if (sPath.IndexOf(sExt, StringComparison.Ordinal) > -1)
            {
                sNewPath = sNewPath.Substring(0, sPath.IndexOf(sExt, StringComparison.Ordinal));
            }

            return sNewPath;
        }

        #region Private methods

        private JVPlatformTemplate GetSelectedPlatform()
        {
            // The list items are the platform name strings added in the Load handler, so the name
            // is mapped back to its template.
            string sPlatform = JVConvert.toString(listBoxPlatform.SelectedItem);
            if (!string.IsNullOrEmpty(sPlatform))
            {
                return JVPlatformMgr.FindPlatformTemplateByName(sPlatform);
            }

            return null;
        }

        private JVDisplayTemplate GetSelectedDisplay()
        {
            // Maps the selected display name back to the first template with that name, or null
            // when nothing is selected or no template matches.
            string sDisplay = JVConvert.toString(comboBoxDisplays.SelectedItem);
            if (!string.IsNullOrEmpty(sDisplay))
            {
                foreach (JVDisplayTemplate jvDisplayTemplate in JVDisplayTemplates.Items)
                {
                    if (jvDisplayTemplate.DisplayName == sDisplay)
                    {
                        return jvDisplayTemplate;
                    }
                }
            }

            return null;
        }

        private void ListBoxPlatformSelectedIndexChanged(object sender, EventArgs e)
        {
            JVPlatformTemplate platform = GetSelectedPlatform();
            // Falls back to the resource text when no template is found for the selected name.
            labelSelectedPlatform.Text = platform != null ? platform.Name : Properties.Resources.None_selected;
            // Refilling the dropdown restores the display cached for the new platform.
            LoadDisplayDropdown();
        }

        /// <summary>
        /// Also fires when LoadDisplayDropdown reselects an item, so the cache ends up holding
        /// whatever display is shown for the platform, including the fallback first entry.
        /// </summary>
        private void ComboBoxDisplaysSelectedIndexChanged(object sender, EventArgs e)
        {
            JVPlatformTemplate platform = GetSelectedPlatform();
            JVDisplayTemplate display = GetSelectedDisplay();
            if (platform != null && display != null)
            {
                _dictDisplaySelectionCache[platform.PlatformType] = display;
            }
        }

        /// <summary>
        /// Releases the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: btnAdd is the AcceptButton and btnClose, whose DialogResult is Cancel,
        /// is the CancelButton, so Cancel closes the dialog without any handler code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgAddISOProject));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.comboBoxDisplays = new System.Windows.Forms.ComboBox();
            this.textBoxLocation = new System.Windows.Forms.TextBox();
            this.textBoxProjectName = new System.Windows.Forms.TextBox();
            this.textBoxWorkspaceName = new System.Windows.Forms.TextBox();
            this.btnAddExisting = new System.Windows.Forms.Button();
            this.panelControls = new System.Windows.Forms.Panel();
            this._checkBoxCreateWorkingSetAndActiveMask = new System.Windows.Forms.CheckBox();
            this.checkBoxCreateSolutionFolder = new System.Windows.Forms.CheckBox();
            this.labelSelectedPlatform = new System.Windows.Forms.Label();
            this.radioButtonCurrentWorkspace = new System.Windows.Forms.RadioButton();
            this.radioButtonNewWorkspace = new System.Windows.Forms.RadioButton();
            this.textBoxDisplayName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonBrowseLocation = new System.Windows.Forms.Button();
            this.labelDisplays = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panelButton = new System.Windows.Forms.Panel();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.listBoxPlatform = new System.Windows.Forms.ListBox();
            this.panelControls.SuspendLayout();
            this.panelButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxDisplays
            // 
            this.comboBoxDisplays.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDisplays.FormattingEnabled = true;
            this.comboBoxDisplays.Location = new System.Drawing.Point(100, 38);
            this.comboBoxDisplays.Name = "comboBoxDisplays";
            this.comboBoxDisplays.Size = new System.Drawing.Size(160, 21);
            this.comboBoxDisplays.TabIndex = 22;
            this.toolTip1.SetToolTip(this.comboBoxDisplays, "Please choose one of the available platforms for the selected display.");
            this.comboBoxDisplays.SelectedIndexChanged += new System.EventHandler(this.ComboBoxDisplaysSelectedIndexChanged);
            // 
            // textBoxLocation
            // 
            this.textBoxLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLocation.Location = new System.Drawing.Point(100, 91);
            this.textBoxLocation.Name = "textBoxLocation";
            this.textBoxLocation.Size = new System.Drawing.Size(373, 20);
            this.textBoxLocation.TabIndex = 19;
            this.toolTip1.SetToolTip(this.textBoxLocation, "Please choose a location for the project.");
            // 
            // textBoxProjectName
            // 
            this.textBoxProjectName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxProjectName.Location = new System.Drawing.Point(100, 65);
            this.textBoxProjectName.Name = "textBoxProjectName";
            this.textBoxProjectName.Size = new System.Drawing.Size(409, 20);
            this.textBoxProjectName.TabIndex = 17;
            this.toolTip1.SetToolTip(this.textBoxProjectName, "Please choose a name for the project.");
            // 
            // textBoxWorkspaceName
            // 
            this.textBoxWorkspaceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxWorkspaceName.Location = new System.Drawing.Point(348, 129);
            this.textBoxWorkspaceName.Name = "textBoxWorkspaceName";
            this.textBoxWorkspaceName.Size = new System.Drawing.Size(159, 20);
            this.textBoxWorkspaceName.TabIndex = 24;
            this.toolTip1.SetToolTip(this.textBoxWorkspaceName, "Workspace name");
            // 
            // btnAddExisting
            // 
            this.btnAddExisting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddExisting.BackColor = System.Drawing.SystemColors.Control;
            this.btnAddExisting.Location = new System.Drawing.Point(15, 7);
            this.btnAddExisting.Name = "btnAddExisting";
            this.btnAddExisting.Size = new System.Drawing.Size(90, 25);
            this.btnAddExisting.TabIndex = 17;
            this.btnAddExisting.Text = "Add E&xisting...";
            this.toolTip1.SetToolTip(this.btnAddExisting, "Add an existing project by selecting the project-file.");
            this.btnAddExisting.UseVisualStyleBackColor = true;
            this.btnAddExisting.Click += new System.EventHandler(this.BtnAddExistingClick);
            // 
            // panelControls
            // 
            this.panelControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(199)))), ((int)(((byte)(216)))));
            this.panelControls.Controls.Add(this._checkBoxCreateWorkingSetAndActiveMask);
            this.panelControls.Controls.Add(this.checkBoxCreateSolutionFolder);
            this.panelControls.Controls.Add(this.labelSelectedPlatform);
            this.panelControls.Controls.Add(this.radioButtonCurrentWorkspace);
            this.panelControls.Controls.Add(this.radioButtonNewWorkspace);
            this.panelControls.Controls.Add(this.textBoxWorkspaceName);
            this.panelControls.Controls.Add(this.textBoxDisplayName);
            this.panelControls.Controls.Add(this.label5);
            this.panelControls.Controls.Add(this.label3);
            this.panelControls.Controls.Add(this.comboBoxDisplays);
            this.panelControls.Controls.Add(this.buttonBrowseLocation);
            this.panelControls.Controls.Add(this.textBoxLocation);
            this.panelControls.Controls.Add(this.labelDisplays);
            this.panelControls.Controls.Add(this.label2);
            this.panelControls.Controls.Add(this.textBoxProjectName);
            this.panelControls.Controls.Add(this.label1);
            this.panelControls.Location = new System.Drawing.Point(0, 160);
            this.panelControls.Name = "panelControls";
            this.panelControls.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.panelControls.Size = new System.Drawing.Size(522, 199);
            this.panelControls.TabIndex = 17;
            // 
            // _checkBoxCreateWorkingSetAndActiveMask
            // 
            this._checkBoxCreateWorkingSetAndActiveMask.AutoSize = true;
            this._checkBoxCreateWorkingSetAndActiveMask.Location = new System.Drawing.Point(13, 174);
            this._checkBoxCreateWorkingSetAndActiveMask.Name = "_checkBoxCreateWorkingSetAndActiveMask";
            this._checkBoxCreateWorkingSetAndActiveMask.Size = new System.Drawing.Size(201, 17);
            this._checkBoxCreateWorkingSetAndActiveMask.TabIndex = 29;
            this._checkBoxCreateWorkingSetAndActiveMask.Text = "&Create Working Set and active Mask";
            this._checkBoxCreateWorkingSetAndActiveMask.UseVisualStyleBackColor = true;
            // 
            // checkBoxCreateSolutionFolder
            // 
            this.checkBoxCreateSolutionFolder.AutoSize = true;
            this.checkBoxCreateSolutionFolder.Checked = true;
            this.checkBoxCreateSolutionFolder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCreateSolutionFolder.Location = new System.Drawing.Point(205, 153);
            this.checkBoxCreateSolutionFolder.Name = "checkBoxCreateSolutionFolder";
            this.checkBoxCreateSolutionFolder.Size = new System.Drawing.Size(159, 17);
            this.checkBoxCreateSolutionFolder.TabIndex = 28;
            this.checkBoxCreateSolutionFolder.Text = "Create &folder for Workspace";
            this.checkBoxCreateSolutionFolder.UseVisualStyleBackColor = true;
            // 
            // labelSelectedPlatform
            // 
            this.labelSelectedPlatform.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSelectedPlatform.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelSelectedPlatform.Location = new System.Drawing.Point(100, 12);
            this.labelSelectedPlatform.Name = "labelSelectedPlatform";
            this.labelSelectedPlatform.Size = new System.Drawing.Size(409, 20);
            this.labelSelectedPlatform.TabIndex = 27;
            this.labelSelectedPlatform.Text = "<none selected>";
            this.labelSelectedPlatform.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radioButtonCurrentWorkspace
            // 
            this.radioButtonCurrentWorkspace.AutoSize = true;
            this.radioButtonCurrentWorkspace.Checked = true;
            this.radioButtonCurrentWorkspace.Location = new System.Drawing.Point(13, 130);
            this.radioButtonCurrentWorkspace.Name = "radioButtonCurrentWorkspace";
            this.radioButtonCurrentWorkspace.Size = new System.Drawing.Size(150, 17);
            this.radioButtonCurrentWorkspace.TabIndex = 26;
            this.radioButtonCurrentWorkspace.TabStop = true;
            this.radioButtonCurrentWorkspace.Text = "&Add to current Workspace";
            this.radioButtonCurrentWorkspace.UseVisualStyleBackColor = true;
            // 
            // radioButtonNewWorkspace
            // 
            this.radioButtonNewWorkspace.AutoSize = true;
            this.radioButtonNewWorkspace.Location = new System.Drawing.Point(205, 130);
            this.radioButtonNewWorkspace.Name = "radioButtonNewWorkspace";
            this.radioButtonNewWorkspace.Size = new System.Drawing.Size(137, 17);
            this.radioButtonNewWorkspace.TabIndex = 25;
            this.radioButtonNewWorkspace.Text = "Create &new Workspace";
            this.radioButtonNewWorkspace.UseVisualStyleBackColor = true;
            // 
            // textBoxDisplayName
            // 
            this.textBoxDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDisplayName.Location = new System.Drawing.Point(348, 38);
            this.textBoxDisplayName.Name = "textBoxDisplayName";
            this.textBoxDisplayName.Size = new System.Drawing.Size(161, 20);
            this.textBoxDisplayName.TabIndex = 15;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(90, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Selected Platform";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(266, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(75, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Di&splay Name:";
            // 
            // buttonBrowseLocation
            // 
            this.buttonBrowseLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseLocation.BackColor = System.Drawing.SystemColors.Control;
            this.buttonBrowseLocation.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBrowseLocation.Location = new System.Drawing.Point(480, 90);
            this.buttonBrowseLocation.Name = "buttonBrowseLocation";
            this.buttonBrowseLocation.Size = new System.Drawing.Size(31, 22);
            this.buttonBrowseLocation.TabIndex = 20;
            this.buttonBrowseLocation.Text = "...";
            this.buttonBrowseLocation.UseVisualStyleBackColor = true;
            this.buttonBrowseLocation.Click += new System.EventHandler(this.ButtonBrowseLocationClick);
            // 
            // labelDisplays
            // 
            this.labelDisplays.AutoSize = true;
            this.labelDisplays.Location = new System.Drawing.Point(10, 42);
            this.labelDisplays.Name = "labelDisplays";
            this.labelDisplays.Size = new System.Drawing.Size(44, 13);
            this.labelDisplays.TabIndex = 21;
            this.labelDisplays.Text = "&Display:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 94);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 18;
            this.label2.Text = "&Location:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "&Project Name:";
            // 
            // panelButton
            // 
            this.panelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(88)))), ((int)(((byte)(124)))));
            this.panelButton.Controls.Add(this.btnAdd);
            this.panelButton.Controls.Add(this.btnAddExisting);
            this.panelButton.Controls.Add(this.btnClose);
            this.panelButton.Location = new System.Drawing.Point(-1, 358);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(522, 40);
            this.panelButton.TabIndex = 18;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.BackColor = System.Drawing.SystemColors.Control;
            this.btnAdd.Location = new System.Drawing.Point(324, 7);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(91, 25);
            this.btnAdd.TabIndex = 19;
            this.btnAdd.Text = "OK";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.BtnAddClick);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackColor = System.Drawing.SystemColors.Control;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(421, 7);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(91, 25);
            this.btnClose.TabIndex = 18;
            this.btnClose.Text = "Cancel";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(7, 0);
            this.label4.Margin = new System.Windows.Forms.Padding(0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(500, 20);
            this.label4.TabIndex = 1;
            this.label4.Text = "Please &choose a Platform:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // listBoxPlatform
            // 
            this.listBoxPlatform.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxPlatform.FormattingEnabled = true;
            this.listBoxPlatform.Location = new System.Drawing.Point(10, 23);
            this.listBoxPlatform.Name = "listBoxPlatform";
            this.listBoxPlatform.Size = new System.Drawing.Size(501, 121);
            this.listBoxPlatform.TabIndex = 19;
            this.listBoxPlatform.SelectedIndexChanged += new System.EventHandler(this.ListBoxPlatformSelectedIndexChanged);
            // 
            // DlgAddISOProject
            // 
            this.AcceptButton = this.btnAdd;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(521, 399);
            this.Controls.Add(this.listBoxPlatform);
            this.Controls.Add(this.panelButton);
            this.Controls.Add(this.panelControls);
            this.Controls.Add(this.label4);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 375);
            this.Name = "DlgAddISOProject";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Project";
            this.Load += new System.EventHandler(this.DlgAddProject_Load);
            this.panelControls.ResumeLayout(false);
            this.panelControls.PerformLayout();
            this.panelButton.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
