using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
using Solnolia.JVWorkspaceView.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Solnolia.JVWorkspaceView.HardwareView
{
  partial class JVHardwareView
  {
    private void InitializeComponent()
    {
      components = new Container();

      // All avaliable context menus (Replaces MainMenu)
      contextMSControllerItem = new ContextMenuStrip(components);
      deleteToolStripMenuItem = new ToolStripMenuItem();
      showReferencesToolStripMenuItem = new ToolStripMenuItem();
      toolStripSeparator1 = new ToolStripSeparator();
      toolStripMenuItem2 = new ToolStripMenuItem();
      toolStripMenuItem3 = new ToolStripMenuItem();

      // Controller List
      contextMSControllerList = new ContextMenuStrip(components);
      addControllerToolStripMenuItem = new ToolStripMenuItem();
      toolStripSeparator2 = new ToolStripSeparator();
      toolStripMenuItem4 = new ToolStripMenuItem();
      toolStripMenuItem5 = new ToolStripMenuItem();

      // Project Context
      contextMSProject = new ContextMenuStrip(components);
      contextProjectSetActiveProject = new ToolStripMenuItem();
      contextProjectDeleteProject = new ToolStripMenuItem();
      contextProjectSaveProject = new ToolStripMenuItem();
      contextProjectOpenFolder = new ToolStripMenuItem();
      toolStripSeparator3 = new ToolStripSeparator();
      toolStripMenuItem1 = new ToolStripMenuItem();
      addDisplayToolStripMenuItem1 = new ToolStripMenuItem();
      toolStripMenuItem36 = new ToolStripMenuItem();
      toolStripSeparator6 = new ToolStripSeparator();
      contextProjectBuild = new ToolStripMenuItem();
      contextProjectCleanOutput = new ToolStripMenuItem();
      toolStripSeparator5 = new ToolStripSeparator();
      contextProjectDeploy = new ToolStripMenuItem();
      toolStripSeparator7 = new ToolStripSeparator();
      contextProjectProperties = new ToolStripMenuItem();
      toolStripSeparator4 = new ToolStripSeparator();
      contextProjectCollapseAll = new ToolStripMenuItem();
      contextProjectCollapseAllButThis = new ToolStripMenuItem();

      // Display List
      contextMSDisplayList = new ContextMenuStrip(components);
      addDisplayToolStripMenuItem = new ToolStripMenuItem();
      toolStripSeparator8 = new ToolStripSeparator();
      toolStripMenuItem6 = new ToolStripMenuItem();
      toolStripMenuItem7 = new ToolStripMenuItem();

      // Display Item
      contextMSDisplayItem = new ContextMenuStrip(components);
      setAsActiveDisplayToolStripMenuItem = new ToolStripMenuItem();
      toolStripSeparator9 = new ToolStripSeparator();
      deleteDisplayToolStripMenuItem = new ToolStripMenuItem();
      toolStripSeparator13 = new ToolStripSeparator();
      toolStripMenuItem8 = new ToolStripMenuItem();
      toolStripMenuItem9 = new ToolStripMenuItem();

      // Hardware Tree Item
      contextMSHardware = new ContextMenuStrip(components);
      toolStripMenuItem15 = new ToolStripMenuItem();
      toolStripMenuItem12 = new ToolStripMenuItem();
      addDisplayToolStripMenuItem2 = new ToolStripMenuItem();
      addResourceToolStripMenuItem = new ToolStripMenuItem();
      toolStripSeparator10 = new ToolStripSeparator();
      toolStripMenuItem16 = new ToolStripMenuItem();
      toolStripMenuItem29 = new ToolStripMenuItem();
      toolStripSeparator12 = new ToolStripSeparator();
      toolStripMenuItem17 = new ToolStripMenuItem();
      toolStripSeparator11 = new ToolStripSeparator();
      toolStripMenuItem14 = new ToolStripMenuItem();
      toolStripMenuItem13 = new ToolStripMenuItem();

      // Hardware Resource
      contextMSHardwareResource = new ContextMenuStrip(components);
      openToolStripMenuItem = new ToolStripMenuItem();
      toolStripMenuItem26 = new ToolStripMenuItem();
      toolStripMenuItem27 = new ToolStripMenuItem();
      toolStripSeparator19 = new ToolStripSeparator();
      toolStripMenuItem24 = new ToolStripMenuItem();
      toolStripMenuItem25 = new ToolStripMenuItem();

      // Workspace
      contextMSWorkspace = new ContextMenuStrip(components);
      contextWorkspaceAddProject = new ToolStripMenuItem();
      contextWorkspaceImportISOFile = new ToolStripMenuItem();
      contextWorkspaceOpenFolder = new ToolStripMenuItem();
      toolStripSeparator14 = new ToolStripSeparator();
      contextWorkspaceBuildAll = new ToolStripMenuItem();
      toolStripSeparator20 = new ToolStripSeparator();
      contextWorkspaceProperties = new ToolStripMenuItem();
      toolStripSeparator33 = new ToolStripSeparator();
      contextWorkspaceCollapseAll = new ToolStripMenuItem();
      contextWorkspaceCollapseAllButThis = new ToolStripMenuItem();

      // Tree
      m_TreeView = new TreeViewAdv();
      treeColumnHardware = new TreeColumn();
      _NodeIcon = new NodeIcon();
      _NodeName = new NodeTextBox();

      // Display Item (multi display platforms)
      contextMSDisplayItemMulti = new ContextMenuStrip(components);
      toolStripMenuItem10 = new ToolStripMenuItem();
      setAsExtendedDisplayToolStripMenuItem = new ToolStripMenuItem();
      toolStripSeparator15 = new ToolStripSeparator();
      toolStripMenuItem11 = new ToolStripMenuItem();
      toolStripSeparator16 = new ToolStripSeparator();
      toolStripMenuItem18 = new ToolStripMenuItem();
      toolStripMenuItem19 = new ToolStripMenuItem();

      // Data Source List
      contextMSDataSources = new ContextMenuStrip(components);
      toolStripMenuItem20 = new ToolStripMenuItem();

      // OpcUa Connection
      contextMSOpcUaConnection = new ContextMenuStrip(components);
      toolMSDeleteOpcUaServer = new ToolStripMenuItem();
      toolStripSeparator17 = new ToolStripSeparator();
      toolStripMenuItem21 = new ToolStripMenuItem();
      toolStripMenuItem22 = new ToolStripMenuItem();

      // OpcUa Connection List
      contextMSOpcUaConnectionList = new ContextMenuStrip(components);
      toolStripMenuItemAddOpcUaServer = new ToolStripMenuItem();
      toolStripSeparator18 = new ToolStripSeparator();
      toolStripMenuItem23 = new ToolStripMenuItem();
      toolStripMenuItem28 = new ToolStripMenuItem();

      // Camera List
      contextMSCameraList = new ContextMenuStrip(components);
      addCameraToolStripMenuItem = new ToolStripMenuItem();
      toolStripMenuItem30 = new ToolStripSeparator();
      toolStripMenuItem31 = new ToolStripMenuItem();
      toolStripMenuItem32 = new ToolStripMenuItem();

      contextMSCameraItem = new ContextMenuStrip(components);

      deleteCameraToolStripMenuItem = new ToolStripMenuItem();
      toolStripMenuItem33 = new ToolStripSeparator();
      toolStripMenuItem34 = new ToolStripMenuItem();
      toolStripMenuItem35 = new ToolStripMenuItem();

      contextMSControllerItem.SuspendLayout();
      contextMSControllerList.SuspendLayout();
      contextMSProject.SuspendLayout();
      contextMSDisplayList.SuspendLayout();
      contextMSDisplayItem.SuspendLayout();
      contextMSHardware.SuspendLayout();
      contextMSHardwareResource.SuspendLayout();
      contextMSWorkspace.SuspendLayout();
      contextMSDisplayItemMulti.SuspendLayout();
      contextMSDataSources.SuspendLayout();
      contextMSOpcUaConnection.SuspendLayout();
      contextMSOpcUaConnectionList.SuspendLayout();
      contextMSCameraList.SuspendLayout();
      contextMSCameraItem.SuspendLayout();
      SuspendLayout();


      //
      // contextMSController
      // 
      contextMSControllerItem.Items.AddRange(new ToolStripItem[] { deleteToolStripMenuItem, showReferencesToolStripMenuItem,
        toolStripSeparator1, toolStripMenuItem2, toolStripMenuItem3 });
      contextMSControllerItem.Name = "contextMSController";
      contextMSControllerItem.Size = new Size(328, 154);
      contextMSControllerItem.Opening += OnContextMenuOpening;
      // 
      // deleteToolStripMenuItem
      // 
      deleteToolStripMenuItem.Image = Resources.DeleteController;
      deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
      deleteToolStripMenuItem.Size = new Size(327, 36);
      deleteToolStripMenuItem.Tag = "DeleteController";
      deleteToolStripMenuItem.Text = "Delete Controller";
      deleteToolStripMenuItem.Click += OnContextMenu_Click;
      // 
      // showReferencesToolStripMenuItem
      // 
      showReferencesToolStripMenuItem.Name = "showReferencesToolStripMenuItem";
      showReferencesToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.R)));
      showReferencesToolStripMenuItem.Size = new Size(327, 36);
      showReferencesToolStripMenuItem.Tag = "ShowReferences";
      showReferencesToolStripMenuItem.Text = "Show References";
      showReferencesToolStripMenuItem.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator1
      // 
      toolStripSeparator1.Name = "toolStripSeparator1";
      toolStripSeparator1.Size = new Size(324, 6);
      // 
      // toolStripMenuItem2
      // 
      toolStripMenuItem2.Name = "toolStripMenuItem2";
      toolStripMenuItem2.Size = new Size(327, 36);
      toolStripMenuItem2.Tag = "CollapseAll";
      toolStripMenuItem2.Text = "Collapse All";
      toolStripMenuItem2.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem3
      // 
      toolStripMenuItem3.Name = "toolStripMenuItem3";
      toolStripMenuItem3.Size = new Size(327, 36);
      toolStripMenuItem3.Tag = "CollapseAllButThis";
      toolStripMenuItem3.Text = "Collapse All But This";
      toolStripMenuItem3.Click += OnContextMenu_Click;
      // 
      // contextMSControllerList
      // 
      contextMSControllerList.Items.AddRange(new ToolStripItem[] { addControllerToolStripMenuItem,
        toolStripSeparator2, toolStripMenuItem4, toolStripMenuItem5 });
      contextMSControllerList.Name = "contextMSControllers";
      contextMSControllerList.Size = new Size(287, 118);
      contextMSControllerList.Opening += OnContextMenuOpening;
      // 
      // addControllerToolStripMenuItem
      // 
      addControllerToolStripMenuItem.Image = Resources.AddNewController;
      addControllerToolStripMenuItem.Name = "addControllerToolStripMenuItem";
      addControllerToolStripMenuItem.Size = new Size(286, 36);
      addControllerToolStripMenuItem.Tag = "AddController";
      addControllerToolStripMenuItem.Text = "Add Controller...";
      addControllerToolStripMenuItem.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator2
      // 
      toolStripSeparator2.Name = "toolStripSeparator2";
      toolStripSeparator2.Size = new Size(283, 6);
      // 
      // toolStripMenuItem4
      // 
      toolStripMenuItem4.Name = "toolStripMenuItem4";
      toolStripMenuItem4.Size = new Size(286, 36);
      toolStripMenuItem4.Tag = "CollapseAll";
      toolStripMenuItem4.Text = "Collapse All";
      toolStripMenuItem4.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem5
      // 
      toolStripMenuItem5.Name = "toolStripMenuItem5";
      toolStripMenuItem5.Size = new Size(286, 36);
      toolStripMenuItem5.Tag = "CollapseAllButThis";
      toolStripMenuItem5.Text = "Collapse All But This";
      toolStripMenuItem5.Click += OnContextMenu_Click;
      // 
      // contextMSProject
      // 
      contextMSProject.Items.AddRange(new ToolStripItem[] { contextProjectSetActiveProject, contextProjectDeleteProject,contextProjectSaveProject,contextProjectOpenFolder, toolStripSeparator3,
        toolStripMenuItem1,addDisplayToolStripMenuItem1,toolStripMenuItem36,toolStripSeparator6,contextProjectBuild,contextProjectCleanOutput,toolStripSeparator5,contextProjectDeploy,toolStripSeparator7,contextProjectProperties,toolStripSeparator4,contextProjectCollapseAll,contextProjectCollapseAllButThis });
      contextMSProject.Name = "contextTreeMenuStrip";
      contextMSProject.Size = new Size(314, 502);
      contextMSProject.Opening += OnContextMenuOpening;
      // 
      // contextProjectSetActiveProject
      // 
      contextProjectSetActiveProject.Name = "contextProjectSetActiveProject";
      contextProjectSetActiveProject.Size = new Size(313, 36);
      contextProjectSetActiveProject.Tag = "SetActiveProject";
      contextProjectSetActiveProject.Text = "Set As Active Project";
      contextProjectSetActiveProject.Click += OnContextMenu_Click;
      // 
      // contextProjectDeleteProject
      // 
      contextProjectDeleteProject.Image = Resources.DeleteProject;
      contextProjectDeleteProject.ImageTransparentColor = Color.Silver;
      contextProjectDeleteProject.Name = "contextProjectDeleteProject";
      contextProjectDeleteProject.Size = new Size(313, 36);
      contextProjectDeleteProject.Tag = "Delete";
      contextProjectDeleteProject.Text = "Delete Project";
      contextProjectDeleteProject.Click += OnContextMenu_Click;
      // 
      // contextProjectSaveProject
      // 
      contextProjectSaveProject.Image = Resources.SaveProject;
      contextProjectSaveProject.Name = "contextProjectSaveProject";
      contextProjectSaveProject.Size = new Size(313, 36);
      contextProjectSaveProject.Tag = "Save";
      contextProjectSaveProject.Text = "Save Project";
      contextProjectSaveProject.Click += OnContextMenu_Click;
      // 
      // contextProjectOpenFolder
      // 
      contextProjectOpenFolder.Name = "contextProjectOpenFolder";
      contextProjectOpenFolder.Size = new Size(313, 36);
      contextProjectOpenFolder.Tag = "OpenFolder";
      contextProjectOpenFolder.Text = "Open Project Folder";
      contextProjectOpenFolder.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator3
      // 
      toolStripSeparator3.Name = "toolStripSeparator3";
      toolStripSeparator3.Size = new Size(310, 6);
      // 
      // toolStripMenuItem1
      // 
      toolStripMenuItem1.Image = Resources.AddNewController;
      toolStripMenuItem1.Name = "toolStripMenuItem1";
      toolStripMenuItem1.Size = new Size(313, 36);
      toolStripMenuItem1.Tag = "AddController";
      toolStripMenuItem1.Text = "Add Controller";
      toolStripMenuItem1.Click += OnContextMenu_Click;
      // 
      // addDisplayToolStripMenuItem1
      // 
      addDisplayToolStripMenuItem1.Image = Resources.AddNewDisplay;
      addDisplayToolStripMenuItem1.Name = "addDisplayToolStripMenuItem1";
      addDisplayToolStripMenuItem1.Size = new Size(313, 36);
      addDisplayToolStripMenuItem1.Tag = "AddDisplay";
      addDisplayToolStripMenuItem1.Text = "Add Display";
      addDisplayToolStripMenuItem1.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem36
      // 
      toolStripMenuItem36.Image = Resources.AddCamera;
      toolStripMenuItem36.Name = "toolStripMenuItem36";
      toolStripMenuItem36.Size = new Size(313, 36);
      toolStripMenuItem36.Tag = "AddCamera";
      toolStripMenuItem36.Text = "Add Camera...";
      toolStripMenuItem36.Click += OnContextMenu_Click;
      //
      // toolStripSeparator6
      //
      toolStripSeparator6.Name = "toolStripSeparator6";
      toolStripSeparator6.Size = new Size(310, 6);
      //
      // contextProjectBuild
      //
      contextProjectBuild.Image = Resources.BuildProject;
      contextProjectBuild.Name = "contextProjectBuild";
      contextProjectBuild.ShortcutKeys = Keys.F7;
      contextProjectBuild.Size = new Size(313, 36);
      contextProjectBuild.Tag = "Build";
      contextProjectBuild.Text = "Build Project";
      contextProjectBuild.Click += OnContextMenu_Click;
      // 
      // contextProjectCleanOutput
      // 
      contextProjectCleanOutput.Image = Resources.Brush;
      contextProjectCleanOutput.ImageTransparentColor = Color.Silver;
      contextProjectCleanOutput.Name = "contextProjectCleanOutput";
      contextProjectCleanOutput.Size = new Size(313, 36);
      contextProjectCleanOutput.Tag = "CleanOutput";
      contextProjectCleanOutput.Text = "Clean Output";
      contextProjectCleanOutput.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator5
      // 
      toolStripSeparator5.Name = "toolStripSeparator5";
      toolStripSeparator5.Size = new Size(310, 6);
      // 
      // contextProjectDeploy
      // 
      contextProjectDeploy.Image = Resources.DeployProject;
      contextProjectDeploy.Name = "contextProjectDeploy";
      contextProjectDeploy.ShortcutKeys = ((Keys)((Keys.F5 | Keys.Control)));
      contextProjectDeploy.Size = new Size(313, 36);
      contextProjectDeploy.Tag = "Deploy";
      contextProjectDeploy.Text = "Deploy Project";
      contextProjectDeploy.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator7
      // 
      toolStripSeparator7.Name = "toolStripSeparator7";
      toolStripSeparator7.Size = new Size(310, 6);
      // 
      // contextProjectProperties
      // 
      contextProjectProperties.Image = Resources.ShowProperties;
      contextProjectProperties.Name = "contextProjectProperties";
      contextProjectProperties.Size = new Size(313, 36);
      contextProjectProperties.Tag = "Properties";
      contextProjectProperties.Text = "Properties";
      contextProjectProperties.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator4
      // 
      toolStripSeparator4.Name = "toolStripSeparator4";
      toolStripSeparator4.Size = new Size(310, 6);
      // 
      // contextProjectCollapseAll
      // 
      contextProjectCollapseAll.Name = "contextProjectCollapseAll";
      contextProjectCollapseAll.Size = new Size(313, 36);
      contextProjectCollapseAll.Tag = "CollapseAll";
      contextProjectCollapseAll.Text = "Collapse All";
      contextProjectCollapseAll.Click += OnContextMenu_Click;
      // 
      // contextProjectCollapseAllButThis
      // 
      contextProjectCollapseAllButThis.Name = "contextProjectCollapseAllButThis";
      contextProjectCollapseAllButThis.Size = new Size(313, 36);
      contextProjectCollapseAllButThis.Tag = "CollapseAllButThis";
      contextProjectCollapseAllButThis.Text = "Collapse All But This";
      contextProjectCollapseAllButThis.Click += OnContextMenu_Click;
      // 
      // contextMSDisplayList
      // 
      contextMSDisplayList.Items.AddRange(new ToolStripItem[] { addDisplayToolStripMenuItem, toolStripSeparator8, toolStripMenuItem6, toolStripMenuItem7 });
      contextMSDisplayList.Name = "contextMSDisplays";
      contextMSDisplayList.Size = new Size(287, 118);
      contextMSDisplayList.Opening += OnContextMenuOpening;
      // 
      // addDisplayToolStripMenuItem
      // 
      addDisplayToolStripMenuItem.Image = Resources.AddNewDisplay;
      addDisplayToolStripMenuItem.Name = "addDisplayToolStripMenuItem";
      addDisplayToolStripMenuItem.Size = new Size(286, 36);
      addDisplayToolStripMenuItem.Tag = "AddDisplay";
      addDisplayToolStripMenuItem.Text = "Add Display...";
      addDisplayToolStripMenuItem.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator8
      // 
      toolStripSeparator8.Name = "toolStripSeparator8";
      toolStripSeparator8.Size = new Size(283, 6);
      // 
      // toolStripMenuItem6
      // 
      toolStripMenuItem6.Name = "toolStripMenuItem6";
      toolStripMenuItem6.Size = new Size(286, 36);
      toolStripMenuItem6.Tag = "CollapseAll";
      toolStripMenuItem6.Text = "Collapse All";
      toolStripMenuItem6.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem7
      // 
      toolStripMenuItem7.Name = "toolStripMenuItem7";
      toolStripMenuItem7.Size = new Size(286, 36);
      toolStripMenuItem7.Tag = "CollapseAllButThis";
      toolStripMenuItem7.Text = "Collapse All But This";
      toolStripMenuItem7.Click += OnContextMenu_Click;
      // 
      // contextMSDisplay
      // 
      contextMSDisplayItem.Items.AddRange(new ToolStripItem[] {
        setAsActiveDisplayToolStripMenuItem, toolStripSeparator9,
        deleteDisplayToolStripMenuItem,toolStripSeparator13, toolStripMenuItem8, toolStripMenuItem9 });
      contextMSDisplayItem.Name = "contextMSDisplay";
      contextMSDisplayItem.Size = new Size(293, 160);
      contextMSDisplayItem.Opening += OnContextMenuOpening;
      // 
      // setAsActiveDisplayToolStripMenuItem
      // 
      setAsActiveDisplayToolStripMenuItem.Name = "setAsActiveDisplayToolStripMenuItem";
      setAsActiveDisplayToolStripMenuItem.Size = new Size(292, 36);
      setAsActiveDisplayToolStripMenuItem.Tag = "SetActiveDisplay";
      setAsActiveDisplayToolStripMenuItem.Text = "&Set As Active Display";
      setAsActiveDisplayToolStripMenuItem.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator9
      // 
      toolStripSeparator9.Name = "toolStripSeparator9";
      toolStripSeparator9.Size = new Size(289, 6);
      // 
      // deleteDisplayToolStripMenuItem
      // 
      deleteDisplayToolStripMenuItem.Image = Resources.DeleteDisplay;
      deleteDisplayToolStripMenuItem.Name = "deleteDisplayToolStripMenuItem";
      deleteDisplayToolStripMenuItem.Size = new Size(292, 36);
      deleteDisplayToolStripMenuItem.Tag = "DeleteDisplay";
      deleteDisplayToolStripMenuItem.Text = "&Delete Display";
      deleteDisplayToolStripMenuItem.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator13
      // 
      toolStripSeparator13.Name = "toolStripSeparator13";
      toolStripSeparator13.Size = new Size(289, 6);
      // 
      // toolStripMenuItem8
      // 
      toolStripMenuItem8.Name = "toolStripMenuItem8";
      toolStripMenuItem8.Size = new Size(292, 36);
      toolStripMenuItem8.Tag = "CollapseAll";
      toolStripMenuItem8.Text = "Collapse All";
      toolStripMenuItem8.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem9
      // 
      toolStripMenuItem9.Name = "toolStripMenuItem9";
      toolStripMenuItem9.Size = new Size(292, 36);
      toolStripMenuItem9.Tag = "CollapseAllButThis";
      toolStripMenuItem9.Text = "Collapse All But This";
      toolStripMenuItem9.Click += OnContextMenu_Click;
      // 
      // contextMSHardware
      // 
      contextMSHardware.Items.AddRange(new ToolStripItem[] {
        toolStripMenuItem15, toolStripMenuItem12, addDisplayToolStripMenuItem2, addResourceToolStripMenuItem,
        toolStripSeparator10, toolStripMenuItem16, toolStripMenuItem29, toolStripSeparator12, toolStripMenuItem17,
        toolStripSeparator11, toolStripMenuItem14, toolStripMenuItem13 });
      contextMSHardware.Name = "contextMSHardware";
      contextMSHardware.Size = new Size(314, 346);
      contextMSHardware.Opening += OnContextMenuOpening;
      // 
      // toolStripMenuItem15
      // 
      toolStripMenuItem15.Image = Resources.AddNewController;
      toolStripMenuItem15.Name = "toolStripMenuItem15";
      toolStripMenuItem15.Size = new Size(313, 36);
      toolStripMenuItem15.Tag = "AddController";
      toolStripMenuItem15.Text = "Add Controller...";
      toolStripMenuItem15.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem12
      // 
      // ReSharper disable once StringLiteralTypo
      toolStripMenuItem12.Image = Resources.AddNewDisplay;
      toolStripMenuItem12.Name = "toolStripMenuItem12";
      toolStripMenuItem12.Size = new Size(313, 36);
      toolStripMenuItem12.Tag = "AddDisplay";
      toolStripMenuItem12.Text = "Add Display...";
      toolStripMenuItem12.Click += OnContextMenu_Click;
      // 
      // addDisplayToolStripMenuItem2
      // 
      addDisplayToolStripMenuItem2.Image = Resources.AddCamera;
      addDisplayToolStripMenuItem2.Name = "addDisplayToolStripMenuItem2";
      addDisplayToolStripMenuItem2.Size = new Size(313, 36);
      addDisplayToolStripMenuItem2.Tag = "AddCamera";
      addDisplayToolStripMenuItem2.Text = "Add Camera...";
      addDisplayToolStripMenuItem2.Click += OnContextMenu_Click;
      // 
      // addResourceToolStripMenuItem
      // 
      addResourceToolStripMenuItem.Image = Resources.AddSystemResource;
      addResourceToolStripMenuItem.Name = "addResourceToolStripMenuItem";
      addResourceToolStripMenuItem.Size = new Size(313, 36);
      addResourceToolStripMenuItem.Tag = "AddResource";
      addResourceToolStripMenuItem.Text = "Add Resource...";
      addResourceToolStripMenuItem.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator10
      // 
      toolStripSeparator10.Name = "toolStripSeparator10";
      toolStripSeparator10.Size = new Size(310, 6);
      // 
      // toolStripMenuItem16
      // 
      toolStripMenuItem16.Image = Resources.BuildProject;
      toolStripMenuItem16.Name = "toolStripMenuItem16";
      toolStripMenuItem16.ShortcutKeys = Keys.F7;
      toolStripMenuItem16.Size = new Size(313, 36);
      toolStripMenuItem16.Tag = "Build";
      toolStripMenuItem16.Text = "Build Project";
      toolStripMenuItem16.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem29
      // 
      toolStripMenuItem29.Image = Resources.Brush;
      toolStripMenuItem29.ImageTransparentColor = Color.Silver;
      toolStripMenuItem29.Name = "toolStripMenuItem29";
      toolStripMenuItem29.Size = new Size(313, 36);
      toolStripMenuItem29.Tag = "CleanOutput";
      toolStripMenuItem29.Text = "Clean Output";
      toolStripMenuItem29.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator12
      // 
      toolStripSeparator12.Name = "toolStripSeparator12";
      toolStripSeparator12.Size = new Size(310, 6);
      // 
      // toolStripMenuItem17
      // 
      toolStripMenuItem17.Image = Resources.DeployProject;
      toolStripMenuItem17.Name = "toolStripMenuItem17";
      toolStripMenuItem17.ShortcutKeys = ((Keys)((Keys.F5 | Keys.Control)));
      toolStripMenuItem17.Size = new Size(313, 36);
      toolStripMenuItem17.Tag = "Deploy";
      toolStripMenuItem17.Text = "Deploy Project";
      toolStripMenuItem17.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator11
      // 
      toolStripSeparator11.Name = "toolStripSeparator11";
      toolStripSeparator11.Size = new Size(310, 6);
      // 
      // toolStripMenuItem14
      // 
      toolStripMenuItem14.Name = "toolStripMenuItem14";
      toolStripMenuItem14.Size = new Size(313, 36);
      toolStripMenuItem14.Tag = "CollapseAllButThis";
      toolStripMenuItem14.Text = "Collapse All But This";
      toolStripMenuItem14.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem13
      // 
      toolStripMenuItem13.Name = "toolStripMenuItem13";
      toolStripMenuItem13.Size = new Size(313, 36);
      toolStripMenuItem13.Tag = "CollapseAll";
      toolStripMenuItem13.Text = "Collapse All";
      toolStripMenuItem13.Click += OnContextMenu_Click;
      // 
      // contextMSHardwareResource
      // 
      contextMSHardwareResource.Items.AddRange(new ToolStripItem[] { openToolStripMenuItem,toolStripMenuItem26,toolStripMenuItem27, toolStripSeparator19, toolStripMenuItem24, toolStripMenuItem25 });
      contextMSHardwareResource.Name = "contextMSHardwareResource";
      contextMSHardwareResource.Size = new Size(347, 190);
      contextMSHardwareResource.Opening += OnContextMenuOpening;
      // 
      // openToolStripMenuItem
      // 
      openToolStripMenuItem.Image = Resources.OpenHardwareResource;
      openToolStripMenuItem.ImageTransparentColor = Color.White;
      openToolStripMenuItem.Name = "openToolStripMenuItem";
      openToolStripMenuItem.Size = new Size(346, 36);
      openToolStripMenuItem.Tag = "Open";
      openToolStripMenuItem.Text = "&Open";
      openToolStripMenuItem.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem26
      // 
      toolStripMenuItem26.Name = "toolStripMenuItem26";
      toolStripMenuItem26.Size = new Size(346, 36);
      toolStripMenuItem26.Tag = "ExportResourceToCSV";
      toolStripMenuItem26.Text = "&Export Resource To CSV";
      toolStripMenuItem26.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem27
      // 
      toolStripMenuItem27.Name = "toolStripMenuItem27";
      toolStripMenuItem27.Size = new Size(346, 36);
      toolStripMenuItem27.Tag = "ImportResourceFromCSV";
      toolStripMenuItem27.Text = "&Import Resource From CSV";
      toolStripMenuItem27.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator19
      // 
      toolStripSeparator19.Name = "toolStripSeparator19";
      toolStripSeparator19.Size = new Size(343, 6);
      // 
      // toolStripMenuItem24
      // 
      toolStripMenuItem24.Name = "toolStripMenuItem24";
      toolStripMenuItem24.Size = new Size(346, 36);
      toolStripMenuItem24.Tag = "CollapseAll";
      toolStripMenuItem24.Text = "Collapse All";
      toolStripMenuItem24.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem25
      // 
      toolStripMenuItem25.Name = "toolStripMenuItem25";
      toolStripMenuItem25.Size = new Size(346, 36);
      toolStripMenuItem25.Tag = "CollapseAllButThis";
      toolStripMenuItem25.Text = "Collapse All But This";
      toolStripMenuItem25.Click += OnContextMenu_Click;
      // 
      // contextMSWorkspace
      // 
      contextMSWorkspace.Items.AddRange(new ToolStripItem[] { contextWorkspaceAddProject, contextWorkspaceImportISOFile, contextWorkspaceOpenFolder, toolStripSeparator14, contextWorkspaceBuildAll, toolStripSeparator20, contextWorkspaceProperties, toolStripSeparator33, contextWorkspaceCollapseAll, contextWorkspaceCollapseAllButThis });
      contextMSWorkspace.Name = "contextTreeMenuStrip";
      contextMSWorkspace.Size = new Size(320, 274);
      // 
      // contextWorkspaceAddProject
      // 
      contextWorkspaceAddProject.Image = Resources.AddProject;
      contextWorkspaceAddProject.Name = "contextWorkspaceAddProject";
      contextWorkspaceAddProject.Size = new Size(319, 36);
      contextWorkspaceAddProject.Tag = "AddProject";
      contextWorkspaceAddProject.Text = "&Add Project...";
      contextWorkspaceAddProject.Click += OnContextMenu_Click;
      // 
      // contextWorkspaceImportISOFile
      // 
      contextWorkspaceImportISOFile.Name = "contextWorkspaceImportISOFile";
      contextWorkspaceImportISOFile.Size = new Size(319, 36);
      contextWorkspaceImportISOFile.Tag = "ImportISOFile";
      contextWorkspaceImportISOFile.Text = "&Import ISO File...";
      contextWorkspaceImportISOFile.Click += OnContextMenu_Click;
      // 
      // contextWorkspaceOpenFolder
      // 
      contextWorkspaceOpenFolder.Name = "contextWorkspaceOpenFolder";
      contextWorkspaceOpenFolder.Size = new Size(319, 36);
      contextWorkspaceOpenFolder.Tag = "OpenFolder";
      contextWorkspaceOpenFolder.Text = "&Open Workspace Folder";
      contextWorkspaceOpenFolder.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator14
      // 
      toolStripSeparator14.Name = "toolStripSeparator14";
      toolStripSeparator14.Size = new Size(316, 6);
      // 
      // contextWorkspaceBuildAll
      // 
      contextWorkspaceBuildAll.Image = Resources.BuildAll;
      contextWorkspaceBuildAll.Name = "contextWorkspaceBuildAll";
      contextWorkspaceBuildAll.Size = new Size(319, 36);
      contextWorkspaceBuildAll.Tag = "BuildAll";
      contextWorkspaceBuildAll.Text = "B&uild All";
      contextWorkspaceBuildAll.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator20
      // 
      toolStripSeparator20.Name = "toolStripSeparator20";
      toolStripSeparator20.Size = new Size(316, 6);
      // 
      // contextWorkspaceProperties
      // 
      contextWorkspaceProperties.Image = Resources.Properties;
      contextWorkspaceProperties.Name = "contextWorkspaceProperties";
      contextWorkspaceProperties.Size = new Size(319, 36);
      contextWorkspaceProperties.Tag = "Properties";
      contextWorkspaceProperties.Text = "&Properties";
      contextWorkspaceProperties.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator33
      // 
      toolStripSeparator33.Name = "toolStripSeparator33";
      toolStripSeparator33.Size = new Size(316, 6);
      // 
      // contextWorkspaceCollapseAll
      // 
      contextWorkspaceCollapseAll.Name = "contextWorkspaceCollapseAll";
      contextWorkspaceCollapseAll.Size = new Size(319, 36);
      contextWorkspaceCollapseAll.Tag = "CollapseAll";
      contextWorkspaceCollapseAll.Text = "&Collapse All";
      contextWorkspaceCollapseAll.Click += OnContextMenu_Click;
      // 
      // contextWorkspaceCollapseAllButThis
      // 
      contextWorkspaceCollapseAllButThis.Name = "contextWorkspaceCollapseAllButThis";
      contextWorkspaceCollapseAllButThis.Size = new Size(319, 36);
      contextWorkspaceCollapseAllButThis.Tag = "CollapseAllButThis";
      contextWorkspaceCollapseAllButThis.Text = "Collapse All But &This";
      contextWorkspaceCollapseAllButThis.Click += OnContextMenu_Click;
      // 
      // m_TreeView
      // 
      m_TreeView.BackColor = SystemColors.Window;
      m_TreeView.Columns.Add(treeColumnHardware);
      m_TreeView.DefaultToolTipProvider = null;
      m_TreeView.Dock = DockStyle.Fill;
      m_TreeView.DragDropMarkColor = Color.Black;
      m_TreeView.KeepNodesExpanded = true;
      m_TreeView.LineColor = SystemColors.ControlDark;
      m_TreeView.LoadOnDemand = true;
      m_TreeView.Location = new Point(0, 0);
      m_TreeView.Margin = new Padding(6);
      m_TreeView.Model = null;
      m_TreeView.Name = "m_TreeView";
      m_TreeView.NodeControls.Add(_NodeIcon);
      m_TreeView.NodeControls.Add(_NodeName);
      m_TreeView.ScrollPosition = new Point(0, 0);
      m_TreeView.SelectedNode = null;
      m_TreeView.Size = new Size(275, 277);
      m_TreeView.TabIndex = 0;

      // register events
      m_TreeView.NodeMouseClick += TreeViewNodeMouseClick;
      m_TreeView.NodeMouseDoubleClick += TreeViewNodeMouseDoubleClick;
      m_TreeView.SelectionChanged += OnSelectionChanged;
      // 
      // treeColumnHardware
      // 
      treeColumnHardware.Header = "Hardware";
      treeColumnHardware.SortOrder = SortOrder.None;
      treeColumnHardware.TooltipText = null;
      treeColumnHardware.Width = 300;
      // 
      // _NodeIcon
      // 
      _NodeIcon.DataPropertyName = "Icon";
      _NodeIcon.FixedSize = false;
      _NodeIcon.LeftMargin = 1;
      _NodeIcon.ParentColumn = treeColumnHardware;
      // 
      // _nodeName
      // 
      _NodeName.DataPropertyName = "Name";
      _NodeName.FixedSize = false;
      _NodeName.IncrementalSearchEnabled = true;
      _NodeName.LeftMargin = 3;
      _NodeName.ParentColumn = treeColumnHardware;

      // Display Item (multi display platforms)
      // 
      // contextMSDisplay
      // 
      contextMSDisplayItemMulti.Items.AddRange(new ToolStripItem[] {
        toolStripMenuItem10, setAsExtendedDisplayToolStripMenuItem, toolStripSeparator15,
        toolStripMenuItem11,toolStripSeparator16, toolStripMenuItem18, toolStripMenuItem19 });
      contextMSDisplayItemMulti.Name = "contextMSDisplay";
      contextMSDisplayItemMulti.Size = new Size(322, 196);
      contextMSDisplayItemMulti.Opening += OnContextMenuOpening;
      // 
      // toolStripMenuItem10
      // 
      toolStripMenuItem10.Name = "toolStripMenuItem10";
      toolStripMenuItem10.Size = new Size(321, 36);
      toolStripMenuItem10.Tag = "SetActiveDisplay";
      toolStripMenuItem10.Text = "Set As &Default Display";
      toolStripMenuItem10.Click += OnContextMenu_Click;
      // 
      // setAsExtendedDisplayToolStripMenuItem
      // 
      setAsExtendedDisplayToolStripMenuItem.Name = "setAsExtendedDisplayToolStripMenuItem";
      setAsExtendedDisplayToolStripMenuItem.Size = new Size(321, 36);
      setAsExtendedDisplayToolStripMenuItem.Tag = "SetExtendedDisplay";
      setAsExtendedDisplayToolStripMenuItem.Text = "Set As &Extended Display";
      setAsExtendedDisplayToolStripMenuItem.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator15
      // 
      toolStripSeparator15.Name = "toolStripSeparator15";
      toolStripSeparator15.Size = new Size(318, 6);
      // 
      // toolStripMenuItem11
      // 
      toolStripMenuItem11.Image = Resources.DeleteDisplay;
      toolStripMenuItem11.Name = "toolStripMenuItem11";
      toolStripMenuItem11.Size = new Size(321, 36);
      toolStripMenuItem11.Tag = "DeleteDisplay";
      toolStripMenuItem11.Text = "&Delete Display";
      toolStripMenuItem11.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator16
      // 
      toolStripSeparator16.Name = "toolStripSeparator16";
      toolStripSeparator16.Size = new Size(318, 6);
      // 
      // toolStripMenuItem18
      // 
      toolStripMenuItem18.Name = "toolStripMenuItem18";
      toolStripMenuItem18.Size = new Size(321, 36);
      toolStripMenuItem18.Tag = "CollapseAll";
      toolStripMenuItem18.Text = "Collapse All";
      toolStripMenuItem18.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem19
      // 
      toolStripMenuItem19.Name = "toolStripMenuItem19";
      toolStripMenuItem19.Size = new Size(321, 36);
      toolStripMenuItem19.Tag = "CollapseAllButThis";
      toolStripMenuItem19.Text = "Collapse All But This";
      toolStripMenuItem19.Click += OnContextMenu_Click;
      // 
      // contextMSDataSources
      // 
      contextMSDataSources.Items.AddRange(new ToolStripItem[] { toolStripMenuItem20 });
      contextMSDataSources.Name = "contextMSController";
      contextMSDataSources.Size = new Size(195, 40);
      contextMSDataSources.Tag = "DataSources";
      contextMSDataSources.Opening += OnContextMenuOpening;
      // 
      // toolStripMenuItem20
      // 
      toolStripMenuItem20.Name = "toolStripMenuItem20";
      toolStripMenuItem20.Size = new Size(194, 36);
      toolStripMenuItem20.Tag = "CollapseAllButThis";
      toolStripMenuItem20.Text = "Collapse All";
      toolStripMenuItem20.Click += OnContextMenu_Click;
      // 
      // contextMSOpcUaConnection
      // 
      contextMSOpcUaConnection.Items.AddRange(new ToolStripItem[] { toolMSDeleteOpcUaServer, toolStripSeparator17, toolStripMenuItem21, toolStripMenuItem22 });
      contextMSOpcUaConnection.Name = "contextMSController";
      contextMSOpcUaConnection.Size = new Size(353, 118);
      contextMSOpcUaConnection.Opening += OnContextMenuOpening;
      // 
      // toolMSDeleteOpcUaServer
      // 
      toolMSDeleteOpcUaServer.Image = Resources.DeleteOpcServer;
      toolMSDeleteOpcUaServer.Name = "toolMSDeleteOpcUaServer";
      toolMSDeleteOpcUaServer.Size = new Size(352, 36);
      toolMSDeleteOpcUaServer.Tag = "DeleteOpcUaConnection";
      toolMSDeleteOpcUaServer.Text = "Delete OPC-UA Connection";
      toolMSDeleteOpcUaServer.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator17
      // 
      toolStripSeparator17.Name = "toolStripSeparator17";
      toolStripSeparator17.Size = new Size(349, 6);
      // 
      // toolStripMenuItem21
      // 
      toolStripMenuItem21.Name = "toolStripMenuItem21";
      toolStripMenuItem21.Size = new Size(352, 36);
      toolStripMenuItem21.Tag = "CollapseAll";
      toolStripMenuItem21.Text = "Collapse All";
      toolStripMenuItem21.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem22
      // 
      toolStripMenuItem22.Name = "toolStripMenuItem22";
      toolStripMenuItem22.Size = new Size(352, 36);
      toolStripMenuItem22.Tag = "CollapseAllButThis";
      toolStripMenuItem22.Text = "Collapse All But This";
      toolStripMenuItem22.Click += OnContextMenu_Click;
      // 
      // contextMSOpcUaConnectionList
      // 
      contextMSOpcUaConnectionList.Items.AddRange(new ToolStripItem[] { toolStripMenuItemAddOpcUaServer, toolStripSeparator18, toolStripMenuItem23, toolStripMenuItem28 });
      contextMSOpcUaConnectionList.Name = "contextMSControllers";
      contextMSOpcUaConnectionList.Size = new Size(331, 118);
      contextMSOpcUaConnectionList.Opening += OnContextMenuOpening;
      // 
      // toolStripMenuItemAddOpcUaServer
      // 
      toolStripMenuItemAddOpcUaServer.Image = Resources.AddOpcServer;
      toolStripMenuItemAddOpcUaServer.Name = "toolStripMenuItemAddOpcUaServer";
      toolStripMenuItemAddOpcUaServer.Size = new Size(330, 36);
      toolStripMenuItemAddOpcUaServer.Tag = "AddOpcUaConnection";
      toolStripMenuItemAddOpcUaServer.Text = "Add OPC-UA Connection";
      toolStripMenuItemAddOpcUaServer.Click += OnContextMenu_Click;
      // 
      // toolStripSeparator18
      // 
      toolStripSeparator18.Name = "toolStripSeparator18";
      toolStripSeparator18.Size = new Size(327, 6);
      // 
      // toolStripMenuItem23
      // 
      toolStripMenuItem23.Name = "toolStripMenuItem23";
      toolStripMenuItem23.Size = new Size(330, 36);
      toolStripMenuItem23.Tag = "CollapseAll";
      toolStripMenuItem23.Text = "Collapse All";
      toolStripMenuItem23.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem28
      // 
      toolStripMenuItem28.Name = "toolStripMenuItem28";
      toolStripMenuItem28.Size = new Size(330, 36);
      toolStripMenuItem28.Tag = "CollapseAllButThis";
      toolStripMenuItem28.Text = "Collapse All But This";
      toolStripMenuItem28.Click += OnContextMenu_Click;
      //
      // Camera List
      //
      contextMSCameraList.Items.AddRange(new ToolStripItem[] {
        addCameraToolStripMenuItem, toolStripMenuItem30, toolStripMenuItem31, toolStripMenuItem32 });
      contextMSCameraList.Name = "contextMSCameraList";
      contextMSCameraList.Size = new Size(287, 118);
      contextMSCameraList.Opening += OnContextMenuOpening;
      //
      // addCameraToolStripMenuItem
      //
      addCameraToolStripMenuItem.Image = Resources.AddCamera;
      addCameraToolStripMenuItem.Name = "addCameraToolStripMenuItem";
      addCameraToolStripMenuItem.Size = new Size(286, 36);
      addCameraToolStripMenuItem.Tag = "AddCamera";
      addCameraToolStripMenuItem.Text = "Add Camera...";
      addCameraToolStripMenuItem.Click += OnContextMenu_Click;
      //
      // toolStripMenuItem30
      //
      toolStripMenuItem30.Name = "toolStripMenuItem30";
      toolStripMenuItem30.Size = new Size(283, 6);
      //
      // toolStripMenuItem31
      //
      toolStripMenuItem31.Name = "toolStripMenuItem31";
      toolStripMenuItem31.Size = new Size(286, 36);
      toolStripMenuItem31.Tag = "CollapseAllButThis";
      toolStripMenuItem31.Text = "Collapse All But This";
      toolStripMenuItem31.Click += OnContextMenu_Click;
      //
      // toolStripMenuItem32
      //
      toolStripMenuItem32.Name = "toolStripMenuItem32";
      toolStripMenuItem32.Size = new Size(286, 36);
      toolStripMenuItem32.Tag = "CollapseAll";
      toolStripMenuItem32.Text = "Collapse All";
      toolStripMenuItem32.Click += OnContextMenu_Click;

      // 
      // contextMSCameraItem
      //
      contextMSCameraItem.Items.AddRange(new ToolStripItem[] {
        deleteCameraToolStripMenuItem, toolStripMenuItem33, toolStripMenuItem34, toolStripMenuItem35 });
      contextMSCameraItem.Name = "contextMSCameraItem";
      contextMSCameraItem.Size = new Size(287, 118);
      contextMSCameraItem.Opening += OnContextMenuOpening;
      // 
      // deleteCameraToolStripMenuItem
      // 
      deleteCameraToolStripMenuItem.Image = Resources.DeleteCamera;
      deleteCameraToolStripMenuItem.Name = "deleteCameraToolStripMenuItem";
      deleteCameraToolStripMenuItem.Size = new Size(286, 36);
      deleteCameraToolStripMenuItem.Tag = "DeleteCamera";
      deleteCameraToolStripMenuItem.Text = "Delete Camera";
      deleteCameraToolStripMenuItem.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem33
      //
      toolStripMenuItem33.Name = "toolStripMenuItem33";
      toolStripMenuItem33.Size = new Size(283, 6);
      // 
      // toolStripMenuItem34
      // 
      toolStripMenuItem34.Name = "toolStripMenuItem34";
      toolStripMenuItem34.Size = new Size(286, 36);
      toolStripMenuItem34.Tag = "CollapseAllButThis";
      toolStripMenuItem34.Text = "Collapse All But This";
      toolStripMenuItem34.Click += OnContextMenu_Click;
      // 
      // toolStripMenuItem35
      // 
      toolStripMenuItem35.Name = "toolStripMenuItem35";
      toolStripMenuItem35.Size = new Size(286, 36);
      toolStripMenuItem35.Tag = "CollapseAll";
      toolStripMenuItem35.Text = "Collapse All";
      toolStripMenuItem35.Click += OnContextMenu_Click;
      // Main
      // 
      AutoScaleDimensions = new SizeF(11f, 24f);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(m_TreeView);
      Margin = new Padding(6);
      Name = "JVHardwareView";
      Size = new Size(275, 277);

      contextMSControllerItem.ResumeLayout(false);
      contextMSControllerList.ResumeLayout(false);
      contextMSProject.ResumeLayout(false);
      contextMSDisplayList.ResumeLayout(false);
      contextMSDisplayItem.ResumeLayout(false);
      contextMSHardware.ResumeLayout(false);
      contextMSHardwareResource.ResumeLayout(false);
      contextMSWorkspace.ResumeLayout(false);
      contextMSDisplayItemMulti.ResumeLayout(false);
      contextMSDataSources.ResumeLayout(false);
      contextMSOpcUaConnection.ResumeLayout(false);
      contextMSOpcUaConnectionList.ResumeLayout(false);
      contextMSCameraList.ResumeLayout(false);
      contextMSCameraItem.ResumeLayout(false);
      ResumeLayout(false);
    }

    private IContainer components;

    private TreeViewAdv m_TreeView;
    private TreeColumn treeColumnHardware;
    private NodeIcon _NodeIcon;
    private NodeTextBox _NodeName;

    private ContextMenuStrip contextMSControllerItem;
    private ToolStripMenuItem deleteToolStripMenuItem;

    private ContextMenuStrip contextMSControllerList;

    private ContextMenuStrip contextMSProject;
    private ToolStripMenuItem contextProjectSetActiveProject;
    private ToolStripMenuItem contextProjectDeleteProject;
    private ToolStripMenuItem contextProjectSaveProject;
    private ToolStripMenuItem contextProjectOpenFolder;
    private ToolStripSeparator toolStripSeparator3;

    private ToolStripMenuItem toolStripMenuItem1; // add controller
    private ToolStripSeparator toolStripSeparator6;

    private ToolStripMenuItem contextProjectBuild;
    private ToolStripMenuItem contextProjectCleanOutput;
    private ToolStripSeparator toolStripSeparator5;

    private ToolStripMenuItem contextProjectDeploy;

    private ToolStripSeparator toolStripSeparator7;

    private ToolStripMenuItem contextProjectProperties;
    private ToolStripSeparator toolStripSeparator4;

    private ToolStripMenuItem contextProjectCollapseAll;
    private ToolStripMenuItem contextProjectCollapseAllButThis;

    private ToolStripSeparator toolStripSeparator1;
    private ToolStripMenuItem toolStripMenuItem2;
    private ToolStripMenuItem toolStripMenuItem3;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripMenuItem toolStripMenuItem4;
    private ToolStripMenuItem toolStripMenuItem5;

    private ContextMenuStrip contextMSDisplayList;
    private ToolStripMenuItem addDisplayToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator8;
    private ToolStripMenuItem toolStripMenuItem6;
    private ToolStripMenuItem toolStripMenuItem7;

    private ContextMenuStrip contextMSDisplayItem;
    private ToolStripMenuItem deleteDisplayToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator9;
    private ToolStripMenuItem toolStripMenuItem8;
    private ToolStripMenuItem toolStripMenuItem9;
    private ToolStripMenuItem addDisplayToolStripMenuItem1;


    private ContextMenuStrip contextMSHardware;
    private ToolStripMenuItem toolStripMenuItem12;
    private ToolStripSeparator toolStripSeparator10;
    private ToolStripMenuItem toolStripMenuItem13;
    private ToolStripMenuItem toolStripMenuItem14;
    private ToolStripMenuItem toolStripMenuItem15;
    private ToolStripMenuItem toolStripMenuItem16;
    private ToolStripMenuItem toolStripMenuItem17;
    private ToolStripSeparator toolStripSeparator11;

    private ToolStripMenuItem setAsActiveDisplayToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator13;

    private ToolStripMenuItem addResourceToolStripMenuItem;

    private ContextMenuStrip contextMSHardwareResource;
    private ToolStripMenuItem openToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator19;
    private ToolStripMenuItem toolStripMenuItem24;
    private ToolStripMenuItem toolStripMenuItem25;
    private ToolStripMenuItem toolStripMenuItem26;
    private ToolStripMenuItem toolStripMenuItem27;
    private ToolStripMenuItem toolStripMenuItem29;

    private ContextMenuStrip contextMSWorkspace;
    private ToolStripMenuItem contextWorkspaceAddProject;
    private ToolStripMenuItem contextWorkspaceImportISOFile;
    private ToolStripMenuItem contextWorkspaceOpenFolder;
    private ToolStripSeparator toolStripSeparator20;
    private ToolStripMenuItem contextWorkspaceProperties;
    private ToolStripSeparator toolStripSeparator33;
    private ToolStripMenuItem contextWorkspaceCollapseAll;
    private ToolStripMenuItem contextWorkspaceCollapseAllButThis;
    private ToolStripMenuItem addControllerToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator12;
    private ToolStripSeparator toolStripSeparator14;
    private ToolStripMenuItem contextWorkspaceBuildAll;

    private ToolStripMenuItem showReferencesToolStripMenuItem;

    private ContextMenuStrip contextMSDisplayItemMulti;
    private ToolStripMenuItem toolStripMenuItem10;
    private ToolStripSeparator toolStripSeparator15;
    private ToolStripMenuItem toolStripMenuItem11;
    private ToolStripSeparator toolStripSeparator16;
    private ToolStripMenuItem toolStripMenuItem18;
    private ToolStripMenuItem toolStripMenuItem19;
    private ToolStripMenuItem setAsExtendedDisplayToolStripMenuItem;

    private ContextMenuStrip contextMSDataSources;
    private ToolStripMenuItem toolStripMenuItem20;

    private ContextMenuStrip contextMSOpcUaConnection; // OpcUa Connection
    private ToolStripSeparator toolStripSeparator17;
    private ToolStripMenuItem toolStripMenuItem21;
    private ToolStripMenuItem toolStripMenuItem22;
    private ToolStripMenuItem toolMSDeleteOpcUaServer;

    private ContextMenuStrip contextMSOpcUaConnectionList;
    private ToolStripMenuItem toolStripMenuItemAddOpcUaServer;
    private ToolStripSeparator toolStripSeparator18;
    private ToolStripMenuItem toolStripMenuItem23;
    private ToolStripMenuItem toolStripMenuItem28;

    private ToolStripMenuItem addDisplayToolStripMenuItem2;
    private ContextMenuStrip contextMSCameraList;
    private ToolStripMenuItem addCameraToolStripMenuItem;
    private ToolStripSeparator toolStripMenuItem30;
    private ToolStripMenuItem toolStripMenuItem31;
    private ToolStripMenuItem toolStripMenuItem32;

    private ContextMenuStrip contextMSCameraItem;
    private ToolStripMenuItem deleteCameraToolStripMenuItem;
    private ToolStripSeparator toolStripMenuItem33;
    private ToolStripMenuItem toolStripMenuItem34;
    private ToolStripMenuItem toolStripMenuItem35;
    private ToolStripMenuItem toolStripMenuItem36;

  }
}
