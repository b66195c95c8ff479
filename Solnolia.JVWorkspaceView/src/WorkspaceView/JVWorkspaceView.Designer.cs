using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using Solnolia.Controls;
using DesignerResource = Solnolia.JVWorkspaceView.Properties.Resources;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

namespace Solnolia.JVWorkspaceView.WorkspaceView
{
    public partial class JVWorkspaceView
    {        
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JVWorkspaceView));
            this.contextMSWorkspace = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextWorkspaceAddProject = new System.Windows.Forms.ToolStripMenuItem();
            this.contextWorkspaceImportISOFile = new System.Windows.Forms.ToolStripMenuItem();
            this.contextRenameWorkspace = new System.Windows.Forms.ToolStripMenuItem();
            this.contextWorkspaceOpenFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.contextWorkspaceBuildAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.contextWorkspaceProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator33 = new System.Windows.Forms.ToolStripSeparator();
            this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gotoObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem101 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSBookmark = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._toolStripMSResourceMenuItemBookmarkToggle = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMSResourceMenuItemBookmarkNext = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMSResourceMenuItemBookmarkPrevious = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMSResourceMenuItemBookmarkClear = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem109 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator52 = new System.Windows.Forms.ToolStripSeparator();
            this.showTooltipsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator67 = new System.Windows.Forms.ToolStripSeparator();
            this.contextWorkspaceCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.contextWorkspaceCollapseAllButThis = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem121 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem169 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem110 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem102 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem160 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem100 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem103 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem166 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem106 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem107 = new System.Windows.Forms.ToolStripMenuItem();
            this.bookmarksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMSResourceMenuItemBookMarks = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem148 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem108 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSProject = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextProjectSetActiveProject = new System.Windows.Forms.ToolStripMenuItem();
            this.contextProjectDeleteProject = new System.Windows.Forms.ToolStripMenuItem();
            this.contextProjectSaveProject = new System.Windows.Forms.ToolStripMenuItem();
            this.contextProjectRenameProject = new System.Windows.Forms.ToolStripMenuItem();
            this.contextProjectOpenFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.contextProjectAddMask = new System.Windows.Forms.ToolStripMenuItem();
            this.contextProjectAddCommService = new System.Windows.Forms.ToolStripMenuItem();
            this.contextProjectAddTagDB = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem112 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.contextProjectBuild = new System.Windows.Forms.ToolStripMenuItem();
            this.contextProjectCleanOutput = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.contextProjectDeploy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.contextProjectProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem75 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem48 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator35 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator68 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem125 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator53 = new System.Windows.Forms.ToolStripSeparator();
            this.contextProjectCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.contextProjectCollapseAllButThis = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSVisualization = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem111 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator39 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem81 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem78 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator69 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem126 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator54 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSMask = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem27 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem35 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem29 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem33 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem34 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem141 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator83 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem36 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem86 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem87 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator43 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator72 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem129 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator51 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem37 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem38 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSCommService = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem28 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem26 = new System.Windows.Forms.ToolStripMenuItem();
            this.setActiveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem40 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem41 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem42 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem43 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem88 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem89 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator57 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator73 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem130 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator44 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem30 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem31 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSTagDB = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem44 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator25 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem45 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem47 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator26 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem49 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem50 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator28 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem51 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem52 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator29 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem90 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem91 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator58 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator74 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem131 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator45 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem53 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem54 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSObject = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem32 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemEditObject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem46 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem57 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator30 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem55 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem56 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator32 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem137 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem92 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem93 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator46 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator75 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem132 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator50 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem59 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem60 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSEvent = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addMacroToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem61 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator31 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem62 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem63 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator36 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem138 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator80 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem94 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem95 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator59 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator76 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem133 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator47 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem66 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem65 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSMacro = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem64 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemEditMacro = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem71 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator34 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem69 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem70 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator37 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem139 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator81 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem96 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem97 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator60 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator77 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem134 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator48 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem73 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem72 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSAttributes = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem68 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemEditAttribute = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem58 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem74 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator38 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem76 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem77 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator40 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem140 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator82 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem98 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem99 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator61 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator78 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem135 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator49 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem80 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem79 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSFolder = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem113 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem114 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem116 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem117 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator66 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem124 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator62 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem118 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator63 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem119 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem120 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator64 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator79 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem136 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator65 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem122 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem123 = new System.Windows.Forms.ToolStripMenuItem();
            this._toolTipNativeObject = new System.Windows.Forms.ToolTip(this.components);
            this._treeView = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeViewAdv();
            this.treeColumnType = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnName = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnObjectID = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnSize = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnPosition = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this._nodeImage = new Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeStateIcon();
            this._nodeType = new Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this._nodeName = new Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this._nodeObjectID = new Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeIntegerTextBox();
            this._nodeSize = new Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this._nodePosition = new Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this.contextMSOtherFile = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem67 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem150 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem115 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator85 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem142 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem143 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator87 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem144 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator104 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem145 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator88 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem146 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem147 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator89 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator90 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem149 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator103 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem23 = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllButthisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSResourcesFolder = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem156 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator91 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem162 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator92 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem163 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator93 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem164 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem165 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator94 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator95 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem167 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem168 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSImageFile = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem152 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator27 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem153 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem154 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator84 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem155 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem157 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator86 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem158 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem159 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator96 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator97 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem161 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator42 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem22 = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllButThisToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMSResourceLanguage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._toolStripMenuItemSetAsActiveResourceLagnguage = new System.Windows.Forms.ToolStripMenuItem();
            this.__toolStripMenuItemDeleteResourceLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem20 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem21 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator102 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator98 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator99 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMSResourceLanguages = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._toolStripMenuItemAddProjectLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemDeleteProjectLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemSelectDeployLanguages = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator100 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem18 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem19 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator101 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator71 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator56 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemAddLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemDeleteLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMSResourceMenuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMSResourceMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMSResourceMenuItemExportResourceToCSV = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMSResourceMenuItemImportResourceFromCSV = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripMSResourceMenuItemProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripMSResourceMenuItemFind = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMSResourceMenuItemGotoObject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator41 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator70 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem127 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator55 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripMSResourceMenuItemCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSResource = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._toolStripMenuItemExchangeResourceNamespaces = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllButthisToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem17 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSMaskMultiDisplay = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem24 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem173 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem25 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem39 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator105 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem82 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem83 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator106 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem84 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem85 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator107 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem104 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator108 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem105 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator109 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem128 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem151 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator110 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator111 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem170 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator112 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem171 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem172 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMSWorkspace.SuspendLayout();
            this.contextMSBookmark.SuspendLayout();
            this.contextMSProject.SuspendLayout();
            this.contextMSVisualization.SuspendLayout();
            this.contextMSMask.SuspendLayout();
            this.contextMSCommService.SuspendLayout();
            this.contextMSTagDB.SuspendLayout();
            this.contextMSObject.SuspendLayout();
            this.contextMSEvent.SuspendLayout();
            this.contextMSMacro.SuspendLayout();
            this.contextMSAttributes.SuspendLayout();
            this.contextMSFolder.SuspendLayout();
            this.contextMSOtherFile.SuspendLayout();
            this.contextMSResourcesFolder.SuspendLayout();
            this.contextMSImageFile.SuspendLayout();
            this._contextMSResourceLanguage.SuspendLayout();
            this._contextMSResourceLanguages.SuspendLayout();
            this.contextMSResource.SuspendLayout();
            this.contextMSMaskMultiDisplay.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMSWorkspace
            // 
            this.contextMSWorkspace.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextWorkspaceAddProject,
            this.contextWorkspaceImportISOFile,
            this.contextRenameWorkspace,
            this.contextWorkspaceOpenFolder,
            this.toolStripSeparator11,
            this.contextWorkspaceBuildAll,
            this.toolStripSeparator1,
            this.contextWorkspaceProperties,
            this.toolStripSeparator33,
            this.findToolStripMenuItem,
            this.gotoObjectToolStripMenuItem,
            this.toolStripSeparator2,
            this.toolStripMenuItem101,
            this.toolStripSeparator52,
            this.showTooltipsToolStripMenuItem,
            this.toolStripSeparator67,
            this.contextWorkspaceCollapseAll,
            this.contextWorkspaceCollapseAllButThis});
            this.contextMSWorkspace.Name = "contextTreeMenuStrip";
            this.contextMSWorkspace.Size = new System.Drawing.Size(320, 472);
            this.contextMSWorkspace.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // contextWorkspaceAddProject
            // 
            this.contextWorkspaceAddProject.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddProject;
            this.contextWorkspaceAddProject.Name = "contextWorkspaceAddProject";
            this.contextWorkspaceAddProject.Size = new System.Drawing.Size(319, 36);
            this.contextWorkspaceAddProject.Tag = "AddProject";
            this.contextWorkspaceAddProject.Text = "&Add Project...";
            this.contextWorkspaceAddProject.Click += new System.EventHandler(this.OnContextMenu_Click);
            //
            // contextWorkspaceImportISOFile
            //
            this.contextWorkspaceImportISOFile.Name = "contextWorkspaceImportISOFile";
            this.contextWorkspaceImportISOFile.Size = new System.Drawing.Size(319, 36);
            this.contextWorkspaceImportISOFile.Tag = "ImportISOFile";
            this.contextWorkspaceImportISOFile.Text = "&Import ISO File...";
            this.contextWorkspaceImportISOFile.Click += new System.EventHandler(this.OnContextMenu_Click);
            //
            // contextRenameWorkspace
            //
            this.contextRenameWorkspace.Name = "contextRenameWorkspace";
            this.contextRenameWorkspace.Size = new System.Drawing.Size(319, 36);
            this.contextRenameWorkspace.Tag = "RenameWorkspace";
            this.contextRenameWorkspace.Text = "&Rename Workspace...";
            this.contextRenameWorkspace.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextWorkspaceOpenFolder
            // 
            this.contextWorkspaceOpenFolder.Name = "contextWorkspaceOpenFolder";
            this.contextWorkspaceOpenFolder.Size = new System.Drawing.Size(319, 36);
            this.contextWorkspaceOpenFolder.Tag = "OpenFolder";
            this.contextWorkspaceOpenFolder.Text = "&Open Workspace Folder";
            this.contextWorkspaceOpenFolder.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(316, 6);
            // 
            // contextWorkspaceBuildAll
            // 
            this.contextWorkspaceBuildAll.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildAll;
            this.contextWorkspaceBuildAll.Name = "contextWorkspaceBuildAll";
            this.contextWorkspaceBuildAll.Size = new System.Drawing.Size(319, 36);
            this.contextWorkspaceBuildAll.Tag = "BuildAll";
            this.contextWorkspaceBuildAll.Text = "B&uild All";
            this.contextWorkspaceBuildAll.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(316, 6);
            // 
            // contextWorkspaceProperties
            // 
            this.contextWorkspaceProperties.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.contextWorkspaceProperties.Name = "contextWorkspaceProperties";
            this.contextWorkspaceProperties.Size = new System.Drawing.Size(319, 36);
            this.contextWorkspaceProperties.Tag = "Properties";
            this.contextWorkspaceProperties.Text = "&Properties";
            this.contextWorkspaceProperties.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator33
            // 
            this.toolStripSeparator33.Name = "toolStripSeparator33";
            this.toolStripSeparator33.Size = new System.Drawing.Size(316, 6);
            // 
            // findToolStripMenuItem
            // 
            this.findToolStripMenuItem.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.findToolStripMenuItem.Name = "findToolStripMenuItem";
            this.findToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.findToolStripMenuItem.Size = new System.Drawing.Size(319, 36);
            this.findToolStripMenuItem.Tag = "Find";
            this.findToolStripMenuItem.Text = "&Find";
            this.findToolStripMenuItem.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // gotoObjectToolStripMenuItem
            // 
            this.gotoObjectToolStripMenuItem.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.gotoObjectToolStripMenuItem.Name = "gotoObjectToolStripMenuItem";
            this.gotoObjectToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.gotoObjectToolStripMenuItem.Size = new System.Drawing.Size(319, 36);
            this.gotoObjectToolStripMenuItem.Tag = "GotoObject";
            this.gotoObjectToolStripMenuItem.Text = "&Goto Object";
            this.gotoObjectToolStripMenuItem.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(316, 6);
            // 
            // toolStripMenuItem101
            // 
            this.toolStripMenuItem101.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem101.Name = "toolStripMenuItem101";
            this.toolStripMenuItem101.Size = new System.Drawing.Size(319, 36);
            this.toolStripMenuItem101.Text = "&Bookmarks...";
            // 
            // contextMSBookmark
            // 
            this.contextMSBookmark.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripMSResourceMenuItemBookmarkToggle,
            this._toolStripMSResourceMenuItemBookmarkNext,
            this._toolStripMSResourceMenuItemBookmarkPrevious,
            this._toolStripMSResourceMenuItemBookmarkClear});
            this.contextMSBookmark.Name = "contextMSBookmark";
            this.contextMSBookmark.OwnerItem = this.toolStripMenuItem108;
            this.contextMSBookmark.Size = new System.Drawing.Size(389, 148);
            // 
            // _toolStripMSResourceMenuItemBookmarkToggle
            // 
            this._toolStripMSResourceMenuItemBookmarkToggle.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BookmarkToggle;
            this._toolStripMSResourceMenuItemBookmarkToggle.ImageTransparentColor = System.Drawing.Color.Silver;
            this._toolStripMSResourceMenuItemBookmarkToggle.Name = "_toolStripMSResourceMenuItemBookmarkToggle";
            this._toolStripMSResourceMenuItemBookmarkToggle.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F2)));
            this._toolStripMSResourceMenuItemBookmarkToggle.Size = new System.Drawing.Size(388, 36);
            this._toolStripMSResourceMenuItemBookmarkToggle.Tag = "BookmarkToggle";
            this._toolStripMSResourceMenuItemBookmarkToggle.Text = "&Toggle Bookmark";
            this._toolStripMSResourceMenuItemBookmarkToggle.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMSResourceMenuItemBookmarkNext
            // 
            this._toolStripMSResourceMenuItemBookmarkNext.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BookmarkNext;
            this._toolStripMSResourceMenuItemBookmarkNext.ImageTransparentColor = System.Drawing.Color.Silver;
            this._toolStripMSResourceMenuItemBookmarkNext.Name = "_toolStripMSResourceMenuItemBookmarkNext";
            this._toolStripMSResourceMenuItemBookmarkNext.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F2)));
            this._toolStripMSResourceMenuItemBookmarkNext.Size = new System.Drawing.Size(388, 36);
            this._toolStripMSResourceMenuItemBookmarkNext.Tag = "BookmarkNext";
            this._toolStripMSResourceMenuItemBookmarkNext.Text = "&Next Bookmark";
            this._toolStripMSResourceMenuItemBookmarkNext.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMSResourceMenuItemBookmarkPrevious
            // 
            this._toolStripMSResourceMenuItemBookmarkPrevious.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BookmarkPrevious;
            this._toolStripMSResourceMenuItemBookmarkPrevious.ImageTransparentColor = System.Drawing.Color.Silver;
            this._toolStripMSResourceMenuItemBookmarkPrevious.Name = "_toolStripMSResourceMenuItemBookmarkPrevious";
            this._toolStripMSResourceMenuItemBookmarkPrevious.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.F2)));
            this._toolStripMSResourceMenuItemBookmarkPrevious.Size = new System.Drawing.Size(388, 36);
            this._toolStripMSResourceMenuItemBookmarkPrevious.Tag = "BookmarkPrevious";
            this._toolStripMSResourceMenuItemBookmarkPrevious.Text = "&Previous Bookmark";
            this._toolStripMSResourceMenuItemBookmarkPrevious.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMSResourceMenuItemBookmarkClear
            // 
            this._toolStripMSResourceMenuItemBookmarkClear.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BookmarkClear;
            this._toolStripMSResourceMenuItemBookmarkClear.ImageTransparentColor = System.Drawing.Color.Silver;
            this._toolStripMSResourceMenuItemBookmarkClear.Name = "_toolStripMSResourceMenuItemBookmarkClear";
            this._toolStripMSResourceMenuItemBookmarkClear.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
                        | System.Windows.Forms.Keys.F2)));
            this._toolStripMSResourceMenuItemBookmarkClear.Size = new System.Drawing.Size(388, 36);
            this._toolStripMSResourceMenuItemBookmarkClear.Tag = "BookmarkClear";
            this._toolStripMSResourceMenuItemBookmarkClear.Text = "&Clear Bookmarks";
            this._toolStripMSResourceMenuItemBookmarkClear.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem109
            // 
            this.toolStripMenuItem109.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem109.Name = "toolStripMenuItem109";
            this.toolStripMenuItem109.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem109.Text = "Bookmarks...";
            // 
            // toolStripSeparator52
            // 
            this.toolStripSeparator52.Name = "toolStripSeparator52";
            this.toolStripSeparator52.Size = new System.Drawing.Size(316, 6);
            // 
            // showTooltipsToolStripMenuItem
            // 
            this.showTooltipsToolStripMenuItem.Checked = true;
            this.showTooltipsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showTooltipsToolStripMenuItem.Name = "showTooltipsToolStripMenuItem";
            this.showTooltipsToolStripMenuItem.Size = new System.Drawing.Size(319, 36);
            this.showTooltipsToolStripMenuItem.Tag = "EnableTooltips";
            this.showTooltipsToolStripMenuItem.Text = "&Enable Tooltips";
            this.showTooltipsToolStripMenuItem.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator67
            // 
            this.toolStripSeparator67.Name = "toolStripSeparator67";
            this.toolStripSeparator67.Size = new System.Drawing.Size(316, 6);
            // 
            // contextWorkspaceCollapseAll
            // 
            this.contextWorkspaceCollapseAll.Name = "contextWorkspaceCollapseAll";
            this.contextWorkspaceCollapseAll.Size = new System.Drawing.Size(319, 36);
            this.contextWorkspaceCollapseAll.Tag = "CollapseAll";
            this.contextWorkspaceCollapseAll.Text = "&Collapse All";
            this.contextWorkspaceCollapseAll.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextWorkspaceCollapseAllButThis
            // 
            this.contextWorkspaceCollapseAllButThis.Name = "contextWorkspaceCollapseAllButThis";
            this.contextWorkspaceCollapseAllButThis.Size = new System.Drawing.Size(319, 36);
            this.contextWorkspaceCollapseAllButThis.Tag = "CollapseAllButThis";
            this.contextWorkspaceCollapseAllButThis.Text = "Collapse All But &This";
            this.contextWorkspaceCollapseAllButThis.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem121
            // 
            this.toolStripMenuItem121.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem121.Name = "toolStripMenuItem121";
            this.toolStripMenuItem121.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem121.Text = "Bookmarks...";
            this.toolStripMenuItem121.DisplayStyleChanged += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem169
            // 
            this.toolStripMenuItem169.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem169.Name = "toolStripMenuItem169";
            this.toolStripMenuItem169.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem169.Text = "Bookmarks...";
            this.toolStripMenuItem169.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem110
            // 
            this.toolStripMenuItem110.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem110.Name = "toolStripMenuItem110";
            this.toolStripMenuItem110.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem110.Text = "Bookmarks...";
            // 
            // toolStripMenuItem102
            // 
            this.toolStripMenuItem102.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem102.Name = "toolStripMenuItem102";
            this.toolStripMenuItem102.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem102.Text = "&Bookmarks...";
            // 
            // toolStripMenuItem160
            // 
            this.toolStripMenuItem160.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem160.Name = "toolStripMenuItem160";
            this.toolStripMenuItem160.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem160.Text = "Bookmarks...";
            // 
            // toolStripMenuItem100
            // 
            this.toolStripMenuItem100.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem100.Name = "toolStripMenuItem100";
            this.toolStripMenuItem100.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem100.Text = "Bookmarks...";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem1.Text = "&Bookmarks...";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(330, 36);
            this.toolStripMenuItem2.Text = "&Bookmarks...";
            // 
            // toolStripMenuItem103
            // 
            this.toolStripMenuItem103.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem103.Name = "toolStripMenuItem103";
            this.toolStripMenuItem103.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem103.Text = "Bookmarks...";
            // 
            // toolStripMenuItem166
            // 
            this.toolStripMenuItem166.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem166.Name = "toolStripMenuItem166";
            this.toolStripMenuItem166.Size = new System.Drawing.Size(283, 36);
            this.toolStripMenuItem166.Text = "&Bookmarks...";
            // 
            // toolStripMenuItem106
            // 
            this.toolStripMenuItem106.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem106.Name = "toolStripMenuItem106";
            this.toolStripMenuItem106.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem106.Text = "Bookmarks...";
            // 
            // toolStripMenuItem107
            // 
            this.toolStripMenuItem107.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem107.Name = "toolStripMenuItem107";
            this.toolStripMenuItem107.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem107.Text = "Bookmarks...";
            // 
            // bookmarksToolStripMenuItem
            // 
            this.bookmarksToolStripMenuItem.DropDown = this.contextMSBookmark;
            this.bookmarksToolStripMenuItem.Name = "bookmarksToolStripMenuItem";
            this.bookmarksToolStripMenuItem.Size = new System.Drawing.Size(313, 36);
            this.bookmarksToolStripMenuItem.Text = "Bookmarks...";
            // 
            // _toolStripMSResourceMenuItemBookMarks
            // 
            this._toolStripMSResourceMenuItemBookMarks.DropDown = this.contextMSBookmark;
            this._toolStripMSResourceMenuItemBookMarks.Name = "_toolStripMSResourceMenuItemBookMarks";
            this._toolStripMSResourceMenuItemBookMarks.Size = new System.Drawing.Size(401, 36);
            this._toolStripMSResourceMenuItemBookMarks.Text = "Bookmarks...";
            // 
            // toolStripMenuItem148
            // 
            this.toolStripMenuItem148.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem148.Name = "toolStripMenuItem148";
            this.toolStripMenuItem148.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem148.Text = "Bookmarks...";
            // 
            // toolStripMenuItem108
            // 
            this.toolStripMenuItem108.DropDown = this.contextMSBookmark;
            this.toolStripMenuItem108.Name = "toolStripMenuItem108";
            this.toolStripMenuItem108.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem108.Text = "Bookmarks...";
            // 
            // contextMSProject
            // 
            this.contextMSProject.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextProjectSetActiveProject,
            this.contextProjectDeleteProject,
            this.contextProjectSaveProject,
            this.contextProjectRenameProject,
            this.contextProjectOpenFolder,
            this.toolStripSeparator3,
            this.contextProjectAddMask,
            this.contextProjectAddCommService,
            this.contextProjectAddTagDB,
            this.toolStripMenuItem112,
            this.toolStripSeparator6,
            this.contextProjectBuild,
            this.contextProjectCleanOutput,
            this.toolStripSeparator5,
            this.contextProjectDeploy,
            this.toolStripSeparator7,
            this.contextProjectProperties,
            this.toolStripSeparator4,
            this.toolStripMenuItem75,
            this.toolStripMenuItem48,
            this.toolStripSeparator35,
            this.toolStripMenuItem102,
            this.toolStripSeparator68,
            this.toolStripMenuItem125,
            this.toolStripSeparator53,
            this.contextProjectCollapseAll,
            this.contextProjectCollapseAllButThis});
            this.contextMSProject.Name = "contextTreeMenuStrip";
            this.contextMSProject.Size = new System.Drawing.Size(376, 736);
            this.contextMSProject.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // contextProjectSetActiveProject
            // 
            this.contextProjectSetActiveProject.Name = "contextProjectSetActiveProject";
            this.contextProjectSetActiveProject.Size = new System.Drawing.Size(375, 36);
            this.contextProjectSetActiveProject.Tag = "SetActiveProject";
            this.contextProjectSetActiveProject.Text = "Set As Active Project";
            this.contextProjectSetActiveProject.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextProjectDeleteProject
            // 
            this.contextProjectDeleteProject.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeleteProject;
            this.contextProjectDeleteProject.ImageTransparentColor = System.Drawing.Color.Silver;
            this.contextProjectDeleteProject.Name = "contextProjectDeleteProject";
            this.contextProjectDeleteProject.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.contextProjectDeleteProject.Size = new System.Drawing.Size(375, 36);
            this.contextProjectDeleteProject.Tag = "Delete";
            this.contextProjectDeleteProject.Text = "Delete Project";
            this.contextProjectDeleteProject.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextProjectSaveProject
            // 
            this.contextProjectSaveProject.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.SaveProject;
            this.contextProjectSaveProject.Name = "contextProjectSaveProject";
            this.contextProjectSaveProject.ShortcutKeys = System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control;
            this.contextProjectSaveProject.Size = new System.Drawing.Size(375, 36);
            this.contextProjectSaveProject.Tag = "Save";
            this.contextProjectSaveProject.Text = "&Save Project";
            this.contextProjectSaveProject.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextProjectRenameProject
            // 
            this.contextProjectRenameProject.Name = "contextProjectRenameProject";
            this.contextProjectRenameProject.Size = new System.Drawing.Size(375, 36);
            this.contextProjectRenameProject.Tag = "RenameProject";
            this.contextProjectRenameProject.Text = "&Rename Project...";
            this.contextProjectRenameProject.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextProjectOpenFolder
            // 
            this.contextProjectOpenFolder.Name = "contextProjectOpenFolder";
            this.contextProjectOpenFolder.ShortcutKeys = System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control;
            this.contextProjectOpenFolder.Size = new System.Drawing.Size(375, 36);
            this.contextProjectOpenFolder.Tag = "OpenFolder";
            this.contextProjectOpenFolder.Text = "&Open Project Folder";
            this.contextProjectOpenFolder.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(372, 6);
            // 
            // contextProjectAddMask
            // 
            this.contextProjectAddMask.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewMask;
            this.contextProjectAddMask.Name = "contextProjectAddMask";
            this.contextProjectAddMask.Size = new System.Drawing.Size(375, 36);
            this.contextProjectAddMask.Tag = "AddMask";
            this.contextProjectAddMask.Text = "Add Mask...";
            this.contextProjectAddMask.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextProjectAddCommService
            // 
            this.contextProjectAddCommService.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewCommService;
            this.contextProjectAddCommService.Name = "contextProjectAddCommService";
            this.contextProjectAddCommService.Size = new System.Drawing.Size(375, 36);
            this.contextProjectAddCommService.Tag = "AddCommService";
            this.contextProjectAddCommService.Text = "Add Communication Service...";
            this.contextProjectAddCommService.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextProjectAddTagDB
            // 
            this.contextProjectAddTagDB.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddTagDBFile;
            this.contextProjectAddTagDB.Name = "contextProjectAddTagDB";
            this.contextProjectAddTagDB.Size = new System.Drawing.Size(375, 36);
            this.contextProjectAddTagDB.Tag = "AddTagDB";
            this.contextProjectAddTagDB.Text = "Add Tag DB File...";
            this.contextProjectAddTagDB.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem112
            // 
            this.toolStripMenuItem112.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewFolder;
            this.toolStripMenuItem112.Name = "toolStripMenuItem112";
            this.toolStripMenuItem112.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem112.Tag = "AddFolder";
            this.toolStripMenuItem112.Text = "Add Folder...";
            this.toolStripMenuItem112.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(372, 6);
            // 
            // contextProjectBuild
            // 
            this.contextProjectBuild.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.contextProjectBuild.Name = "contextProjectBuild";
            this.contextProjectBuild.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.contextProjectBuild.Size = new System.Drawing.Size(375, 36);
            this.contextProjectBuild.Tag = "Build";
            this.contextProjectBuild.Text = "Build Project";
            this.contextProjectBuild.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextProjectCleanOutput
            // 
            this.contextProjectCleanOutput.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.contextProjectCleanOutput.ImageTransparentColor = System.Drawing.Color.Silver;
            this.contextProjectCleanOutput.Name = "contextProjectCleanOutput";
            this.contextProjectCleanOutput.Size = new System.Drawing.Size(375, 36);
            this.contextProjectCleanOutput.Tag = "CleanOutput";
            this.contextProjectCleanOutput.Text = "&Clean Output";
            this.contextProjectCleanOutput.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(372, 6);
            // 
            // contextProjectDeploy
            // 
            this.contextProjectDeploy.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.contextProjectDeploy.Name = "contextProjectDeploy";
            this.contextProjectDeploy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.contextProjectDeploy.Size = new System.Drawing.Size(375, 36);
            this.contextProjectDeploy.Tag = "Deploy";
            this.contextProjectDeploy.Text = "&Deploy Project";
            this.contextProjectDeploy.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(372, 6);
            // 
            // contextProjectProperties
            // 
            this.contextProjectProperties.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.contextProjectProperties.Name = "contextProjectProperties";
            this.contextProjectProperties.Size = new System.Drawing.Size(375, 36);
            this.contextProjectProperties.Tag = "Properties";
            this.contextProjectProperties.Text = "&Properties";
            this.contextProjectProperties.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem75
            // 
            this.toolStripMenuItem75.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem75.Name = "toolStripMenuItem75";
            this.toolStripMenuItem75.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem75.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem75.Tag = "Find";
            this.toolStripMenuItem75.Text = "&Find";
            this.toolStripMenuItem75.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem48
            // 
            this.toolStripMenuItem48.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem48.Name = "toolStripMenuItem48";
            this.toolStripMenuItem48.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem48.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem48.Tag = "GotoObject";
            this.toolStripMenuItem48.Text = "&Goto Object";
            this.toolStripMenuItem48.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator35
            // 
            this.toolStripSeparator35.Name = "toolStripSeparator35";
            this.toolStripSeparator35.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripSeparator68
            // 
            this.toolStripSeparator68.Name = "toolStripSeparator68";
            this.toolStripSeparator68.Size = new System.Drawing.Size(372, 6);
            this.toolStripSeparator68.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem125
            // 
            this.toolStripMenuItem125.Checked = true;
            this.toolStripMenuItem125.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem125.Name = "toolStripMenuItem125";
            this.toolStripMenuItem125.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem125.Tag = "EnableTooltips";
            this.toolStripMenuItem125.Text = "&Enable Tooltips";
            this.toolStripMenuItem125.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator53
            // 
            this.toolStripSeparator53.Name = "toolStripSeparator53";
            this.toolStripSeparator53.Size = new System.Drawing.Size(372, 6);
            // 
            // contextProjectCollapseAll
            // 
            this.contextProjectCollapseAll.Name = "contextProjectCollapseAll";
            this.contextProjectCollapseAll.Size = new System.Drawing.Size(375, 36);
            this.contextProjectCollapseAll.Tag = "CollapseAll";
            this.contextProjectCollapseAll.Text = "&Collapse All";
            this.contextProjectCollapseAll.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextProjectCollapseAllButThis
            // 
            this.contextProjectCollapseAllButThis.Name = "contextProjectCollapseAllButThis";
            this.contextProjectCollapseAllButThis.Size = new System.Drawing.Size(375, 36);
            this.contextProjectCollapseAllButThis.Tag = "CollapseAllButThis";
            this.contextProjectCollapseAllButThis.Text = "Collapse All &But This";
            this.contextProjectCollapseAllButThis.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSVisualization
            // 
            this.contextMSVisualization.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem5,
            this.toolStripMenuItem6,
            this.toolStripMenuItem8,
            this.toolStripMenuItem111,
            this.toolStripSeparator9,
            this.toolStripMenuItem13,
            this.toolStripSeparator39,
            this.toolStripMenuItem81,
            this.toolStripMenuItem78,
            this.toolStripSeparator12,
            this.toolStripMenuItem103,
            this.toolStripSeparator69,
            this.toolStripMenuItem126,
            this.toolStripSeparator54,
            this.toolStripMenuItem14,
            this.toolStripMenuItem15});
            this.contextMSVisualization.Name = "contextTreeMenuStrip";
            this.contextMSVisualization.Size = new System.Drawing.Size(376, 430);
            this.contextMSVisualization.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewMask;
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem5.Tag = "AddMask";
            this.toolStripMenuItem5.Text = "Add Mask...";
            this.toolStripMenuItem5.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewCommService;
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem6.Tag = "AddCommService";
            this.toolStripMenuItem6.Text = "Add Communication Service...";
            this.toolStripMenuItem6.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddTagDBFile;
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem8.Tag = "Project.AddTagDB";
            this.toolStripMenuItem8.Text = "Add Tag DB File ...";
            this.toolStripMenuItem8.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem111
            // 
            this.toolStripMenuItem111.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewFolder;
            this.toolStripMenuItem111.Name = "toolStripMenuItem111";
            this.toolStripMenuItem111.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem111.Tag = "AddFolder";
            this.toolStripMenuItem111.Text = "Add Folder...";
            this.toolStripMenuItem111.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem13
            // 
            this.toolStripMenuItem13.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.toolStripMenuItem13.Name = "toolStripMenuItem13";
            this.toolStripMenuItem13.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem13.Tag = "Properties";
            this.toolStripMenuItem13.Text = "Properties";
            this.toolStripMenuItem13.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator39
            // 
            this.toolStripSeparator39.Name = "toolStripSeparator39";
            this.toolStripSeparator39.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem81
            // 
            this.toolStripMenuItem81.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem81.Name = "toolStripMenuItem81";
            this.toolStripMenuItem81.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem81.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem81.Tag = "Find";
            this.toolStripMenuItem81.Text = "Find";
            this.toolStripMenuItem81.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem78
            // 
            this.toolStripMenuItem78.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem78.Name = "toolStripMenuItem78";
            this.toolStripMenuItem78.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem78.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem78.Tag = "GotoObject";
            this.toolStripMenuItem78.Text = "Goto Object";
            this.toolStripMenuItem78.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripSeparator69
            // 
            this.toolStripSeparator69.Name = "toolStripSeparator69";
            this.toolStripSeparator69.Size = new System.Drawing.Size(372, 6);
            this.toolStripSeparator69.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem126
            // 
            this.toolStripMenuItem126.Checked = true;
            this.toolStripMenuItem126.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem126.Name = "toolStripMenuItem126";
            this.toolStripMenuItem126.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem126.Tag = "EnableTooltips";
            this.toolStripMenuItem126.Text = "Enable Tooltips";
            this.toolStripMenuItem126.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator54
            // 
            this.toolStripSeparator54.Name = "toolStripSeparator54";
            this.toolStripSeparator54.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem14
            // 
            this.toolStripMenuItem14.Name = "toolStripMenuItem14";
            this.toolStripMenuItem14.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem14.Tag = "CollapseAll";
            this.toolStripMenuItem14.Text = "Collapse All";
            this.toolStripMenuItem14.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem15
            // 
            this.toolStripMenuItem15.Name = "toolStripMenuItem15";
            this.toolStripMenuItem15.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem15.Tag = "CollapseAllButThis";
            this.toolStripMenuItem15.Text = "Collapse All But This";
            this.toolStripMenuItem15.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSMask
            // 
            this.contextMSMask.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem27,
            this.toolStripMenuItem9,
            this.toolStripMenuItem35,
            this.toolStripSeparator10,
            this.toolStripMenuItem29,
            this.toolStripMenuItem11,
            this.toolStripSeparator18,
            this.toolStripMenuItem33,
            this.toolStripMenuItem34,
            this.toolStripSeparator17,
            this.toolStripMenuItem141,
            this.toolStripSeparator83,
            this.toolStripMenuItem36,
            this.toolStripSeparator19,
            this.toolStripMenuItem86,
            this.toolStripMenuItem87,
            this.toolStripSeparator43,
            this.toolStripMenuItem100,
            this.toolStripSeparator72,
            this.toolStripMenuItem129,
            this.toolStripSeparator51,
            this.toolStripMenuItem37,
            this.toolStripMenuItem38});
            this.contextMSMask.Name = "contextTreeMenuStrip";
            this.contextMSMask.Size = new System.Drawing.Size(376, 592);
            this.contextMSMask.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem27
            // 
            this.toolStripMenuItem27.Name = "toolStripMenuItem27";
            this.toolStripMenuItem27.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.toolStripMenuItem27.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem27.Tag = "Open";
            this.toolStripMenuItem27.Text = "Open";
            this.toolStripMenuItem27.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem9.Tag = "SetActiveMask";
            this.toolStripMenuItem9.Text = "Set As Active Mask";
            this.toolStripMenuItem9.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem35
            // 
            this.toolStripMenuItem35.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Delete;
            this.toolStripMenuItem35.Name = "toolStripMenuItem35";
            this.toolStripMenuItem35.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.toolStripMenuItem35.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem35.Tag = "Delete";
            this.toolStripMenuItem35.Text = "Delete Mask";
            this.toolStripMenuItem35.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem29
            // 
            this.toolStripMenuItem29.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewCommService;
            this.toolStripMenuItem29.Name = "toolStripMenuItem29";
            this.toolStripMenuItem29.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem29.Tag = "AddCommService";
            this.toolStripMenuItem29.Text = "Add Communication Service...";
            this.toolStripMenuItem29.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddEvent;
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem11.Tag = "AddEvent";
            this.toolStripMenuItem11.Text = "Add Event";
            this.toolStripMenuItem11.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            this.toolStripSeparator18.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem33
            // 
            this.toolStripMenuItem33.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.toolStripMenuItem33.Name = "toolStripMenuItem33";
            this.toolStripMenuItem33.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.toolStripMenuItem33.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem33.Tag = "Build";
            this.toolStripMenuItem33.Text = "Build Project";
            this.toolStripMenuItem33.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem34
            // 
            this.toolStripMenuItem34.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.toolStripMenuItem34.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem34.Name = "toolStripMenuItem34";
            this.toolStripMenuItem34.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem34.Tag = "CleanOutput";
            this.toolStripMenuItem34.Text = "Clean Output";
            this.toolStripMenuItem34.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem141
            // 
            this.toolStripMenuItem141.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.toolStripMenuItem141.Name = "toolStripMenuItem141";
            this.toolStripMenuItem141.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStripMenuItem141.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem141.Tag = "Deploy";
            this.toolStripMenuItem141.Text = "Deploy Project";
            this.toolStripMenuItem141.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator83
            // 
            this.toolStripSeparator83.Name = "toolStripSeparator83";
            this.toolStripSeparator83.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem36
            // 
            this.toolStripMenuItem36.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.toolStripMenuItem36.Name = "toolStripMenuItem36";
            this.toolStripMenuItem36.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem36.Tag = "Properties";
            this.toolStripMenuItem36.Text = "Properties";
            this.toolStripMenuItem36.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator19
            // 
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            this.toolStripSeparator19.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem86
            // 
            this.toolStripMenuItem86.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem86.Name = "toolStripMenuItem86";
            this.toolStripMenuItem86.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem86.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem86.Tag = "Find";
            this.toolStripMenuItem86.Text = "Find";
            this.toolStripMenuItem86.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem87
            // 
            this.toolStripMenuItem87.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem87.Name = "toolStripMenuItem87";
            this.toolStripMenuItem87.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem87.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem87.Tag = "GotoObject";
            this.toolStripMenuItem87.Text = "Goto Object";
            this.toolStripMenuItem87.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator43
            // 
            this.toolStripSeparator43.Name = "toolStripSeparator43";
            this.toolStripSeparator43.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripSeparator72
            // 
            this.toolStripSeparator72.Name = "toolStripSeparator72";
            this.toolStripSeparator72.Size = new System.Drawing.Size(372, 6);
            this.toolStripSeparator72.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem129
            // 
            this.toolStripMenuItem129.Checked = true;
            this.toolStripMenuItem129.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem129.Name = "toolStripMenuItem129";
            this.toolStripMenuItem129.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem129.Tag = "EnableTooltips";
            this.toolStripMenuItem129.Text = "Enable Tooltips";
            this.toolStripMenuItem129.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator51
            // 
            this.toolStripSeparator51.Name = "toolStripSeparator51";
            this.toolStripSeparator51.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem37
            // 
            this.toolStripMenuItem37.Name = "toolStripMenuItem37";
            this.toolStripMenuItem37.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem37.Tag = "CollapseAll";
            this.toolStripMenuItem37.Text = "Collapse All";
            this.toolStripMenuItem37.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem38
            // 
            this.toolStripMenuItem38.Name = "toolStripMenuItem38";
            this.toolStripMenuItem38.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem38.Tag = "CollapseAllButThis";
            this.toolStripMenuItem38.Text = "Collapse All But This";
            this.toolStripMenuItem38.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSCommService
            // 
            this.contextMSCommService.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem28,
            this.toolStripSeparator20,
            this.toolStripMenuItem26,
            this.setActiveToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator24,
            this.toolStripMenuItem40,
            this.toolStripMenuItem41,
            this.toolStripSeparator22,
            this.toolStripMenuItem42,
            this.toolStripSeparator23,
            this.toolStripMenuItem43,
            this.toolStripSeparator21,
            this.toolStripMenuItem88,
            this.toolStripMenuItem89,
            this.toolStripSeparator57,
            this.toolStripMenuItem106,
            this.toolStripSeparator73,
            this.toolStripMenuItem130,
            this.toolStripSeparator44,
            this.toolStripMenuItem30,
            this.toolStripMenuItem31});
            this.contextMSCommService.Name = "contextMSCommService";
            this.contextMSCommService.Size = new System.Drawing.Size(444, 556);
            this.contextMSCommService.Tag = "";
            // 
            // toolStripMenuItem28
            // 
            this.toolStripMenuItem28.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.SaveProject;
            this.toolStripMenuItem28.Name = "toolStripMenuItem28";
            this.toolStripMenuItem28.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem28.Tag = "Save";
            this.toolStripMenuItem28.Text = "Save Project";
            this.toolStripMenuItem28.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator20
            // 
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            this.toolStripSeparator20.Size = new System.Drawing.Size(440, 6);
            // 
            // toolStripMenuItem26
            // 
            this.toolStripMenuItem26.Name = "toolStripMenuItem26";
            this.toolStripMenuItem26.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.toolStripMenuItem26.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem26.Tag = "Open";
            this.toolStripMenuItem26.Text = "Open";
            this.toolStripMenuItem26.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // setActiveToolStripMenuItem
            // 
            this.setActiveToolStripMenuItem.Name = "setActiveToolStripMenuItem";
            this.setActiveToolStripMenuItem.Size = new System.Drawing.Size(443, 36);
            this.setActiveToolStripMenuItem.Tag = "SetActiveCommService";
            this.setActiveToolStripMenuItem.Text = "Set As Active Communication Service";
            this.setActiveToolStripMenuItem.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Delete;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(443, 36);
            this.deleteToolStripMenuItem.Tag = "Delete";
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator24
            // 
            this.toolStripSeparator24.Name = "toolStripSeparator24";
            this.toolStripSeparator24.Size = new System.Drawing.Size(440, 6);
            // 
            // toolStripMenuItem40
            // 
            this.toolStripMenuItem40.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.toolStripMenuItem40.Name = "toolStripMenuItem40";
            this.toolStripMenuItem40.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.toolStripMenuItem40.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem40.Tag = "Build";
            this.toolStripMenuItem40.Text = "Build Project";
            this.toolStripMenuItem40.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem41
            // 
            this.toolStripMenuItem41.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.toolStripMenuItem41.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem41.Name = "toolStripMenuItem41";
            this.toolStripMenuItem41.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem41.Tag = "CleanOutput";
            this.toolStripMenuItem41.Text = "Clean Output";
            this.toolStripMenuItem41.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator22
            // 
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            this.toolStripSeparator22.Size = new System.Drawing.Size(440, 6);
            this.toolStripSeparator22.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem42
            // 
            this.toolStripMenuItem42.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.toolStripMenuItem42.Name = "toolStripMenuItem42";
            this.toolStripMenuItem42.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStripMenuItem42.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem42.Tag = "Deploy";
            this.toolStripMenuItem42.Text = "Deploy Project";
            this.toolStripMenuItem42.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator23
            // 
            this.toolStripSeparator23.Name = "toolStripSeparator23";
            this.toolStripSeparator23.Size = new System.Drawing.Size(440, 6);
            this.toolStripSeparator23.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem43
            // 
            this.toolStripMenuItem43.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.toolStripMenuItem43.Name = "toolStripMenuItem43";
            this.toolStripMenuItem43.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem43.Tag = "Properties";
            this.toolStripMenuItem43.Text = "Properties";
            this.toolStripMenuItem43.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator21
            // 
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            this.toolStripSeparator21.Size = new System.Drawing.Size(440, 6);
            // 
            // toolStripMenuItem88
            // 
            this.toolStripMenuItem88.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem88.Name = "toolStripMenuItem88";
            this.toolStripMenuItem88.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem88.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem88.Tag = "Find";
            this.toolStripMenuItem88.Text = "Find";
            this.toolStripMenuItem88.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem89
            // 
            this.toolStripMenuItem89.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem89.Name = "toolStripMenuItem89";
            this.toolStripMenuItem89.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem89.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem89.Tag = "GotoObject";
            this.toolStripMenuItem89.Text = "Goto Object";
            this.toolStripMenuItem89.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator57
            // 
            this.toolStripSeparator57.Name = "toolStripSeparator57";
            this.toolStripSeparator57.Size = new System.Drawing.Size(440, 6);
            // 
            // toolStripSeparator73
            // 
            this.toolStripSeparator73.Name = "toolStripSeparator73";
            this.toolStripSeparator73.Size = new System.Drawing.Size(440, 6);
            this.toolStripSeparator73.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem130
            // 
            this.toolStripMenuItem130.Checked = true;
            this.toolStripMenuItem130.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem130.Name = "toolStripMenuItem130";
            this.toolStripMenuItem130.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem130.Tag = "EnableTooltips";
            this.toolStripMenuItem130.Text = "Enable Tooltips";
            this.toolStripMenuItem130.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator44
            // 
            this.toolStripSeparator44.Name = "toolStripSeparator44";
            this.toolStripSeparator44.Size = new System.Drawing.Size(440, 6);
            // 
            // toolStripMenuItem30
            // 
            this.toolStripMenuItem30.Name = "toolStripMenuItem30";
            this.toolStripMenuItem30.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem30.Tag = "CollapseAll";
            this.toolStripMenuItem30.Text = "Collapse All";
            this.toolStripMenuItem30.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem31
            // 
            this.toolStripMenuItem31.Name = "toolStripMenuItem31";
            this.toolStripMenuItem31.Size = new System.Drawing.Size(443, 36);
            this.toolStripMenuItem31.Tag = "CollapseAllButThis";
            this.toolStripMenuItem31.Text = "Collapse All But This";
            this.toolStripMenuItem31.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSTagDB
            // 
            this.contextMSTagDB.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem44,
            this.toolStripSeparator25,
            this.toolStripMenuItem45,
            this.toolStripMenuItem47,
            this.toolStripSeparator26,
            this.toolStripMenuItem49,
            this.toolStripMenuItem50,
            this.toolStripSeparator28,
            this.toolStripMenuItem51,
            this.toolStripMenuItem52,
            this.toolStripSeparator29,
            this.toolStripMenuItem90,
            this.toolStripMenuItem91,
            this.toolStripSeparator58,
            this.toolStripMenuItem107,
            this.toolStripSeparator74,
            this.toolStripMenuItem131,
            this.toolStripSeparator45,
            this.toolStripMenuItem53,
            this.toolStripMenuItem54});
            this.contextMSTagDB.Name = "contextMSCommService";
            this.contextMSTagDB.Size = new System.Drawing.Size(314, 514);
            this.contextMSTagDB.Tag = "";
            this.contextMSTagDB.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem44
            // 
            this.toolStripMenuItem44.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.SaveProject;
            this.toolStripMenuItem44.Name = "toolStripMenuItem44";
            this.toolStripMenuItem44.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.toolStripMenuItem44.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem44.Tag = "Save";
            this.toolStripMenuItem44.Text = "Save Project";
            this.toolStripMenuItem44.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator25
            // 
            this.toolStripSeparator25.Name = "toolStripSeparator25";
            this.toolStripSeparator25.Size = new System.Drawing.Size(310, 6);
            this.toolStripSeparator25.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem45
            // 
            this.toolStripMenuItem45.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.OpenTagDB;
            this.toolStripMenuItem45.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem45.Name = "toolStripMenuItem45";
            this.toolStripMenuItem45.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.toolStripMenuItem45.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem45.Tag = "Open";
            this.toolStripMenuItem45.Text = "Open";
            this.toolStripMenuItem45.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem47
            // 
            this.toolStripMenuItem47.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Delete;
            this.toolStripMenuItem47.Name = "toolStripMenuItem47";
            this.toolStripMenuItem47.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.toolStripMenuItem47.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem47.Tag = "Delete";
            this.toolStripMenuItem47.Text = "Delete";
            this.toolStripMenuItem47.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator26
            // 
            this.toolStripSeparator26.Name = "toolStripSeparator26";
            this.toolStripSeparator26.Size = new System.Drawing.Size(310, 6);
            this.toolStripSeparator26.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem49
            // 
            this.toolStripMenuItem49.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.toolStripMenuItem49.Name = "toolStripMenuItem49";
            this.toolStripMenuItem49.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.toolStripMenuItem49.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem49.Tag = "Build";
            this.toolStripMenuItem49.Text = "Build Project";
            this.toolStripMenuItem49.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem50
            // 
            this.toolStripMenuItem50.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.toolStripMenuItem50.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem50.Name = "toolStripMenuItem50";
            this.toolStripMenuItem50.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem50.Tag = "CleanOutput";
            this.toolStripMenuItem50.Text = "Clean Output";
            this.toolStripMenuItem50.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator28
            // 
            this.toolStripSeparator28.Name = "toolStripSeparator28";
            this.toolStripSeparator28.Size = new System.Drawing.Size(310, 6);
            this.toolStripSeparator28.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem51
            // 
            this.toolStripMenuItem51.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.toolStripMenuItem51.Name = "toolStripMenuItem51";
            this.toolStripMenuItem51.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStripMenuItem51.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem51.Tag = "Deploy";
            this.toolStripMenuItem51.Text = "Deploy Project";
            this.toolStripMenuItem51.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem52
            // 
            this.toolStripMenuItem52.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.toolStripMenuItem52.Name = "toolStripMenuItem52";
            this.toolStripMenuItem52.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem52.Tag = "Properties";
            this.toolStripMenuItem52.Text = "Properties";
            this.toolStripMenuItem52.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator29
            // 
            this.toolStripSeparator29.Name = "toolStripSeparator29";
            this.toolStripSeparator29.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem90
            // 
            this.toolStripMenuItem90.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem90.Name = "toolStripMenuItem90";
            this.toolStripMenuItem90.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem90.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem90.Tag = "Find";
            this.toolStripMenuItem90.Text = "Find";
            this.toolStripMenuItem90.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem91
            // 
            this.toolStripMenuItem91.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem91.Name = "toolStripMenuItem91";
            this.toolStripMenuItem91.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem91.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem91.Tag = "GotoObject";
            this.toolStripMenuItem91.Text = "Goto Object";
            this.toolStripMenuItem91.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator58
            // 
            this.toolStripSeparator58.Name = "toolStripSeparator58";
            this.toolStripSeparator58.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripSeparator74
            // 
            this.toolStripSeparator74.Name = "toolStripSeparator74";
            this.toolStripSeparator74.Size = new System.Drawing.Size(310, 6);
            this.toolStripSeparator74.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem131
            // 
            this.toolStripMenuItem131.Checked = true;
            this.toolStripMenuItem131.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem131.Name = "toolStripMenuItem131";
            this.toolStripMenuItem131.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem131.Tag = "EnableTooltips";
            this.toolStripMenuItem131.Text = "Enable Tooltips";
            this.toolStripMenuItem131.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator45
            // 
            this.toolStripSeparator45.Name = "toolStripSeparator45";
            this.toolStripSeparator45.Size = new System.Drawing.Size(310, 6);
            this.toolStripSeparator45.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem53
            // 
            this.toolStripMenuItem53.Name = "toolStripMenuItem53";
            this.toolStripMenuItem53.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem53.Tag = "CollapseAll";
            this.toolStripMenuItem53.Text = "Collapse All";
            this.toolStripMenuItem53.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem54
            // 
            this.toolStripMenuItem54.Name = "toolStripMenuItem54";
            this.toolStripMenuItem54.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem54.Tag = "CollapseAllButThis";
            this.toolStripMenuItem54.Text = "Collapse All But This";
            this.toolStripMenuItem54.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSObject
            // 
            this.contextMSObject.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem32,
            this.toolStripMenuItemEditObject,
            this.toolStripMenuItem46,
            this.toolStripMenuItem57,
            this.toolStripSeparator30,
            this.toolStripMenuItem55,
            this.toolStripMenuItem56,
            this.toolStripSeparator32,
            this.toolStripMenuItem137,
            this.toolStripSeparator16,
            this.toolStripMenuItem92,
            this.toolStripMenuItem93,
            this.toolStripSeparator46,
            this.bookmarksToolStripMenuItem,
            this.toolStripSeparator75,
            this.toolStripMenuItem132,
            this.toolStripSeparator50,
            this.toolStripMenuItem59,
            this.toolStripMenuItem60});
            this.contextMSObject.Name = "contextTreeMenuStrip";
            this.contextMSObject.Size = new System.Drawing.Size(314, 508);
            this.contextMSObject.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem32
            // 
            this.toolStripMenuItem32.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.EditCopy;
            this.toolStripMenuItem32.Name = "toolStripMenuItem32";
            this.toolStripMenuItem32.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.toolStripMenuItem32.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem32.Tag = "Copy";
            this.toolStripMenuItem32.Text = "Copy";
            this.toolStripMenuItem32.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItemEditObject
            // 
            this.toolStripMenuItemEditObject.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Edit;
            this.toolStripMenuItemEditObject.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItemEditObject.Name = "toolStripMenuItemEditObject";
            this.toolStripMenuItemEditObject.ShortcutKeyDisplayString = "Enter";
            this.toolStripMenuItemEditObject.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItemEditObject.Tag = "Edit";
            this.toolStripMenuItemEditObject.Text = "Edit";
            this.toolStripMenuItemEditObject.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem46
            // 
            this.toolStripMenuItem46.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddEvent;
            this.toolStripMenuItem46.Name = "toolStripMenuItem46";
            this.toolStripMenuItem46.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem46.Tag = "AddEvent";
            this.toolStripMenuItem46.Text = "Add Event";
            this.toolStripMenuItem46.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem57
            // 
            this.toolStripMenuItem57.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Delete;
            this.toolStripMenuItem57.Name = "toolStripMenuItem57";
            this.toolStripMenuItem57.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.toolStripMenuItem57.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem57.Tag = "RemoveObject";
            this.toolStripMenuItem57.Text = "Remove Object";
            this.toolStripMenuItem57.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator30
            // 
            this.toolStripSeparator30.Name = "toolStripSeparator30";
            this.toolStripSeparator30.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem55
            // 
            this.toolStripMenuItem55.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.toolStripMenuItem55.Name = "toolStripMenuItem55";
            this.toolStripMenuItem55.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.toolStripMenuItem55.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem55.Tag = "Build";
            this.toolStripMenuItem55.Text = "Build Project";
            this.toolStripMenuItem55.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem56
            // 
            this.toolStripMenuItem56.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.toolStripMenuItem56.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem56.Name = "toolStripMenuItem56";
            this.toolStripMenuItem56.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem56.Tag = "CleanOutput";
            this.toolStripMenuItem56.Text = "Clean Output";
            this.toolStripMenuItem56.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator32
            // 
            this.toolStripSeparator32.Name = "toolStripSeparator32";
            this.toolStripSeparator32.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem137
            // 
            this.toolStripMenuItem137.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.toolStripMenuItem137.Name = "toolStripMenuItem137";
            this.toolStripMenuItem137.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStripMenuItem137.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem137.Tag = "Deploy";
            this.toolStripMenuItem137.Text = "Deploy Project";
            this.toolStripMenuItem137.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem92
            // 
            this.toolStripMenuItem92.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem92.Name = "toolStripMenuItem92";
            this.toolStripMenuItem92.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem92.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem92.Tag = "Find";
            this.toolStripMenuItem92.Text = "Find";
            this.toolStripMenuItem92.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem93
            // 
            this.toolStripMenuItem93.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem93.Name = "toolStripMenuItem93";
            this.toolStripMenuItem93.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem93.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem93.Tag = "GotoObject";
            this.toolStripMenuItem93.Text = "Goto Object";
            this.toolStripMenuItem93.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator46
            // 
            this.toolStripSeparator46.Name = "toolStripSeparator46";
            this.toolStripSeparator46.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripSeparator75
            // 
            this.toolStripSeparator75.Name = "toolStripSeparator75";
            this.toolStripSeparator75.Size = new System.Drawing.Size(310, 6);
            this.toolStripSeparator75.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem132
            // 
            this.toolStripMenuItem132.Checked = true;
            this.toolStripMenuItem132.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem132.Name = "toolStripMenuItem132";
            this.toolStripMenuItem132.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem132.Tag = "EnableTooltips";
            this.toolStripMenuItem132.Text = "Enable Tooltips";
            this.toolStripMenuItem132.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator50
            // 
            this.toolStripSeparator50.Name = "toolStripSeparator50";
            this.toolStripSeparator50.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem59
            // 
            this.toolStripMenuItem59.Name = "toolStripMenuItem59";
            this.toolStripMenuItem59.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem59.Tag = "CollapseAll";
            this.toolStripMenuItem59.Text = "Collapse All";
            this.toolStripMenuItem59.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem60
            // 
            this.toolStripMenuItem60.Name = "toolStripMenuItem60";
            this.toolStripMenuItem60.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem60.Tag = "CollapseAllButThis";
            this.toolStripMenuItem60.Text = "Collapse All But This";
            this.toolStripMenuItem60.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSEvent
            // 
            this.contextMSEvent.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addMacroToolStripMenuItem,
            this.toolStripMenuItem61,
            this.toolStripSeparator31,
            this.toolStripMenuItem62,
            this.toolStripMenuItem63,
            this.toolStripSeparator36,
            this.toolStripMenuItem138,
            this.toolStripSeparator80,
            this.toolStripMenuItem94,
            this.toolStripMenuItem95,
            this.toolStripSeparator59,
            this.toolStripMenuItem108,
            this.toolStripSeparator76,
            this.toolStripMenuItem133,
            this.toolStripSeparator47,
            this.toolStripMenuItem66,
            this.toolStripMenuItem65});
            this.contextMSEvent.Name = "contextTreeMenuStrip";
            this.contextMSEvent.Size = new System.Drawing.Size(314, 436);
            this.contextMSEvent.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // addMacroToolStripMenuItem
            // 
            this.addMacroToolStripMenuItem.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddMacro;
            this.addMacroToolStripMenuItem.Name = "addMacroToolStripMenuItem";
            this.addMacroToolStripMenuItem.Size = new System.Drawing.Size(313, 36);
            this.addMacroToolStripMenuItem.Tag = "AddMacro";
            this.addMacroToolStripMenuItem.Text = "Add Macro";
            this.addMacroToolStripMenuItem.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem61
            // 
            this.toolStripMenuItem61.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeleteEvent;
            this.toolStripMenuItem61.Name = "toolStripMenuItem61";
            this.toolStripMenuItem61.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.toolStripMenuItem61.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem61.Tag = "RemoveEvent";
            this.toolStripMenuItem61.Text = "Remove Event";
            this.toolStripMenuItem61.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator31
            // 
            this.toolStripSeparator31.Name = "toolStripSeparator31";
            this.toolStripSeparator31.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem62
            // 
            this.toolStripMenuItem62.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.toolStripMenuItem62.Name = "toolStripMenuItem62";
            this.toolStripMenuItem62.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.toolStripMenuItem62.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem62.Tag = "Build";
            this.toolStripMenuItem62.Text = "Build Project";
            this.toolStripMenuItem62.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem63
            // 
            this.toolStripMenuItem63.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.toolStripMenuItem63.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem63.Name = "toolStripMenuItem63";
            this.toolStripMenuItem63.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem63.Tag = "CleanOutput";
            this.toolStripMenuItem63.Text = "Clean Output";
            this.toolStripMenuItem63.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator36
            // 
            this.toolStripSeparator36.Name = "toolStripSeparator36";
            this.toolStripSeparator36.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem138
            // 
            this.toolStripMenuItem138.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.toolStripMenuItem138.Name = "toolStripMenuItem138";
            this.toolStripMenuItem138.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStripMenuItem138.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem138.Tag = "Deploy";
            this.toolStripMenuItem138.Text = "Deploy Project";
            this.toolStripMenuItem138.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator80
            // 
            this.toolStripSeparator80.Name = "toolStripSeparator80";
            this.toolStripSeparator80.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem94
            // 
            this.toolStripMenuItem94.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem94.Name = "toolStripMenuItem94";
            this.toolStripMenuItem94.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem94.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem94.Tag = "Find";
            this.toolStripMenuItem94.Text = "Find";
            this.toolStripMenuItem94.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem95
            // 
            this.toolStripMenuItem95.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem95.Name = "toolStripMenuItem95";
            this.toolStripMenuItem95.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem95.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem95.Tag = "GotoObject";
            this.toolStripMenuItem95.Text = "Goto Object";
            this.toolStripMenuItem95.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator59
            // 
            this.toolStripSeparator59.Name = "toolStripSeparator59";
            this.toolStripSeparator59.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripSeparator76
            // 
            this.toolStripSeparator76.Name = "toolStripSeparator76";
            this.toolStripSeparator76.Size = new System.Drawing.Size(310, 6);
            this.toolStripSeparator76.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem133
            // 
            this.toolStripMenuItem133.Checked = true;
            this.toolStripMenuItem133.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem133.Name = "toolStripMenuItem133";
            this.toolStripMenuItem133.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem133.Tag = "EnableTooltips";
            this.toolStripMenuItem133.Text = "Enable Tooltips";
            this.toolStripMenuItem133.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator47
            // 
            this.toolStripSeparator47.Name = "toolStripSeparator47";
            this.toolStripSeparator47.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem66
            // 
            this.toolStripMenuItem66.Name = "toolStripMenuItem66";
            this.toolStripMenuItem66.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem66.Tag = "CollapseAll";
            this.toolStripMenuItem66.Text = "Collapse All";
            this.toolStripMenuItem66.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem65
            // 
            this.toolStripMenuItem65.Name = "toolStripMenuItem65";
            this.toolStripMenuItem65.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem65.Tag = "CollapseAllButThis";
            this.toolStripMenuItem65.Text = "Collapse All But This";
            this.toolStripMenuItem65.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSMacro
            // 
            this.contextMSMacro.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem64,
            this.toolStripMenuItemEditMacro,
            this.toolStripMenuItem71,
            this.toolStripSeparator34,
            this.toolStripMenuItem69,
            this.toolStripMenuItem70,
            this.toolStripSeparator37,
            this.toolStripMenuItem139,
            this.toolStripSeparator81,
            this.toolStripMenuItem96,
            this.toolStripMenuItem97,
            this.toolStripSeparator60,
            this.toolStripMenuItem109,
            this.toolStripSeparator77,
            this.toolStripMenuItem134,
            this.toolStripSeparator48,
            this.toolStripMenuItem73,
            this.toolStripMenuItem72});
            this.contextMSMacro.Name = "contextTreeMenuStrip";
            this.contextMSMacro.Size = new System.Drawing.Size(314, 472);
            this.contextMSMacro.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem64
            // 
            this.toolStripMenuItem64.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.EditCopy;
            this.toolStripMenuItem64.Name = "toolStripMenuItem64";
            this.toolStripMenuItem64.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem64.Tag = "Copy";
            this.toolStripMenuItem64.Text = "Copy";
            this.toolStripMenuItem64.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItemEditMacro
            // 
            this.toolStripMenuItemEditMacro.Name = "toolStripMenuItemEditMacro";
            this.toolStripMenuItemEditMacro.ShortcutKeyDisplayString = "Enter";
            this.toolStripMenuItemEditMacro.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItemEditMacro.Tag = "Edit";
            this.toolStripMenuItemEditMacro.Text = "Edit";
            this.toolStripMenuItemEditMacro.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem71
            // 
            this.toolStripMenuItem71.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeleteMacro;
            this.toolStripMenuItem71.Name = "toolStripMenuItem71";
            this.toolStripMenuItem71.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.toolStripMenuItem71.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem71.Tag = "RemoveMacro";
            this.toolStripMenuItem71.Text = "Remove Macro";
            this.toolStripMenuItem71.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator34
            // 
            this.toolStripSeparator34.Name = "toolStripSeparator34";
            this.toolStripSeparator34.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem69
            // 
            this.toolStripMenuItem69.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.toolStripMenuItem69.Name = "toolStripMenuItem69";
            this.toolStripMenuItem69.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.toolStripMenuItem69.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem69.Tag = "Build";
            this.toolStripMenuItem69.Text = "Build Project";
            this.toolStripMenuItem69.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem70
            // 
            this.toolStripMenuItem70.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.toolStripMenuItem70.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem70.Name = "toolStripMenuItem70";
            this.toolStripMenuItem70.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem70.Tag = "CleanOutput";
            this.toolStripMenuItem70.Text = "Clean Output";
            this.toolStripMenuItem70.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator37
            // 
            this.toolStripSeparator37.Name = "toolStripSeparator37";
            this.toolStripSeparator37.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem139
            // 
            this.toolStripMenuItem139.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.toolStripMenuItem139.Name = "toolStripMenuItem139";
            this.toolStripMenuItem139.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStripMenuItem139.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem139.Tag = "Deploy";
            this.toolStripMenuItem139.Text = "Deploy Project";
            this.toolStripMenuItem139.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator81
            // 
            this.toolStripSeparator81.Name = "toolStripSeparator81";
            this.toolStripSeparator81.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem96
            // 
            this.toolStripMenuItem96.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem96.Name = "toolStripMenuItem96";
            this.toolStripMenuItem96.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem96.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem96.Tag = "Find";
            this.toolStripMenuItem96.Text = "Find";
            this.toolStripMenuItem96.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem97
            // 
            this.toolStripMenuItem97.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem97.Name = "toolStripMenuItem97";
            this.toolStripMenuItem97.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem97.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem97.Tag = "GotoObject";
            this.toolStripMenuItem97.Text = "Goto Object";
            this.toolStripMenuItem97.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator60
            // 
            this.toolStripSeparator60.Name = "toolStripSeparator60";
            this.toolStripSeparator60.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripSeparator77
            // 
            this.toolStripSeparator77.Name = "toolStripSeparator77";
            this.toolStripSeparator77.Size = new System.Drawing.Size(310, 6);
            this.toolStripSeparator77.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem134
            // 
            this.toolStripMenuItem134.Checked = true;
            this.toolStripMenuItem134.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem134.Name = "toolStripMenuItem134";
            this.toolStripMenuItem134.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem134.Tag = "EnableTooltips";
            this.toolStripMenuItem134.Text = "Enable Tooltips";
            this.toolStripMenuItem134.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator48
            // 
            this.toolStripSeparator48.Name = "toolStripSeparator48";
            this.toolStripSeparator48.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem73
            // 
            this.toolStripMenuItem73.Name = "toolStripMenuItem73";
            this.toolStripMenuItem73.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem73.Tag = "CollapseAll";
            this.toolStripMenuItem73.Text = "Collapse All";
            this.toolStripMenuItem73.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem72
            // 
            this.toolStripMenuItem72.Name = "toolStripMenuItem72";
            this.toolStripMenuItem72.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem72.Tag = "CollapseAllButThis";
            this.toolStripMenuItem72.Text = "Collapse All But This";
            this.toolStripMenuItem72.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSAttributes
            // 
            this.contextMSAttributes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem68,
            this.toolStripMenuItemEditAttribute,
            this.toolStripMenuItem58,
            this.toolStripMenuItem74,
            this.toolStripSeparator38,
            this.toolStripMenuItem76,
            this.toolStripMenuItem77,
            this.toolStripSeparator40,
            this.toolStripMenuItem140,
            this.toolStripSeparator82,
            this.toolStripMenuItem98,
            this.toolStripMenuItem99,
            this.toolStripSeparator61,
            this.toolStripMenuItem110,
            this.toolStripSeparator78,
            this.toolStripMenuItem135,
            this.toolStripSeparator49,
            this.toolStripMenuItem80,
            this.toolStripMenuItem79});
            this.contextMSAttributes.Name = "contextTreeMenuStrip";
            this.contextMSAttributes.Size = new System.Drawing.Size(314, 508);
            this.contextMSAttributes.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem68
            // 
            this.toolStripMenuItem68.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.EditCopy;
            this.toolStripMenuItem68.Name = "toolStripMenuItem68";
            this.toolStripMenuItem68.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem68.Tag = "Copy";
            this.toolStripMenuItem68.Text = "Copy";
            this.toolStripMenuItem68.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItemEditAttribute
            // 
            this.toolStripMenuItemEditAttribute.Name = "toolStripMenuItemEditAttribute";
            this.toolStripMenuItemEditAttribute.ShortcutKeyDisplayString = "Enter";
            this.toolStripMenuItemEditAttribute.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItemEditAttribute.Tag = "Edit";
            this.toolStripMenuItemEditAttribute.Text = "Edit";
            this.toolStripMenuItemEditAttribute.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem58
            // 
            this.toolStripMenuItem58.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddEvent;
            this.toolStripMenuItem58.Name = "toolStripMenuItem58";
            this.toolStripMenuItem58.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem58.Tag = "AddEvent";
            this.toolStripMenuItem58.Text = "Add Event";
            this.toolStripMenuItem58.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem74
            // 
            this.toolStripMenuItem74.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Delete;
            this.toolStripMenuItem74.Name = "toolStripMenuItem74";
            this.toolStripMenuItem74.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.toolStripMenuItem74.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem74.Tag = "RemoveObject";
            this.toolStripMenuItem74.Text = "Remove Object";
            this.toolStripMenuItem74.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator38
            // 
            this.toolStripSeparator38.Name = "toolStripSeparator38";
            this.toolStripSeparator38.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem76
            // 
            this.toolStripMenuItem76.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.toolStripMenuItem76.Name = "toolStripMenuItem76";
            this.toolStripMenuItem76.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.toolStripMenuItem76.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem76.Tag = "Build";
            this.toolStripMenuItem76.Text = "Build Project";
            this.toolStripMenuItem76.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem77
            // 
            this.toolStripMenuItem77.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.toolStripMenuItem77.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem77.Name = "toolStripMenuItem77";
            this.toolStripMenuItem77.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem77.Tag = "CleanOutput";
            this.toolStripMenuItem77.Text = "Clean Output";
            this.toolStripMenuItem77.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator40
            // 
            this.toolStripSeparator40.Name = "toolStripSeparator40";
            this.toolStripSeparator40.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem140
            // 
            this.toolStripMenuItem140.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.toolStripMenuItem140.Name = "toolStripMenuItem140";
            this.toolStripMenuItem140.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStripMenuItem140.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem140.Tag = "Deploy";
            this.toolStripMenuItem140.Text = "Deploy Project";
            this.toolStripMenuItem140.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator82
            // 
            this.toolStripSeparator82.Name = "toolStripSeparator82";
            this.toolStripSeparator82.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem98
            // 
            this.toolStripMenuItem98.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem98.Name = "toolStripMenuItem98";
            this.toolStripMenuItem98.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem98.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem98.Tag = "Find";
            this.toolStripMenuItem98.Text = "Find";
            this.toolStripMenuItem98.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem99
            // 
            this.toolStripMenuItem99.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem99.Name = "toolStripMenuItem99";
            this.toolStripMenuItem99.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem99.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem99.Tag = "GotoObject";
            this.toolStripMenuItem99.Text = "Goto Object";
            this.toolStripMenuItem99.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator61
            // 
            this.toolStripSeparator61.Name = "toolStripSeparator61";
            this.toolStripSeparator61.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripSeparator78
            // 
            this.toolStripSeparator78.Name = "toolStripSeparator78";
            this.toolStripSeparator78.Size = new System.Drawing.Size(310, 6);
            this.toolStripSeparator78.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem135
            // 
            this.toolStripMenuItem135.Checked = true;
            this.toolStripMenuItem135.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem135.Name = "toolStripMenuItem135";
            this.toolStripMenuItem135.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem135.Tag = "EnableTooltips";
            this.toolStripMenuItem135.Text = "Enable Tooltips";
            this.toolStripMenuItem135.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator49
            // 
            this.toolStripSeparator49.Name = "toolStripSeparator49";
            this.toolStripSeparator49.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem80
            // 
            this.toolStripMenuItem80.Name = "toolStripMenuItem80";
            this.toolStripMenuItem80.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem80.Tag = "CollapseAll";
            this.toolStripMenuItem80.Text = "Collapse All";
            this.toolStripMenuItem80.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem79
            // 
            this.toolStripMenuItem79.Name = "toolStripMenuItem79";
            this.toolStripMenuItem79.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem79.Tag = "CollapseAllButThis";
            this.toolStripMenuItem79.Text = "Collapse All But This";
            this.toolStripMenuItem79.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSFolder
            // 
            this.contextMSFolder.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem113,
            this.toolStripMenuItem114,
            this.toolStripMenuItem116,
            this.toolStripMenuItem7,
            this.toolStripMenuItem117,
            this.toolStripSeparator66,
            this.toolStripMenuItem124,
            this.toolStripSeparator62,
            this.toolStripMenuItem118,
            this.toolStripSeparator63,
            this.toolStripMenuItem119,
            this.toolStripMenuItem120,
            this.toolStripSeparator64,
            this.toolStripMenuItem121,
            this.toolStripSeparator79,
            this.toolStripMenuItem136,
            this.toolStripSeparator65,
            this.toolStripMenuItem122,
            this.toolStripMenuItem123});
            this.contextMSFolder.Name = "contextTreeMenuStrip";
            this.contextMSFolder.Size = new System.Drawing.Size(376, 508);
            this.contextMSFolder.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem113
            // 
            this.toolStripMenuItem113.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewMask;
            this.toolStripMenuItem113.Name = "toolStripMenuItem113";
            this.toolStripMenuItem113.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem113.Tag = "AddMask";
            this.toolStripMenuItem113.Text = "Add Mask...";
            this.toolStripMenuItem113.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem114
            // 
            this.toolStripMenuItem114.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewCommService;
            this.toolStripMenuItem114.Name = "toolStripMenuItem114";
            this.toolStripMenuItem114.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem114.Tag = "AddCommService";
            this.toolStripMenuItem114.Text = "Add Communication Service...";
            this.toolStripMenuItem114.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem116
            // 
            this.toolStripMenuItem116.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddTagDBFile;
            this.toolStripMenuItem116.Name = "toolStripMenuItem116";
            this.toolStripMenuItem116.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem116.Tag = "Project.AddTagDB";
            this.toolStripMenuItem116.Text = "Add Tag DB File...";
            this.toolStripMenuItem116.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddFile;
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem7.Tag = "AddFiles";
            this.toolStripMenuItem7.Text = "Add Files...";
            this.toolStripMenuItem7.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem117
            // 
            this.toolStripMenuItem117.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewFolder;
            this.toolStripMenuItem117.Name = "toolStripMenuItem117";
            this.toolStripMenuItem117.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem117.Tag = "AddFolder";
            this.toolStripMenuItem117.Text = "Add Folder...";
            this.toolStripMenuItem117.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator66
            // 
            this.toolStripSeparator66.Name = "toolStripSeparator66";
            this.toolStripSeparator66.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem124
            // 
            this.toolStripMenuItem124.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Delete;
            this.toolStripMenuItem124.Name = "toolStripMenuItem124";
            this.toolStripMenuItem124.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem124.Tag = "Delete";
            this.toolStripMenuItem124.Text = "Delete Folder";
            this.toolStripMenuItem124.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator62
            // 
            this.toolStripSeparator62.Name = "toolStripSeparator62";
            this.toolStripSeparator62.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem118
            // 
            this.toolStripMenuItem118.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.toolStripMenuItem118.Name = "toolStripMenuItem118";
            this.toolStripMenuItem118.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem118.Tag = "Properties";
            this.toolStripMenuItem118.Text = "Properties";
            this.toolStripMenuItem118.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator63
            // 
            this.toolStripSeparator63.Name = "toolStripSeparator63";
            this.toolStripSeparator63.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem119
            // 
            this.toolStripMenuItem119.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem119.Name = "toolStripMenuItem119";
            this.toolStripMenuItem119.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem119.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem119.Tag = "Find";
            this.toolStripMenuItem119.Text = "Find";
            this.toolStripMenuItem119.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem120
            // 
            this.toolStripMenuItem120.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem120.Name = "toolStripMenuItem120";
            this.toolStripMenuItem120.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem120.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem120.Tag = "GotoObject";
            this.toolStripMenuItem120.Text = "Goto Object";
            this.toolStripMenuItem120.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator64
            // 
            this.toolStripSeparator64.Name = "toolStripSeparator64";
            this.toolStripSeparator64.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripSeparator79
            // 
            this.toolStripSeparator79.Name = "toolStripSeparator79";
            this.toolStripSeparator79.Size = new System.Drawing.Size(372, 6);
            this.toolStripSeparator79.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem136
            // 
            this.toolStripMenuItem136.Checked = true;
            this.toolStripMenuItem136.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem136.Name = "toolStripMenuItem136";
            this.toolStripMenuItem136.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem136.Tag = "EnableTooltips";
            this.toolStripMenuItem136.Text = "Enable Tooltips";
            this.toolStripMenuItem136.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator65
            // 
            this.toolStripSeparator65.Name = "toolStripSeparator65";
            this.toolStripSeparator65.Size = new System.Drawing.Size(372, 6);
            // 
            // toolStripMenuItem122
            // 
            this.toolStripMenuItem122.Name = "toolStripMenuItem122";
            this.toolStripMenuItem122.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem122.Tag = "CollapseAll";
            this.toolStripMenuItem122.Text = "Collapse All";
            this.toolStripMenuItem122.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem123
            // 
            this.toolStripMenuItem123.Name = "toolStripMenuItem123";
            this.toolStripMenuItem123.Size = new System.Drawing.Size(375, 36);
            this.toolStripMenuItem123.Tag = "CollapseAllButThis";
            this.toolStripMenuItem123.Text = "Collapse All But This";
            this.toolStripMenuItem123.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolTipNativeObject
            // 
            this._toolTipNativeObject.OwnerDraw = true;
            this._toolTipNativeObject.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.ToolTipTreeDraw);
            this._toolTipNativeObject.Popup += new System.Windows.Forms.PopupEventHandler(this.ToolTipTreePopup);
            // 
            // _treeView
            // 
            this._treeView.AllowDrop = true;
            this._treeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this._treeView.BackColor = System.Drawing.SystemColors.Window;
            this._treeView.Columns.Add(this.treeColumnType);
            this._treeView.Columns.Add(this.treeColumnName);
            this._treeView.Columns.Add(this.treeColumnObjectID);
            this._treeView.Columns.Add(this.treeColumnSize);
            this._treeView.Columns.Add(this.treeColumnPosition);
            this._treeView.DefaultToolTipProvider = null;
            this._treeView.DragDropMarkColor = System.Drawing.Color.Black;
            this._treeView.FullRowSelect = true;
            this._treeView.KeepNodesExpanded = true;
            this._treeView.LineColor = System.Drawing.SystemColors.ControlDark;
            this._treeView.LoadOnDemand = true;
            this._treeView.Location = new System.Drawing.Point(0, 0);
            this._treeView.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this._treeView.Model = null;
            this._treeView.Name = "_treeView";
            this._treeView.NodeControls.Add(this._nodeImage);
            this._treeView.NodeControls.Add(this._nodeType);
            this._treeView.NodeControls.Add(this._nodeName);
            this._treeView.NodeControls.Add(this._nodeObjectID);
            this._treeView.NodeControls.Add(this._nodeSize);
            this._treeView.NodeControls.Add(this._nodePosition);
            this._treeView.ScrollPosition = new System.Drawing.Point(0, 0);
            this._treeView.SelectedNode = null;
            this._treeView.ShowBookmarks = true;
            this._treeView.Size = new System.Drawing.Size(750, 517);
            this._treeView.TabIndex = 0;
            this._toolTipNativeObject.SetToolTip(this._treeView, "toolTipTree");
            this._treeView.UseColumns = true;
            this._treeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnItemDrag);
            this._treeView.NodeMouseClick += new System.EventHandler<Solnolia.Controls.UserControls.TreeListView.Tree.TreeNodeAdvMouseEventArgs>(this.TreeViewNodeMouseClick);
            this._treeView.NodeMouseDoubleClick += new System.EventHandler<Solnolia.Controls.UserControls.TreeListView.Tree.TreeNodeAdvMouseEventArgs>(this.TreeViewNodeMouseDoubleClick);
            this._treeView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            this._treeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this._treeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this._treeView.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
            this._treeView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
            this._treeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            this._treeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            // 
            // treeColumnType
            // 
            this.treeColumnType.Header = "Type";
            this.treeColumnType.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnType.TooltipText = null;
            this.treeColumnType.Width = 200;
            // 
            // treeColumnName
            // 
            this.treeColumnName.Header = "Name";
            this.treeColumnName.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnName.TooltipText = null;
            this.treeColumnName.Width = 100;
            // 
            // treeColumnObjectID
            // 
            this.treeColumnObjectID.Header = "Object ID";
            this.treeColumnObjectID.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnObjectID.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.treeColumnObjectID.TooltipText = null;
            this.treeColumnObjectID.Width = 75;
            // 
            // treeColumnSize
            // 
            this.treeColumnSize.Header = "Size";
            this.treeColumnSize.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.treeColumnSize.TooltipText = null;
            // 
            // treeColumnPosition
            // 
            this.treeColumnPosition.Header = "Position";
            this.treeColumnPosition.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnPosition.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.treeColumnPosition.TooltipText = null;
            // 
            // _nodeImage
            // 
            this._nodeImage.DataPropertyName = "Icon";
            this._nodeImage.FixedSize = false;
            this._nodeImage.LeftMargin = 1;
            this._nodeImage.ParentColumn = this.treeColumnType;
            this._nodeImage.VirtualMode = true;
            // 
            // _nodeType
            // 
            this._nodeType.DataPropertyName = "VisuName";
            this._nodeType.FixedSize = false;
            this._nodeType.IncrementalSearchEnabled = true;
            this._nodeType.LeftMargin = 3;
            this._nodeType.ParentColumn = this.treeColumnType;
            this._nodeType.VirtualMode = true;
            // 
            // _nodeName
            // 
            this._nodeName.DataPropertyName = "ObjectName";
            this._nodeName.FixedSize = false;
            this._nodeName.IncrementalSearchEnabled = true;
            this._nodeName.LeftMargin = 3;
            this._nodeName.ParentColumn = this.treeColumnName;
            this._nodeName.VirtualMode = true;
            // 
            // _nodeObjectID
            // 
            this._nodeObjectID.DataPropertyName = "ObjectID";
            this._nodeObjectID.FixedSize = false;
            this._nodeObjectID.IncrementalSearchEnabled = true;
            this._nodeObjectID.LeftMargin = 3;
            this._nodeObjectID.ParentColumn = this.treeColumnObjectID;
            this._nodeObjectID.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._nodeObjectID.VirtualMode = true;
            // 
            // _nodeSize
            // 
            this._nodeSize.DataPropertyName = "ObjectSize";
            this._nodeSize.EditEnabled = false;
            this._nodeSize.FixedSize = false;
            this._nodeSize.IncrementalSearchEnabled = true;
            this._nodeSize.LeftMargin = 3;
            this._nodeSize.ParentColumn = this.treeColumnSize;
            this._nodeSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _nodePosition
            // 
            this._nodePosition.DataPropertyName = "ObjectPosition";
            this._nodePosition.EditEnabled = false;
            this._nodePosition.FixedSize = false;
            this._nodePosition.IncrementalSearchEnabled = true;
            this._nodePosition.LeftMargin = 3;
            this._nodePosition.ParentColumn = this.treeColumnPosition;
            this._nodePosition.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // contextMSOtherFile
            // 
            this.contextMSOtherFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem67,
            this.toolStripMenuItem150,
            this.toolStripMenuItem115,
            this.toolStripSeparator85,
            this.toolStripMenuItem142,
            this.toolStripMenuItem143,
            this.toolStripSeparator87,
            this.toolStripMenuItem144,
            this.toolStripSeparator104,
            this.toolStripMenuItem145,
            this.toolStripSeparator88,
            this.toolStripMenuItem146,
            this.toolStripMenuItem147,
            this.toolStripSeparator89,
            this.toolStripMenuItem148,
            this.toolStripSeparator90,
            this.toolStripMenuItem149,
            this.toolStripSeparator103,
            this.toolStripMenuItem23,
            this.collapseAllButthisToolStripMenuItem});
            this.contextMSOtherFile.Name = "contextMenuStrip1";
            this.contextMSOtherFile.Size = new System.Drawing.Size(314, 514);
            this.contextMSOtherFile.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem67
            // 
            this.toolStripMenuItem67.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem67.Name = "toolStripMenuItem67";
            this.toolStripMenuItem67.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.toolStripMenuItem67.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem67.Tag = "Open";
            this.toolStripMenuItem67.Text = "Open";
            this.toolStripMenuItem67.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem150
            // 
            this.toolStripMenuItem150.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Edit;
            this.toolStripMenuItem150.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem150.Name = "toolStripMenuItem150";
            this.toolStripMenuItem150.ShortcutKeyDisplayString = "Enter";
            this.toolStripMenuItem150.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem150.Tag = "Edit";
            this.toolStripMenuItem150.Text = "Edit";
            this.toolStripMenuItem150.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem115
            // 
            this.toolStripMenuItem115.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Delete;
            this.toolStripMenuItem115.Name = "toolStripMenuItem115";
            this.toolStripMenuItem115.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.toolStripMenuItem115.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem115.Tag = "Delete";
            this.toolStripMenuItem115.Text = "Delete";
            this.toolStripMenuItem115.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator85
            // 
            this.toolStripSeparator85.Name = "toolStripSeparator85";
            this.toolStripSeparator85.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem142
            // 
            this.toolStripMenuItem142.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.toolStripMenuItem142.Name = "toolStripMenuItem142";
            this.toolStripMenuItem142.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.toolStripMenuItem142.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem142.Tag = "Build";
            this.toolStripMenuItem142.Text = "Build Project";
            this.toolStripMenuItem142.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem143
            // 
            this.toolStripMenuItem143.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.toolStripMenuItem143.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem143.Name = "toolStripMenuItem143";
            this.toolStripMenuItem143.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem143.Tag = "CleanOutput";
            this.toolStripMenuItem143.Text = "Clean Output";
            this.toolStripMenuItem143.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator87
            // 
            this.toolStripSeparator87.Name = "toolStripSeparator87";
            this.toolStripSeparator87.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem144
            // 
            this.toolStripMenuItem144.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.toolStripMenuItem144.Name = "toolStripMenuItem144";
            this.toolStripMenuItem144.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStripMenuItem144.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem144.Tag = "Deploy";
            this.toolStripMenuItem144.Text = "Deploy Project";
            this.toolStripMenuItem144.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator104
            // 
            this.toolStripSeparator104.Name = "toolStripSeparator104";
            this.toolStripSeparator104.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem145
            // 
            this.toolStripMenuItem145.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.toolStripMenuItem145.Name = "toolStripMenuItem145";
            this.toolStripMenuItem145.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem145.Tag = "Properties";
            this.toolStripMenuItem145.Text = "Properties";
            this.toolStripMenuItem145.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator88
            // 
            this.toolStripSeparator88.Name = "toolStripSeparator88";
            this.toolStripSeparator88.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem146
            // 
            this.toolStripMenuItem146.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem146.Name = "toolStripMenuItem146";
            this.toolStripMenuItem146.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem146.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem146.Tag = "Find";
            this.toolStripMenuItem146.Text = "Find";
            this.toolStripMenuItem146.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem147
            // 
            this.toolStripMenuItem147.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem147.Name = "toolStripMenuItem147";
            this.toolStripMenuItem147.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem147.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem147.Tag = "GotoObject";
            this.toolStripMenuItem147.Text = "Goto Object";
            this.toolStripMenuItem147.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator89
            // 
            this.toolStripSeparator89.Name = "toolStripSeparator89";
            this.toolStripSeparator89.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripSeparator90
            // 
            this.toolStripSeparator90.Name = "toolStripSeparator90";
            this.toolStripSeparator90.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem149
            // 
            this.toolStripMenuItem149.Checked = true;
            this.toolStripMenuItem149.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem149.Name = "toolStripMenuItem149";
            this.toolStripMenuItem149.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem149.Tag = "EnableTooltips";
            this.toolStripMenuItem149.Text = "Enable Tooltips";
            this.toolStripMenuItem149.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator103
            // 
            this.toolStripSeparator103.Name = "toolStripSeparator103";
            this.toolStripSeparator103.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem23
            // 
            this.toolStripMenuItem23.Name = "toolStripMenuItem23";
            this.toolStripMenuItem23.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem23.Tag = "CollapseAll";
            this.toolStripMenuItem23.Text = "Collapse All";
            this.toolStripMenuItem23.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // collapseAllButthisToolStripMenuItem
            // 
            this.collapseAllButthisToolStripMenuItem.Name = "collapseAllButthisToolStripMenuItem";
            this.collapseAllButthisToolStripMenuItem.Size = new System.Drawing.Size(313, 36);
            this.collapseAllButthisToolStripMenuItem.Tag = "CollapseAllButThis";
            this.collapseAllButthisToolStripMenuItem.Text = "Collapse All But &This";
            this.collapseAllButthisToolStripMenuItem.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSResourcesFolder
            // 
            this.contextMSResourcesFolder.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem156,
            this.toolStripSeparator91,
            this.toolStripMenuItem162,
            this.toolStripSeparator92,
            this.toolStripMenuItem163,
            this.toolStripSeparator93,
            this.toolStripMenuItem164,
            this.toolStripMenuItem165,
            this.toolStripSeparator94,
            this.toolStripMenuItem166,
            this.toolStripSeparator95,
            this.toolStripMenuItem167,
            this.toolStripMenuItem168});
            this.contextMSResourcesFolder.Name = "contextTreeMenuStrip";
            this.contextMSResourcesFolder.Size = new System.Drawing.Size(284, 322);
            this.contextMSResourcesFolder.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem156
            // 
            this.toolStripMenuItem156.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewResource;
            this.toolStripMenuItem156.Name = "toolStripMenuItem156";
            this.toolStripMenuItem156.Size = new System.Drawing.Size(283, 36);
            this.toolStripMenuItem156.Tag = "AddResource";
            this.toolStripMenuItem156.Text = "Add Resource...";
            this.toolStripMenuItem156.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator91
            // 
            this.toolStripSeparator91.Name = "toolStripSeparator91";
            this.toolStripSeparator91.Size = new System.Drawing.Size(280, 6);
            // 
            // toolStripMenuItem162
            // 
            this.toolStripMenuItem162.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.toolStripMenuItem162.Name = "toolStripMenuItem162";
            this.toolStripMenuItem162.Size = new System.Drawing.Size(283, 36);
            this.toolStripMenuItem162.Tag = "Properties";
            this.toolStripMenuItem162.Text = "&Properties";
            this.toolStripMenuItem162.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator92
            // 
            this.toolStripSeparator92.Name = "toolStripSeparator92";
            this.toolStripSeparator92.Size = new System.Drawing.Size(280, 6);
            // 
            // toolStripMenuItem163
            // 
            this.toolStripMenuItem163.Checked = true;
            this.toolStripMenuItem163.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem163.Name = "toolStripMenuItem163";
            this.toolStripMenuItem163.Size = new System.Drawing.Size(283, 36);
            this.toolStripMenuItem163.Tag = "EnableTooltips";
            this.toolStripMenuItem163.Text = "&Enable Tooltips";
            this.toolStripMenuItem163.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator93
            // 
            this.toolStripSeparator93.Name = "toolStripSeparator93";
            this.toolStripSeparator93.Size = new System.Drawing.Size(280, 6);
            // 
            // toolStripMenuItem164
            // 
            this.toolStripMenuItem164.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem164.Name = "toolStripMenuItem164";
            this.toolStripMenuItem164.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem164.Size = new System.Drawing.Size(283, 36);
            this.toolStripMenuItem164.Tag = "Find";
            this.toolStripMenuItem164.Text = "&Find";
            this.toolStripMenuItem164.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem165
            // 
            this.toolStripMenuItem165.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem165.Name = "toolStripMenuItem165";
            this.toolStripMenuItem165.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem165.Size = new System.Drawing.Size(283, 36);
            this.toolStripMenuItem165.Tag = "GotoObject";
            this.toolStripMenuItem165.Text = "&Goto Object";
            this.toolStripMenuItem165.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator94
            // 
            this.toolStripSeparator94.Name = "toolStripSeparator94";
            this.toolStripSeparator94.Size = new System.Drawing.Size(280, 6);
            // 
            // toolStripSeparator95
            // 
            this.toolStripSeparator95.Name = "toolStripSeparator95";
            this.toolStripSeparator95.Size = new System.Drawing.Size(280, 6);
            // 
            // toolStripMenuItem167
            // 
            this.toolStripMenuItem167.Name = "toolStripMenuItem167";
            this.toolStripMenuItem167.Size = new System.Drawing.Size(283, 36);
            this.toolStripMenuItem167.Tag = "CollapseAll";
            this.toolStripMenuItem167.Text = "&Collapse All";
            this.toolStripMenuItem167.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem168
            // 
            this.toolStripMenuItem168.Name = "toolStripMenuItem168";
            this.toolStripMenuItem168.Size = new System.Drawing.Size(283, 36);
            this.toolStripMenuItem168.Tag = "CollapseAllButThis";
            this.toolStripMenuItem168.Text = "Collapse All &but this";
            this.toolStripMenuItem168.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSImageFile
            // 
            this.contextMSImageFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem152,
            this.toolStripSeparator27,
            this.toolStripMenuItem153,
            this.toolStripMenuItem154,
            this.toolStripSeparator84,
            this.toolStripMenuItem155,
            this.toolStripSeparator13,
            this.toolStripMenuItem157,
            this.toolStripSeparator86,
            this.toolStripMenuItem158,
            this.toolStripMenuItem159,
            this.toolStripSeparator96,
            this.toolStripMenuItem160,
            this.toolStripSeparator97,
            this.toolStripMenuItem161,
            this.toolStripSeparator42,
            this.toolStripMenuItem22,
            this.collapseAllButThisToolStripMenuItem1});
            this.contextMSImageFile.Name = "contextMenuStrip1";
            this.contextMSImageFile.Size = new System.Drawing.Size(314, 442);
            this.contextMSImageFile.Tag = "CollapseAllButThis";
            this.contextMSImageFile.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem152
            // 
            this.toolStripMenuItem152.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Delete;
            this.toolStripMenuItem152.Name = "toolStripMenuItem152";
            this.toolStripMenuItem152.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.toolStripMenuItem152.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem152.Tag = "Delete";
            this.toolStripMenuItem152.Text = "Delete";
            this.toolStripMenuItem152.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator27
            // 
            this.toolStripSeparator27.Name = "toolStripSeparator27";
            this.toolStripSeparator27.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem153
            // 
            this.toolStripMenuItem153.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.toolStripMenuItem153.Name = "toolStripMenuItem153";
            this.toolStripMenuItem153.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.toolStripMenuItem153.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem153.Tag = "Build";
            this.toolStripMenuItem153.Text = "Build project";
            this.toolStripMenuItem153.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem154
            // 
            this.toolStripMenuItem154.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.toolStripMenuItem154.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem154.Name = "toolStripMenuItem154";
            this.toolStripMenuItem154.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem154.Tag = "CleanOutput";
            this.toolStripMenuItem154.Text = "Clean Output";
            this.toolStripMenuItem154.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator84
            // 
            this.toolStripSeparator84.Name = "toolStripSeparator84";
            this.toolStripSeparator84.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem155
            // 
            this.toolStripMenuItem155.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.toolStripMenuItem155.Name = "toolStripMenuItem155";
            this.toolStripMenuItem155.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStripMenuItem155.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem155.Tag = "Deploy";
            this.toolStripMenuItem155.Text = "Deploy project";
            this.toolStripMenuItem155.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem157
            // 
            this.toolStripMenuItem157.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.toolStripMenuItem157.Name = "toolStripMenuItem157";
            this.toolStripMenuItem157.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem157.Tag = "Properties";
            this.toolStripMenuItem157.Text = "Properties";
            this.toolStripMenuItem157.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator86
            // 
            this.toolStripSeparator86.Name = "toolStripSeparator86";
            this.toolStripSeparator86.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem158
            // 
            this.toolStripMenuItem158.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem158.Name = "toolStripMenuItem158";
            this.toolStripMenuItem158.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem158.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem158.Tag = "Find";
            this.toolStripMenuItem158.Text = "Find";
            this.toolStripMenuItem158.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem159
            // 
            this.toolStripMenuItem159.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem159.Name = "toolStripMenuItem159";
            this.toolStripMenuItem159.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem159.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem159.Tag = "GotoObject";
            this.toolStripMenuItem159.Text = "Goto Object";
            this.toolStripMenuItem159.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator96
            // 
            this.toolStripSeparator96.Name = "toolStripSeparator96";
            this.toolStripSeparator96.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripSeparator97
            // 
            this.toolStripSeparator97.Name = "toolStripSeparator97";
            this.toolStripSeparator97.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem161
            // 
            this.toolStripMenuItem161.Checked = true;
            this.toolStripMenuItem161.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem161.Name = "toolStripMenuItem161";
            this.toolStripMenuItem161.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem161.Tag = "EnableTooltips";
            this.toolStripMenuItem161.Text = "Enable Tooltips";
            this.toolStripMenuItem161.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator42
            // 
            this.toolStripSeparator42.Name = "toolStripSeparator42";
            this.toolStripSeparator42.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem22
            // 
            this.toolStripMenuItem22.Name = "toolStripMenuItem22";
            this.toolStripMenuItem22.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem22.Tag = "CollapseAll";
            this.toolStripMenuItem22.Text = "Collapse All";
            this.toolStripMenuItem22.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // collapseAllButThisToolStripMenuItem1
            // 
            this.collapseAllButThisToolStripMenuItem1.Name = "collapseAllButThisToolStripMenuItem1";
            this.collapseAllButThisToolStripMenuItem1.Size = new System.Drawing.Size(313, 36);
            this.collapseAllButThisToolStripMenuItem1.Tag = "CollapseAllButThis";
            this.collapseAllButThisToolStripMenuItem1.Text = "Collapse All But &This";
            this.collapseAllButThisToolStripMenuItem1.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _contextMSResourceLanguage
            // 
            this._contextMSResourceLanguage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripMenuItemSetAsActiveResourceLagnguage,
            this.__toolStripMenuItemDeleteResourceLanguage,
            this.toolStripSeparator15,
            this.toolStripMenuItem20,
            this.toolStripMenuItem21,
            this.toolStripSeparator102,
            this.toolStripMenuItem1,
            this.toolStripSeparator98,
            this.toolStripMenuItem12,
            this.toolStripSeparator99,
            this.toolStripMenuItem16});
            this._contextMSResourceLanguage.Name = "_contextMSResourceLanguages";
            this._contextMSResourceLanguage.Size = new System.Drawing.Size(314, 280);
            this._contextMSResourceLanguage.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // _toolStripMenuItemSetAsActiveResourceLagnguage
            // 
            this._toolStripMenuItemSetAsActiveResourceLagnguage.CheckOnClick = true;
            this._toolStripMenuItemSetAsActiveResourceLagnguage.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.LanguageActive;
            this._toolStripMenuItemSetAsActiveResourceLagnguage.Name = "_toolStripMenuItemSetAsActiveResourceLagnguage";
            this._toolStripMenuItemSetAsActiveResourceLagnguage.Size = new System.Drawing.Size(313, 36);
            this._toolStripMenuItemSetAsActiveResourceLagnguage.Tag = "SetAsActiveProjectLanguage";
            this._toolStripMenuItemSetAsActiveResourceLagnguage.Text = "Set as Active Language";
            this._toolStripMenuItemSetAsActiveResourceLagnguage.ToolTipText = "Set as Active Language";
            this._toolStripMenuItemSetAsActiveResourceLagnguage.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // __toolStripMenuItemDeleteResourceLanguage
            // 
            this.__toolStripMenuItemDeleteResourceLanguage.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.LanguageDelete;
            this.__toolStripMenuItemDeleteResourceLanguage.Name = "__toolStripMenuItemDeleteResourceLanguage";
            this.__toolStripMenuItemDeleteResourceLanguage.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.__toolStripMenuItemDeleteResourceLanguage.Size = new System.Drawing.Size(313, 36);
            this.__toolStripMenuItemDeleteResourceLanguage.Tag = "Delete";
            this.__toolStripMenuItemDeleteResourceLanguage.Text = "Delete Language";
            this.__toolStripMenuItemDeleteResourceLanguage.ToolTipText = "Delete Language";
            this.__toolStripMenuItemDeleteResourceLanguage.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem20
            // 
            this.toolStripMenuItem20.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem20.Name = "toolStripMenuItem20";
            this.toolStripMenuItem20.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem20.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem20.Tag = "Find";
            this.toolStripMenuItem20.Text = "Find";
            this.toolStripMenuItem20.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem21
            // 
            this.toolStripMenuItem21.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem21.Name = "toolStripMenuItem21";
            this.toolStripMenuItem21.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem21.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem21.Tag = "GotoObject";
            this.toolStripMenuItem21.Text = "Goto Object";
            this.toolStripMenuItem21.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator102
            // 
            this.toolStripSeparator102.Name = "toolStripSeparator102";
            this.toolStripSeparator102.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripSeparator98
            // 
            this.toolStripSeparator98.Name = "toolStripSeparator98";
            this.toolStripSeparator98.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.Checked = true;
            this.toolStripMenuItem12.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem12.Tag = "EnableTooltips";
            this.toolStripMenuItem12.Text = "Enable Tooltips";
            this.toolStripMenuItem12.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator99
            // 
            this.toolStripSeparator99.Name = "toolStripSeparator99";
            this.toolStripSeparator99.Size = new System.Drawing.Size(310, 6);
            // 
            // toolStripMenuItem16
            // 
            this.toolStripMenuItem16.Name = "toolStripMenuItem16";
            this.toolStripMenuItem16.Size = new System.Drawing.Size(313, 36);
            this.toolStripMenuItem16.Tag = "CollapseAll";
            this.toolStripMenuItem16.Text = "Collapse All";
            this.toolStripMenuItem16.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _contextMSResourceLanguages
            // 
            this._contextMSResourceLanguages.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripMenuItemAddProjectLanguage,
            this._toolStripMenuItemDeleteProjectLanguage,
            this._toolStripMenuItemSelectDeployLanguages,
            this.toolStripSeparator100,
            this.toolStripMenuItem18,
            this.toolStripMenuItem19,
            this.toolStripSeparator101,
            this.toolStripMenuItem2,
            this.toolStripSeparator71,
            this.toolStripMenuItem3,
            this.toolStripSeparator56,
            this.toolStripMenuItem4,
            this.toolStripMenuItem10});
            this._contextMSResourceLanguages.Name = "_contextMSResourceLanguages";
            this._contextMSResourceLanguages.Size = new System.Drawing.Size(331, 352);
            this._contextMSResourceLanguages.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // _toolStripMenuItemAddProjectLanguage
            // 
            this._toolStripMenuItemAddProjectLanguage.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.LanguageAdd;
            this._toolStripMenuItemAddProjectLanguage.Name = "_toolStripMenuItemAddProjectLanguage";
            this._toolStripMenuItemAddProjectLanguage.Size = new System.Drawing.Size(330, 36);
            this._toolStripMenuItemAddProjectLanguage.Tag = "AddProjectLanguage";
            this._toolStripMenuItemAddProjectLanguage.Text = "Add Language...";
            this._toolStripMenuItemAddProjectLanguage.ToolTipText = "Add Language";
            this._toolStripMenuItemAddProjectLanguage.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMenuItemDeleteProjectLanguage
            // 
            this._toolStripMenuItemDeleteProjectLanguage.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.LanguageDelete;
            this._toolStripMenuItemDeleteProjectLanguage.Name = "_toolStripMenuItemDeleteProjectLanguage";
            this._toolStripMenuItemDeleteProjectLanguage.Size = new System.Drawing.Size(330, 36);
            this._toolStripMenuItemDeleteProjectLanguage.Tag = "DeleteProjectLanguage";
            this._toolStripMenuItemDeleteProjectLanguage.Text = "Delete Language...";
            this._toolStripMenuItemDeleteProjectLanguage.ToolTipText = "Delete Language";
            this._toolStripMenuItemDeleteProjectLanguage.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMenuItemSelectDeployLanguages
            // 
            this._toolStripMenuItemSelectDeployLanguages.Name = "_toolStripMenuItemSelectDeployLanguages";
            this._toolStripMenuItemSelectDeployLanguages.Size = new System.Drawing.Size(330, 36);
            this._toolStripMenuItemSelectDeployLanguages.Tag = "SelectDeployLanguages";
            this._toolStripMenuItemSelectDeployLanguages.Text = "Select Deploy Languages";
            this._toolStripMenuItemSelectDeployLanguages.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator100
            // 
            this.toolStripSeparator100.Name = "toolStripSeparator100";
            this.toolStripSeparator100.Size = new System.Drawing.Size(327, 6);
            // 
            // toolStripMenuItem18
            // 
            this.toolStripMenuItem18.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem18.Name = "toolStripMenuItem18";
            this.toolStripMenuItem18.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem18.Size = new System.Drawing.Size(330, 36);
            this.toolStripMenuItem18.Tag = "Find";
            this.toolStripMenuItem18.Text = "Find";
            this.toolStripMenuItem18.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem19
            // 
            this.toolStripMenuItem19.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem19.Name = "toolStripMenuItem19";
            this.toolStripMenuItem19.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem19.Size = new System.Drawing.Size(330, 36);
            this.toolStripMenuItem19.Tag = "GotoObject";
            this.toolStripMenuItem19.Text = "Goto Object";
            this.toolStripMenuItem19.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator101
            // 
            this.toolStripSeparator101.Name = "toolStripSeparator101";
            this.toolStripSeparator101.Size = new System.Drawing.Size(327, 6);
            // 
            // toolStripSeparator71
            // 
            this.toolStripSeparator71.Name = "toolStripSeparator71";
            this.toolStripSeparator71.Size = new System.Drawing.Size(327, 6);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Checked = true;
            this.toolStripMenuItem3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(330, 36);
            this.toolStripMenuItem3.Tag = "EnableTooltips";
            this.toolStripMenuItem3.Text = "Enable Tooltips";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator56
            // 
            this.toolStripSeparator56.Name = "toolStripSeparator56";
            this.toolStripSeparator56.Size = new System.Drawing.Size(327, 6);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(330, 36);
            this.toolStripMenuItem4.Tag = "CollapseAll";
            this.toolStripMenuItem4.Text = "Collapse All";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(330, 36);
            this.toolStripMenuItem10.Tag = "CollapseAllButThis";
            this.toolStripMenuItem10.Text = "Collapse All But This";
            this.toolStripMenuItem10.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMenuItemAddLanguage
            // 
            this._toolStripMenuItemAddLanguage.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Languages;
            this._toolStripMenuItemAddLanguage.Name = "_toolStripMenuItemAddLanguage";
            this._toolStripMenuItemAddLanguage.Size = new System.Drawing.Size(171, 22);
            this._toolStripMenuItemAddLanguage.Tag = "AddResourceLanguage";
            this._toolStripMenuItemAddLanguage.Text = "Add Language...";
            this._toolStripMenuItemAddLanguage.ToolTipText = "Add Language";
            this._toolStripMenuItemAddLanguage.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMenuItemDeleteLanguage
            // 
            this._toolStripMenuItemDeleteLanguage.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.LanguagesDelete;
            this._toolStripMenuItemDeleteLanguage.Name = "_toolStripMenuItemDeleteLanguage";
            this._toolStripMenuItemDeleteLanguage.Size = new System.Drawing.Size(171, 22);
            this._toolStripMenuItemDeleteLanguage.Tag = "DeleteResourceLanguage";
            this._toolStripMenuItemDeleteLanguage.Text = "Delete Language...";
            this._toolStripMenuItemDeleteLanguage.ToolTipText = "Delete Language";
            this._toolStripMenuItemDeleteLanguage.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMSResourceMenuItemOpen
            // 
            this._toolStripMSResourceMenuItemOpen.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripMSResourceMenuItemOpen.Image")));
            this._toolStripMSResourceMenuItemOpen.ImageTransparentColor = System.Drawing.Color.Silver;
            this._toolStripMSResourceMenuItemOpen.Name = "_toolStripMSResourceMenuItemOpen";
            this._toolStripMSResourceMenuItemOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this._toolStripMSResourceMenuItemOpen.Size = new System.Drawing.Size(401, 36);
            this._toolStripMSResourceMenuItemOpen.Tag = "Open";
            this._toolStripMSResourceMenuItemOpen.Text = "Open";
            this._toolStripMSResourceMenuItemOpen.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMSResourceMenuItemDelete
            // 
            this._toolStripMSResourceMenuItemDelete.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.ResourceDelete;
            this._toolStripMSResourceMenuItemDelete.Name = "_toolStripMSResourceMenuItemDelete";
            this._toolStripMSResourceMenuItemDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this._toolStripMSResourceMenuItemDelete.Size = new System.Drawing.Size(401, 36);
            this._toolStripMSResourceMenuItemDelete.Tag = "Delete";
            this._toolStripMSResourceMenuItemDelete.Text = "Delete";
            this._toolStripMSResourceMenuItemDelete.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMSResourceMenuItemExportResourceToCSV
            // 
            this._toolStripMSResourceMenuItemExportResourceToCSV.Name = "_toolStripMSResourceMenuItemExportResourceToCSV";
            this._toolStripMSResourceMenuItemExportResourceToCSV.Size = new System.Drawing.Size(401, 36);
            this._toolStripMSResourceMenuItemExportResourceToCSV.Tag = "ExportResourceToCSV";
            this._toolStripMSResourceMenuItemExportResourceToCSV.Text = "Export Resource To CSV";
            this._toolStripMSResourceMenuItemExportResourceToCSV.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMSResourceMenuItemImportResourceFromCSV
            // 
            this._toolStripMSResourceMenuItemImportResourceFromCSV.Name = "_toolStripMSResourceMenuItemImportResourceFromCSV";
            this._toolStripMSResourceMenuItemImportResourceFromCSV.Size = new System.Drawing.Size(401, 36);
            this._toolStripMSResourceMenuItemImportResourceFromCSV.Tag = "ImportResourceFromCSV";
            this._toolStripMSResourceMenuItemImportResourceFromCSV.Text = "Import Resource From CSV";
            this._toolStripMSResourceMenuItemImportResourceFromCSV.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(398, 6);
            // 
            // _toolStripMSResourceMenuItemProperties
            // 
            this._toolStripMSResourceMenuItemProperties.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this._toolStripMSResourceMenuItemProperties.Name = "_toolStripMSResourceMenuItemProperties";
            this._toolStripMSResourceMenuItemProperties.Size = new System.Drawing.Size(401, 36);
            this._toolStripMSResourceMenuItemProperties.Tag = "Properties";
            this._toolStripMSResourceMenuItemProperties.Text = "Properties";
            this._toolStripMSResourceMenuItemProperties.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(398, 6);
            // 
            // _toolStripMSResourceMenuItemFind
            // 
            this._toolStripMSResourceMenuItemFind.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this._toolStripMSResourceMenuItemFind.Name = "_toolStripMSResourceMenuItemFind";
            this._toolStripMSResourceMenuItemFind.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this._toolStripMSResourceMenuItemFind.Size = new System.Drawing.Size(401, 36);
            this._toolStripMSResourceMenuItemFind.Tag = "Find";
            this._toolStripMSResourceMenuItemFind.Text = "Find";
            this._toolStripMSResourceMenuItemFind.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // _toolStripMSResourceMenuItemGotoObject
            // 
            this._toolStripMSResourceMenuItemGotoObject.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this._toolStripMSResourceMenuItemGotoObject.Name = "_toolStripMSResourceMenuItemGotoObject";
            this._toolStripMSResourceMenuItemGotoObject.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this._toolStripMSResourceMenuItemGotoObject.Size = new System.Drawing.Size(401, 36);
            this._toolStripMSResourceMenuItemGotoObject.Tag = "GotoObject";
            this._toolStripMSResourceMenuItemGotoObject.Text = "Goto Object";
            this._toolStripMSResourceMenuItemGotoObject.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator41
            // 
            this.toolStripSeparator41.Name = "toolStripSeparator41";
            this.toolStripSeparator41.Size = new System.Drawing.Size(398, 6);
            // 
            // toolStripSeparator70
            // 
            this.toolStripSeparator70.Name = "toolStripSeparator70";
            this.toolStripSeparator70.Size = new System.Drawing.Size(398, 6);
            this.toolStripSeparator70.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem127
            // 
            this.toolStripMenuItem127.Checked = true;
            this.toolStripMenuItem127.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem127.Name = "toolStripMenuItem127";
            this.toolStripMenuItem127.Size = new System.Drawing.Size(401, 36);
            this.toolStripMenuItem127.Tag = "EnableTooltips";
            this.toolStripMenuItem127.Text = "Enable Tooltips";
            this.toolStripMenuItem127.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator55
            // 
            this.toolStripSeparator55.Name = "toolStripSeparator55";
            this.toolStripSeparator55.Size = new System.Drawing.Size(398, 6);
            // 
            // _toolStripMSResourceMenuItemCollapseAll
            // 
            this._toolStripMSResourceMenuItemCollapseAll.Name = "_toolStripMSResourceMenuItemCollapseAll";
            this._toolStripMSResourceMenuItemCollapseAll.Size = new System.Drawing.Size(401, 36);
            this._toolStripMSResourceMenuItemCollapseAll.Tag = "CollapseAll";
            this._toolStripMSResourceMenuItemCollapseAll.Text = "Collapse All";
            this._toolStripMSResourceMenuItemCollapseAll.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // contextMSResource
            // 
            this.contextMSResource.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripMSResourceMenuItemOpen,
            this._toolStripMSResourceMenuItemDelete,
            this._toolStripMSResourceMenuItemExportResourceToCSV,
            this._toolStripMSResourceMenuItemImportResourceFromCSV,
            this._toolStripMenuItemExchangeResourceNamespaces,
            this.toolStripSeparator8,
            this._toolStripMSResourceMenuItemProperties,
            this.toolStripSeparator14,
            this._toolStripMSResourceMenuItemFind,
            this._toolStripMSResourceMenuItemGotoObject,
            this.toolStripSeparator41,
            this._toolStripMSResourceMenuItemBookMarks,
            this.toolStripSeparator70,
            this.toolStripMenuItem127,
            this.toolStripSeparator55,
            this._toolStripMSResourceMenuItemCollapseAll,
            this.collapseAllButthisToolStripMenuItem2});
            this.contextMSResource.Name = "contextTreeMenuStrip";
            this.contextMSResource.Size = new System.Drawing.Size(402, 466);
            this.contextMSResource.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // _toolStripMenuItemExchangeResourceNamespaces
            // 
            this._toolStripMenuItemExchangeResourceNamespaces.Name = "_toolStripMenuItemExchangeResourceNamespaces";
            this._toolStripMenuItemExchangeResourceNamespaces.Size = new System.Drawing.Size(401, 36);
            this._toolStripMenuItemExchangeResourceNamespaces.Tag = "ExchangeResourceNamespaces";
            this._toolStripMenuItemExchangeResourceNamespaces.Text = "Exchange Resource Namespaces";
            this._toolStripMenuItemExchangeResourceNamespaces.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // collapseAllButthisToolStripMenuItem2
            // 
            this.collapseAllButthisToolStripMenuItem2.Name = "collapseAllButthisToolStripMenuItem2";
            this.collapseAllButthisToolStripMenuItem2.Size = new System.Drawing.Size(401, 36);
            this.collapseAllButthisToolStripMenuItem2.Tag = "CollapseAllButThis";
            this.collapseAllButthisToolStripMenuItem2.Text = "Collapse All But &This";
            this.collapseAllButthisToolStripMenuItem2.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem17
            // 
            this.toolStripMenuItem17.Name = "toolStripMenuItem17";
            this.toolStripMenuItem17.Size = new System.Drawing.Size(205, 22);
            this.toolStripMenuItem17.Tag = "CollapseAllButThis";
            this.toolStripMenuItem17.Text = "Collapse All But This";
            // 
            // contextMSMaskMultiDisplay
            // 
            this.contextMSMaskMultiDisplay.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem24,
            this.toolStripMenuItem173,
            this.toolStripMenuItem25,
            this.toolStripMenuItem39,
            this.toolStripSeparator105,
            this.toolStripMenuItem82,
            this.toolStripMenuItem83,
            this.toolStripSeparator106,
            this.toolStripMenuItem84,
            this.toolStripMenuItem85,
            this.toolStripSeparator107,
            this.toolStripMenuItem104,
            this.toolStripSeparator108,
            this.toolStripMenuItem105,
            this.toolStripSeparator109,
            this.toolStripMenuItem128,
            this.toolStripMenuItem151,
            this.toolStripSeparator110,
            this.toolStripMenuItem169,
            this.toolStripSeparator111,
            this.toolStripMenuItem170,
            this.toolStripSeparator112,
            this.toolStripMenuItem171,
            this.toolStripMenuItem172});
            this.contextMSMaskMultiDisplay.Name = "contextTreeMenuStrip";
            this.contextMSMaskMultiDisplay.Size = new System.Drawing.Size(475, 628);
            this.contextMSMaskMultiDisplay.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // toolStripMenuItem24
            // 
            this.toolStripMenuItem24.Name = "toolStripMenuItem24";
            this.toolStripMenuItem24.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.toolStripMenuItem24.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem24.Tag = "Open";
            this.toolStripMenuItem24.Text = "Open";
            this.toolStripMenuItem24.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem173
            // 
            this.toolStripMenuItem173.Name = "toolStripMenuItem173";
            this.toolStripMenuItem173.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem173.Tag = "SetActiveMask";
            this.toolStripMenuItem173.Text = "Set As Active Mask For Default Display";
            this.toolStripMenuItem173.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem25
            // 
            this.toolStripMenuItem25.Name = "toolStripMenuItem25";
            this.toolStripMenuItem25.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem25.Tag = "SetActiveExtendedMask";
            this.toolStripMenuItem25.Text = "Set As Active Mask For Extended Display";
            this.toolStripMenuItem25.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem39
            // 
            this.toolStripMenuItem39.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Delete;
            this.toolStripMenuItem39.Name = "toolStripMenuItem39";
            this.toolStripMenuItem39.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.toolStripMenuItem39.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem39.Tag = "Delete";
            this.toolStripMenuItem39.Text = "Delete Mask";
            this.toolStripMenuItem39.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator105
            // 
            this.toolStripSeparator105.Name = "toolStripSeparator105";
            this.toolStripSeparator105.Size = new System.Drawing.Size(471, 6);
            this.toolStripSeparator105.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem82
            // 
            this.toolStripMenuItem82.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewCommService;
            this.toolStripMenuItem82.Name = "toolStripMenuItem82";
            this.toolStripMenuItem82.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem82.Tag = "AddCommService";
            this.toolStripMenuItem82.Text = "Add Communication Service...";
            this.toolStripMenuItem82.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem83
            // 
            this.toolStripMenuItem83.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddEvent;
            this.toolStripMenuItem83.Name = "toolStripMenuItem83";
            this.toolStripMenuItem83.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem83.Tag = "AddEvent";
            this.toolStripMenuItem83.Text = "Add Event";
            this.toolStripMenuItem83.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator106
            // 
            this.toolStripSeparator106.Name = "toolStripSeparator106";
            this.toolStripSeparator106.Size = new System.Drawing.Size(471, 6);
            this.toolStripSeparator106.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem84
            // 
            this.toolStripMenuItem84.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.BuildProject;
            this.toolStripMenuItem84.Name = "toolStripMenuItem84";
            this.toolStripMenuItem84.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.toolStripMenuItem84.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem84.Tag = "Build";
            this.toolStripMenuItem84.Text = "Build Project";
            this.toolStripMenuItem84.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem85
            // 
            this.toolStripMenuItem85.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Brush;
            this.toolStripMenuItem85.ImageTransparentColor = System.Drawing.Color.Silver;
            this.toolStripMenuItem85.Name = "toolStripMenuItem85";
            this.toolStripMenuItem85.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem85.Tag = "CleanOutput";
            this.toolStripMenuItem85.Text = "Clean Output";
            this.toolStripMenuItem85.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator107
            // 
            this.toolStripSeparator107.Name = "toolStripSeparator107";
            this.toolStripSeparator107.Size = new System.Drawing.Size(471, 6);
            this.toolStripSeparator107.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem104
            // 
            this.toolStripMenuItem104.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeployProject;
            this.toolStripMenuItem104.Name = "toolStripMenuItem104";
            this.toolStripMenuItem104.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStripMenuItem104.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem104.Tag = "Deploy";
            this.toolStripMenuItem104.Text = "Deploy Project";
            this.toolStripMenuItem104.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator108
            // 
            this.toolStripSeparator108.Name = "toolStripSeparator108";
            this.toolStripSeparator108.Size = new System.Drawing.Size(471, 6);
            this.toolStripSeparator108.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem105
            // 
            this.toolStripMenuItem105.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Properties;
            this.toolStripMenuItem105.Name = "toolStripMenuItem105";
            this.toolStripMenuItem105.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem105.Tag = "Properties";
            this.toolStripMenuItem105.Text = "Properties";
            this.toolStripMenuItem105.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator109
            // 
            this.toolStripSeparator109.Name = "toolStripSeparator109";
            this.toolStripSeparator109.Size = new System.Drawing.Size(471, 6);
            this.toolStripSeparator109.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem128
            // 
            this.toolStripMenuItem128.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.Find;
            this.toolStripMenuItem128.Name = "toolStripMenuItem128";
            this.toolStripMenuItem128.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem128.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem128.Tag = "Find";
            this.toolStripMenuItem128.Text = "Find";
            this.toolStripMenuItem128.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem151
            // 
            this.toolStripMenuItem151.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.GotoObject;
            this.toolStripMenuItem151.Name = "toolStripMenuItem151";
            this.toolStripMenuItem151.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.toolStripMenuItem151.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem151.Tag = "GotoObject";
            this.toolStripMenuItem151.Text = "Goto Object";
            this.toolStripMenuItem151.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator110
            // 
            this.toolStripSeparator110.Name = "toolStripSeparator110";
            this.toolStripSeparator110.Size = new System.Drawing.Size(471, 6);
            this.toolStripSeparator110.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator111
            // 
            this.toolStripSeparator111.Name = "toolStripSeparator111";
            this.toolStripSeparator111.Size = new System.Drawing.Size(471, 6);
            this.toolStripSeparator111.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem170
            // 
            this.toolStripMenuItem170.Checked = true;
            this.toolStripMenuItem170.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem170.Name = "toolStripMenuItem170";
            this.toolStripMenuItem170.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem170.Tag = "EnableTooltips";
            this.toolStripMenuItem170.Text = "Enable Tooltips";
            this.toolStripMenuItem170.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripSeparator112
            // 
            this.toolStripSeparator112.Name = "toolStripSeparator112";
            this.toolStripSeparator112.Size = new System.Drawing.Size(471, 6);
            // 
            // toolStripMenuItem171
            // 
            this.toolStripMenuItem171.Name = "toolStripMenuItem171";
            this.toolStripMenuItem171.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem171.Tag = "CollapseAll";
            this.toolStripMenuItem171.Text = "Collapse All";
            this.toolStripMenuItem171.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // toolStripMenuItem172
            // 
            this.toolStripMenuItem172.Name = "toolStripMenuItem172";
            this.toolStripMenuItem172.Size = new System.Drawing.Size(474, 36);
            this.toolStripMenuItem172.Tag = "CollapseAllButThis";
            this.toolStripMenuItem172.Text = "Collapse All But This";
            this.toolStripMenuItem172.Click += new System.EventHandler(this.OnContextMenu_Click);
            // 
            // JVWorkspaceView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._treeView);
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Name = "JVWorkspaceView";
            this.Size = new System.Drawing.Size(754, 526);
            this.contextMSWorkspace.ResumeLayout(false);
            this.contextMSBookmark.ResumeLayout(false);
            this.contextMSProject.ResumeLayout(false);
            this.contextMSVisualization.ResumeLayout(false);
            this.contextMSMask.ResumeLayout(false);
            this.contextMSCommService.ResumeLayout(false);
            this.contextMSTagDB.ResumeLayout(false);
            this.contextMSObject.ResumeLayout(false);
            this.contextMSEvent.ResumeLayout(false);
            this.contextMSMacro.ResumeLayout(false);
            this.contextMSAttributes.ResumeLayout(false);
            this.contextMSFolder.ResumeLayout(false);
            this.contextMSOtherFile.ResumeLayout(false);
            this.contextMSResourcesFolder.ResumeLayout(false);
            this.contextMSImageFile.ResumeLayout(false);
            this._contextMSResourceLanguage.ResumeLayout(false);
            this._contextMSResourceLanguages.ResumeLayout(false);
            this.contextMSResource.ResumeLayout(false);
            this.contextMSMaskMultiDisplay.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMSWorkspace;
        private System.Windows.Forms.ToolStripMenuItem contextWorkspaceAddProject;
        private System.Windows.Forms.ToolStripMenuItem contextWorkspaceImportISOFile;
        private System.Windows.Forms.ToolStripMenuItem contextRenameWorkspace;
        private System.Windows.Forms.ToolStripMenuItem contextWorkspaceOpenFolder;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem contextWorkspaceBuildAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem contextWorkspaceProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator33;
        private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gotoObjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem101;
        private System.Windows.Forms.ContextMenuStrip contextMSBookmark;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemBookmarkToggle;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemBookmarkNext;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemBookmarkPrevious;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemBookmarkClear;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem109;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator52;
        private System.Windows.Forms.ToolStripMenuItem showTooltipsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator67;
        private System.Windows.Forms.ToolStripMenuItem contextWorkspaceCollapseAll;
        private System.Windows.Forms.ToolStripMenuItem contextWorkspaceCollapseAllButThis;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem121;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem169;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem110;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem102;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem160;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem100;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem103;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem166;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem106;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem107;
        private System.Windows.Forms.ToolStripMenuItem bookmarksToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemBookMarks;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem148;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem108;
        private System.Windows.Forms.ContextMenuStrip contextMSProject;
        private System.Windows.Forms.ToolStripMenuItem contextProjectSetActiveProject;
        private System.Windows.Forms.ToolStripMenuItem contextProjectDeleteProject;
        private System.Windows.Forms.ToolStripMenuItem contextProjectSaveProject;
        private System.Windows.Forms.ToolStripMenuItem contextProjectRenameProject;
        private System.Windows.Forms.ToolStripMenuItem contextProjectOpenFolder;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem contextProjectAddMask;
        private System.Windows.Forms.ToolStripMenuItem contextProjectAddCommService;
        private System.Windows.Forms.ToolStripMenuItem contextProjectAddTagDB;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem112;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem contextProjectBuild;
        private System.Windows.Forms.ToolStripMenuItem contextProjectCleanOutput;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem contextProjectDeploy;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem contextProjectProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem75;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem48;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator35;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator68;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem125;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator53;
        private System.Windows.Forms.ToolStripMenuItem contextProjectCollapseAll;
        private System.Windows.Forms.ToolStripMenuItem contextProjectCollapseAllButThis;
        private System.Windows.Forms.ContextMenuStrip contextMSVisualization;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem111;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem13;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator39;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem81;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem78;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator69;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem126;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator54;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem15;
        private System.Windows.Forms.ContextMenuStrip contextMSMask;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem27;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem35;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem29;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem33;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem34;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem141;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator83;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem36;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem86;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem87;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator43;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator72;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem129;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator51;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem37;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem38;
        private System.Windows.Forms.ContextMenuStrip contextMSCommService;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem28;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem26;
        private System.Windows.Forms.ToolStripMenuItem setActiveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator24;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem40;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem41;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator22;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem42;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator23;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem43;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem88;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem89;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator57;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator73;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem130;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator44;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem30;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem31;
        private System.Windows.Forms.ContextMenuStrip contextMSTagDB;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem44;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator25;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem45;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem47;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator26;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem49;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem50;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator28;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem51;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem52;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator29;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem90;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem91;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator58;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator74;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem131;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator45;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem53;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem54;
        private System.Windows.Forms.ContextMenuStrip contextMSObject;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem32;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEditObject;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem46;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem57;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator30;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem55;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem56;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator32;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem137;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem92;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem93;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator46;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator75;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem132;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator50;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem59;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem60;
        private System.Windows.Forms.ContextMenuStrip contextMSEvent;
        private System.Windows.Forms.ToolStripMenuItem addMacroToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem61;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator31;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem62;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem63;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator36;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem138;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator80;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem94;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem95;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator59;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator76;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem133;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator47;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem66;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem65;
        private System.Windows.Forms.ContextMenuStrip contextMSMacro;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem64;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEditMacro;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem71;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator34;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem69;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem70;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator37;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem139;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator81;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem96;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem97;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator60;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator77;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem134;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator48;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem73;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem72;
        private System.Windows.Forms.ContextMenuStrip contextMSAttributes;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem68;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEditAttribute;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem58;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem74;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator38;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem76;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem77;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator40;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem140;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator82;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem98;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem99;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator61;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator78;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem135;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator49;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem80;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem79;
        private System.Windows.Forms.ContextMenuStrip contextMSFolder;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem113;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem114;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem116;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem117;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator66;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem124;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator62;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem118;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator63;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem119;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem120;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator64;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator79;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem136;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator65;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem122;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem123;
        private System.Windows.Forms.ToolTip _toolTipNativeObject;
        private Solnolia.Controls.UserControls.TreeListView.Tree.TreeViewAdv _treeView;
        private Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnType;
        private Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnName;
        private Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnObjectID;
        private Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnSize;
        private Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnPosition;
        private Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeStateIcon _nodeImage;
        private Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox _nodeType;
        private Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox _nodeName;
        private Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeIntegerTextBox _nodeObjectID;
        private Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox _nodeSize;
        private Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox _nodePosition;
        private System.Windows.Forms.ContextMenuStrip contextMSOtherFile;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem67;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem150;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem115;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator85;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem142;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem143;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator87;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem144;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator104;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem145;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator88;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem146;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem147;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator89;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator90;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem149;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator103;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem23;
        private System.Windows.Forms.ToolStripMenuItem collapseAllButthisToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMSResourcesFolder;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem156;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator91;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem162;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator92;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem163;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator93;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem164;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem165;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator94;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator95;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem167;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem168;
        private System.Windows.Forms.ContextMenuStrip contextMSImageFile;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem152;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator27;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem153;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem154;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator84;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem155;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem157;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator86;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem158;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem159;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator96;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator97;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem161;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator42;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem22;
        private System.Windows.Forms.ToolStripMenuItem collapseAllButThisToolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip _contextMSResourceLanguage;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemSetAsActiveResourceLagnguage;
        private System.Windows.Forms.ToolStripMenuItem __toolStripMenuItemDeleteResourceLanguage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem20;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem21;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator102;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator98;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator99;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem16;
        private System.Windows.Forms.ContextMenuStrip _contextMSResourceLanguages;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemAddProjectLanguage;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemDeleteProjectLanguage;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemSelectDeployLanguages;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator100;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem18;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem19;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator101;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator71;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator56;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemAddLanguage;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemDeleteLanguage;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemOpen;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemDelete;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemExportResourceToCSV;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemImportResourceFromCSV;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemFind;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemGotoObject;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator41;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator70;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem127;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator55;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMSResourceMenuItemCollapseAll;
        private System.Windows.Forms.ContextMenuStrip contextMSResource;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemExchangeResourceNamespaces;
        private System.Windows.Forms.ToolStripMenuItem collapseAllButthisToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem17;
        private System.Windows.Forms.ContextMenuStrip contextMSMaskMultiDisplay;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem24;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem173;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem25;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem39;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator105;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem82;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem83;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator106;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem84;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem85;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator107;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem104;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator108;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem105;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator109;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem128;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem151;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator110;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator111;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem170;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator112;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem171;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem172;
    }
}
