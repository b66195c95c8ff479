/*
 * Hosts the active project's variable table as a COM-visible WinForms control: a DevExpress grid
 * bound to VarModel.DataSource, whose rows carry an ObjectPtr column that the row handlers turn
 * back into a VariableItem through VarModel.GetVarItemFromCache. Edits, selection changes, adds
 * and removes are passed to the VariablenController singleton, which also refreshes the property
 * grid. COM callers reach the control through UpdateView, Select, ChangeProject and InitSink, and
 * the first three re-post themselves with BeginInvoke when called off the UI thread. Array and
 * struct variables with a StxTagDb source expand into a master-detail row whose detail area holds
 * only placeholder rows, with a TreeList laid over it and moved on every layout, scroll and
 * resize. Rows and detail nodes can be dragged out as an XML string, and XML dropped from a
 * data-link tree is checked against the current project and forwarded to the COM sink.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.Utils;
using DevExpress.Utils.Localization;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.VariableView;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.Controls.DevExpressExtensions.XtraGrid;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.Controls.UserControls.CustomProperty;
using Solnolia.Controls.UserControls.SelectResource;
using Solnolia.Controls.UserControls.VariableGrid;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.WinFormsDialog;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Utilities;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.Properties;

namespace Solnolia.JVWorkspaceView.VariableView
{
	/// <summary>
	/// COM registration: the class exposes only IVariableGridView (ClassInterfaceType.None), so COM
	/// clients must go through that interface's members such as UpdateView, Select, ChangeProject,
	/// InitSink, SetParentHandle, BeforeUnload and GetDragDropXML.
	/// </summary>
	[ComVisible(true)]
	[Guid("ADDB8699-322B-490C-8B47-3A772E3DD61C")]
	[ProgId("JVWorkspaceView.VariableGridView")]
	[ClassInterface(ClassInterfaceType.None)]
	public class VariableGridView : UserControl, IVariableGridView
	{
		#region Private fields
		/// <summary>
		/// Key under which this grid's layout is written to and read from the shared application
		/// layout file in ChangeProject and BeforeUnload; changing it makes previously saved
		/// layouts unreachable.
		/// </summary>
		private Guid VariableGridViewGuid
		{
			get
			{
				// A new Guid is parsed on each get, but the text is constant, so every call yields
				// the same value.
				return Guid.Parse("DC88E197-05C0-42FC-BA3F-F2524CC6F3AE");
			}
		}

		// flag for handle SelectionChanged
		private bool _bLockSelectionChanged;

		// for filter Referenced
		private bool _hideReferenced;
		/// <summary>
		/// Together with _hideReferenced, this mirrors the grid's NonColumnFilter; the
		/// HideReferenced and HideUnreferenced setters keep at most one of the two true.
		/// </summary>
		private bool _hideUnreferenced;

		// for support VM COM com gvVariables.CustomDrawCell
		// implementation, wherein it will do a sink call
		// based on the parameter passed in
		private IVariableGridViewSink _comSink;
		/// <summary>
		/// Exposes the sink set by InitSink; it stays null until a COM host calls InitSink, and the
		/// Show References paths test for that.
		/// </summary>
		public IVariableGridViewSink ComSink { get { return _comSink; } }

		/// <summary>
		/// Both properties read the singletons on each access, so this view always talks to
		/// whatever controller and model instances are current.
		/// </summary>
		protected VariablenController VarController { get { return VariablenController.Instance; } }

		public VariablenModel VarModel { get { return VariablenModel.Instance; } }
		
		/// <summary>
		/// Hit info recorded on a plain left-button press over a data row;
		/// GridViewVariablesMouseMove starts a drag from it and then clears it, so one press yields
		/// at most one drag.
		/// </summary>
		private GridHitInfo _MainViewDownHitInfo;
		/// <summary>
		/// The same drag-start record for the overlaid detail TreeList, set in
		/// TreeListVariableDetailsMouseDown and consumed in TreeListVariableDetailsMouseMove.
		/// </summary>
		private TreeListHitInfo _DetailsViewDownHitInfo;

		/// <summary>
		/// Placeholder rows handed to the grid as the child list of an expanded master row; their
		/// count only sets how tall the detail area is, while the real content is shown by the
		/// TreeList placed over it.
		/// </summary>
		private readonly BindingList<JVVarTreeNode> _fakeList = new BindingList<JVVarTreeNode>(); // will be used to fill master row.
		#endregion

		#region Ctor
		/// <summary>
		/// The order matters: the skin and localizers are set before InitializeComponent builds the
		/// controls, the controller gets this view before any project is loaded, and the grid stays
		/// hidden until ChangeProject binds a project.
		/// </summary>
		public VariableGridView()
		{
			SkinManager.Default.RegisterAssembly(typeof(JVSSkinProject).Assembly); // this line need to be here, otherwise the skin not get loaded
			UserLookAndFeel.Default.SkinName = "JVSSkin2013";

			// Registers this instance as the controller's view, so controller calls made from here
			// on can reach back into this control.
			VarController.View = this;

			// Installs fresh default localizers for the grid and editors, so captions come from
			// the library's built-in strings.
			GridLocalizer.Active = new GridLocalizer();
			Localizer.Active = new Localizer();

			InitializeComponent();

			// The embedded navigator keeps only Append and Remove (plus navigation); both are
			// routed to the controller by OnNavigator_ButtonClick.
			ControlNavigator nav = _gridControlVariables.EmbeddedNavigator;
			nav.ButtonClick += OnNavigator_ButtonClick;
			nav.Buttons.BeginUpdate();
			try
			{
				nav.Buttons.Remove.Hint = "Remove Variable(s)";
				nav.Buttons.Append.Hint = "Add new Variable";
				nav.Buttons.Edit.Visible = false;
				nav.Buttons.EndEdit.Visible = false;
				nav.Buttons.CancelEdit.Visible = false;
			}
			finally
			{
				nav.Buttons.EndUpdate();
			}

			// monitor close workspace event
			Model.Instance.OnCloseWorkspace += OnWorkspaceClosed;

			// hide controls.
			_gridControlVariables.Visible = false;

			// use the popup menu ability of DevExpress
			_gridViewVariables.PopupMenuShowing += GridViewVariablesPopupMenuShowing;

			#region register detail view(TreeList) on host view (GridView)
			// do the trick, in order to display Tree View control on Grid View(with level view mode.)
			_gridControlVariables.Controls.Add(_treeListVariableDetails);
			// The TreeList becomes a child of the grid control, so it can be positioned in grid
			// coordinates over an expanded row's detail area by UpdateTreeVisibility.
			_treeListVariableDetails.Visible = false;
			#endregion

			#region Init Popup Container control for editing hardware property in Grid View.
			// construct the EditVariableHardwareProperties control.
			var ctypHardwareProperties = new EditVariableHardwareProperties { Dock = DockStyle.Fill };

			// construct PopupControl(PopupContainerControl is sealed class.)
			var pcHardwareProperties = new PopupContainerControl();
			// The hardware popup holds exactly one EditVariableHardwareProperties; the QueryPopUp
			// and QueryResultValue handlers find it by scanning the container's controls.
			pcHardwareProperties.Controls.Add(ctypHardwareProperties);

			// wire events
			_repositoryItemPopupContainerEditHardware.QueryResultValue += PopupEditHardwareQueryResultValue;
			// QueryPopUp fills the editor from the focused variable before it opens, and
			// QueryResultValue copies the editor's result back into the cell when it closes.
			_repositoryItemPopupContainerEditHardware.QueryPopUp += PopupEditHardwareQueryPopUp;

			// other settings.
			_repositoryItemPopupContainerEditHardware.PopupControl = pcHardwareProperties;
			#endregion


			// event handle of search/filter
			_gridViewVariables.ActiveFilter.Changed += ActiveFilter_Changed;

			// wire event
			Model.Instance.ActiveProjectChanged += OnActiveProjectChanged;
		}

		/// <summary>
		/// Raised by the workspace model; ChangeProject re-posts itself to the UI thread, so this
		/// handler can be called from any thread.
		/// </summary>
		protected void OnActiveProjectChanged(JVProjectItem project)
		{
			ChangeProject(project);
		}

		/// <summary>
		/// Property-grid selection is switched off around RefreshData so the refresh does not feed
		/// a selection change to the property grid, then switched back on.
		/// </summary>
		public void RefreshGridView()
		{
			// disable PropertyGrid selection
			VarController.DisablePropertyGridSelection = true;
			_gridViewVariables.RefreshData();
			VarController.DisablePropertyGridSelection = false;
		}

		/// <summary>
		/// Before the hardware popup opens, loads the focused variable and the current project into
		/// the embedded editor; with no focused data row (for example a group row) the editor is
		/// left as it was.
		/// </summary>
		protected void PopupEditHardwareQueryPopUp(object sender, CancelEventArgs e)
		{
			var container = sender as PopupContainerEdit;
			if (container != null)
			{
				foreach (Control ctrl in container.Properties.PopupControl.Controls)
				{
					if (ctrl is EditVariableHardwareProperties)
					{
						VariableItem v = GetFocusedVariable();
						if (v == null)
						{
							break;
						}

						(ctrl as EditVariableHardwareProperties).InitDataSource(VarModel.Project, v);
						return;
					}
				}
			}
		}
		
		/// <summary>
		/// When the popup closes, takes the editor's result as the new cell value and refreshes the
		/// property grid; the first EditVariableHardwareProperties found is used.
		/// </summary>
		protected void PopupEditHardwareQueryResultValue(object sender, QueryResultValueEventArgs e)
		{
			var container = sender as PopupContainerEdit;
			if (container == null)
			{
				return;
			}

			foreach (Control ctrl in container.Properties.PopupControl.Controls)
			{
				// only one EditVariableHardwareProperties object in container.
				if ((ctrl != null) && (ctrl is EditVariableHardwareProperties))
				{
					e.Value = (ctrl as EditVariableHardwareProperties).GetResult();
					VarController.RefreshPropertyGrid();
					return;
				}
			}
		}

		/// <summary>
		/// Replaces the grid's own menu with _contextMenuStrip and enables items by context: no
		/// menu over the column header or group panel, export and the hide filters need a project
		/// with at least one row, and the row actions need a click on a row.
		/// </summary>
		protected void GridViewVariablesPopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
		{
			var gridView = sender as GridView;
			if (gridView == null)
			{
				return;
			}

			GridHitInfo hitInfo = gridView.CalcHitInfo(e.Point);
			if (hitInfo.InGroupPanel || hitInfo.InColumnPanel)
			{
				return;
			}

			// Example: a project whose data source has zero rows leaves Export and both Hide items
			// disabled, while Add New keeps its default state.
			bool bEnable = VarModel.Project != null && VarModel.DataSource != null && VarModel.DataSource.Rows.Count > 0;
			_exportToExcelxlsToolStripMenuItem.Enabled = bEnable;
			_toolStripMenuItemHideReferenced.Enabled = bEnable;
			_toolStripMenuItemHideUnreferenced.Enabled = bEnable;

			_toolStripMenuItemRemove.Enabled = false;
			_toolStripMenuItemAddHardware.Enabled = false;
			_toolStripMenuItemShowReferences.Enabled = false;
			_toolStripMenuItemShowStructure.Enabled = false;

			if (hitInfo.InRow)
			{
				// Add Hardware depends on the controller's check of the current grid selection,
				// not only on the clicked row.
				_toolStripMenuItemAddHardware.Enabled = VarController.CanAddTagDbHardwareFromSelection(_gridViewVariables);
				_toolStripMenuItemRemove.Enabled = true;
				_toolStripMenuItemShowReferences.Enabled = true;

				// descide whether show structure action
				VariableItem varItem = GetFocusedVariable();
				// Show Structure is offered only for array or struct variables whose source is a
				// StxTagDb, the same rule that decides which rows can expand in
				// GridViewVariablesMasterRowEmpty.
				if (varItem != null && varItem.SourceLocation == DataSourceLocation.StxTagDb)
				{
					if (varItem is ArrayVariableItem || varItem is StructVariableItem)
					{
						_toolStripMenuItemShowStructure.Enabled = true;
					}
				}
			}

			_contextMenuStrip.Show(gridView.GridControl, e.Point);
		}

		/// <summary>
		/// Wraps the host's window handle in a NativeWindow so it can serve as the IWin32Window
		/// owner of the grid's column customization form.
		/// </summary>
		public void SetParentHandle(IntPtr hwndParent)
		{
			// IWin32Window class can hold any object which has a window handle like Win Form, Control, Button ...
			var targetControl = new NativeWindow();
			targetControl.AssignHandle(hwndParent);
			_gridViewVariables.CustomizationFormOwner = targetControl;
		}

		/// <summary>
		/// Stores the COM callback object used for Show References and for forwarding drops; until
		/// this is called, those actions do nothing or rely on a non-null sink.
		/// </summary>
		public void InitSink(IVariableGridViewSink sink)
		{
			_comSink = sink;
		}

		/// <summary>
		/// Entry from COM for model change notifications; skipped while the environment shuts down
		/// and re-posted to the UI thread when needed. Only the VariableValueChanged hint leads to
		/// work, which asks the controller to update every variable item for the given property
		/// name.
		/// </summary>
		public void UpdateView(Guid guidProject, int[] ptrObjectList, VarUpdateHint hint, string propertyName)
		{
			if (JVEnvironment.IsShuttingDown)
			{
				return;
			}

			if (InvokeRequired)
			{
				Action<Guid, int[], VarUpdateHint, string> pd = UpdateView;
				BeginInvoke(pd, guidProject, ptrObjectList, hint, propertyName);
				return;
			}

			if (hint == VarUpdateHint.VariableValueChanged)
			{
				VarController.UpdateAllVarItem(propertyName);
			}

			return;
		}

		/// <summary>
		/// Selects the row of the variable behind a native object pointer; the call is re-posted to
		/// the UI thread when needed, and a pointer the model cannot map is ignored.
		/// </summary>
		public void Select(IntPtr ptrObject)
		{
			if (InvokeRequired)
			{
				Action<IntPtr> pd = Select;

				// since this function is trigger by .NET Editor(JVStdView.pkg)
				// so we decide the pointer inside using IntPtr as the data type.
				BeginInvoke(pd, ptrObject);
				return;
			}

			VariableItem varItem = VarModel.GetVarItemFromObjectPtr(ptrObject);
			if (varItem != null)
			{
				SelectVariable(varItem);
			}
		}

        /// <summary>
        /// Saves the grid layout under VariableGridViewGuid, but only while a project is loaded,
        /// since the layout is read back only when a project is bound.
        /// </summary>
        public void BeforeUnload()
		{
			// save the final layout to global settings file, for view persistence.
			if (VarModel.Project != null)
			{
				_gridViewVariables.WriteLayout(JVEnvironment.ApplikationLayoutFullFileName, VariableGridViewGuid);
			}
		}
		#endregion

		#region private methods for internal functionality
		/// <summary>
		/// Closing the workspace unbinds the grid by switching to a null project.
		/// </summary>
		protected void OnWorkspaceClosed(object sender, EventArgs e)
		{
			ChangeProject(null);
		}

		/* Because we have included super set functionality of VM variable view in JetVision, 
		 * we can not use this standard MFC VM overriden function for JetVision's purpose.
		 * 
		 * So we make a trick via calling this C# method at VM's COM interface input.
		 */
		public void ChangeProject(JVProjectItem project)
		{
			// Calls from other threads are re-posted to the UI thread and return at once, so the
			// switch happens asynchronously for those callers.
			if (InvokeRequired)
			{
				Action<JVProjectItem> pd = ChangeProject;
				BeginInvoke(pd, project);
				return;
			}

			// if close project, we write grid's layout file 
			// for remember last view "snap".
			if (VarModel.Project != null && project == null)
			{
				// The hide filter is cleared before the layout is written, so a saved layout never
				// carries a Referenced filter into the next project.
				_gridViewVariables.ActiveFilter.NonColumnFilter = "";
				_gridViewVariables.WriteLayout(JVEnvironment.ApplikationLayoutFullFileName, VariableGridViewGuid);
			}

			// to real change the project
			_bLockSelectionChanged = true;

			// The old project is always cleared before loading, including when the same project is
			// passed again; loading null leaves VarModel.Project null.
			VarController.ClearProject();
			VarController.LoadProject(project);

			// if a new project in, we show up 
			// to visual tell developer there is any thing changed.
			if (VarModel.Project != null)
			{
				// The saved layout is applied before the grid is rebound, so the new project opens
				// with the column arrangement last written under VariableGridViewGuid.
				_gridViewVariables.ReadLayout(JVEnvironment.ApplikationLayoutFullFileName, VariableGridViewGuid);
			}

			// The text and resource popup editors are rebuilt with new controls on each project
			// change.
			InitRepositoryItemPopupContainerEditText();
			InitRepositoryItemPopupContainerSelectResourceId();
			// The grid is shown only while a project is loaded; with none, the control shows
			// nothing.
			_gridControlVariables.Visible = VarModel.Project != null;
			_gridControlVariables.DataSource = VarModel.DataSource;
			_gridControlVariables.RefreshDataSource();
			// Any expanded detail tree belongs to the old data, so it is hidden and the hide
			// filter reset before selection handling is unlocked.
			_treeListVariableDetails.Visible = false;
			_gridViewVariables.ActiveFilter.NonColumnFilter = "";
			_bLockSelectionChanged = false;
		}

		/// <summary>
		/// Focuses and selects the variable's row after clearing both the grid selection and the
		/// controller's selected objects; a variable without a row handle above -1 leaves the
		/// selection unchanged.
		/// </summary>
		public void SelectVariable(VariableItem varItem)
		{
			int nRow = FindVariableRow(varItem);
			if (nRow > -1)
			{
				_gridViewVariables.ClearSelection();
				VarController.SelectedObjects.Clear();
				_gridViewVariables.FocusedRowHandle = nRow;
				_gridViewVariables.SelectRow(nRow);
			}
		}

		// objectptr to variable, asumes that the object 
        // for this objectptr is already mapped script var.
		protected int FindVariableRow(VariableItem varItem)
		{
			// first find DataTable index
			int nRowIndex = VarModel.DataSource.Rows.IndexOf(VarModel.DataSource.Rows.Find(varItem.ObjectPtr.ToInt32()));

			// get GridView index
			return _gridViewVariables.GetRowHandle(nRowIndex);
		}

		/// <summary>
		/// Both selection changes and regaining focus resend the current selection to the
		/// controller, so the property grid follows this view whenever it becomes active.
		/// </summary>
		private void GridViewVariablesSelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			OnSelectionChanged();
		}

		private void GridViewVariablesGotFocus(object sender, EventArgs e)
		{
			OnSelectionChanged();
		}

		/// <summary>
		/// Collects the VariableItems behind all selected rows and hands them to the controller in
		/// one call; a selected group row contributes every child row under it. Rows whose pointer
		/// is not in the model cache are skipped, and an empty list is still passed on.
		/// </summary>
		private void OnSelectionChanged()
		{
			if (_bLockSelectionChanged)
			{
				return;
			}

			var selItems = new List<VariableItem>();

			// if grid is grouped, we need fill result by your self.
			for (int i = 0; i < _gridViewVariables.GetSelectedRows().Length; i++)
			{
				// Grouped rows have their own handles, so a selected group row yields no DataRow
				// and must be expanded into its child rows instead.
				int nRowHandle = _gridViewVariables.GetSelectedRows()[i];

				if (_gridViewVariables.IsGroupRow(nRowHandle))
				{
					var childList = new ArrayList();
					VarController.GetChildRows(_gridViewVariables, nRowHandle, childList);
					for (int j = 0; j < childList.Count; j++)
					{
						// The controller fills childList with DataRowView items, so each is
						// unwrapped to its DataRow to read the ObjectPtr column.
						DataRow row = ((DataRowView) childList[j]).Row;

						// the picked up item is already in ModelRep, 
						// so we don't need to create a temp object instance.
						VariableItem varItem = VarModel.GetVarItemFromCache(new IntPtr(row["ObjectPtr"].ToUInt()));
						if (varItem != null)
						{
							selItems.Add(varItem);
						}
					}
				}
					
					// the picked up item is already in ModelRep, 
				// so we don't need to create a temp object instance.
				else
				{
					DataRow row = (_gridViewVariables.GetDataRow(nRowHandle));
					if (row != null)
					{
						VariableItem varItem = VarModel.GetVarItemFromCache(new IntPtr(row["ObjectPtr"].ToUInt()));
						if (varItem != null)
						{
							selItems.Add(varItem);
						}
					}
				}
			}

			VarController.ChangeSelection(selItems);
		}

		/// <summary>
		/// Append and Remove are marked handled first so the grid's own add or delete of a data row
		/// does not run; nothing else happens when no project is loaded.
		/// </summary>
		private void OnNavigator_ButtonClick(object sender, NavigatorButtonClickEventArgs e)
		{
			// the controller handles Append/Remove by itself.
			if (e.Button.ButtonType == NavigatorButtonType.Append ||
				e.Button.ButtonType == NavigatorButtonType.Remove)
			{
				e.Handled = true;
			}

			if (VarModel.Project == null)
			{
				return;
			}

			// add new button
			if (e.Button.ButtonType == NavigatorButtonType.Append)
			{
				VarController.AddNew();
			}
			else if (e.Button.ButtonType == NavigatorButtonType.Remove)
			{
				// The controller's result decides whether the navigator's own Remove still runs:
				// true sets Handled to false so the default action proceeds, false keeps it
				// suppressed.
				e.Handled = !VarController.RemoveSelected(_gridViewVariables, false);
			}
		}

		/// <summary>
		/// Runs while a cell is being edited and vetoes values the variable cannot take, writing
		/// the fallback back into both the cell and the item; CellValueChanged then stores the
		/// accepted values.
		/// </summary>
		private void GridViewVariablesCellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			// get change info row
			DataRow row = _gridViewVariables.GetDataRow(e.RowHandle);

			// return if we got a group-by row
			if (row == null)
			{
				return;
			}

			// convert DataTable to VariableItem instance
			VariableItem varItem = VarModel.GetVarItemFromCache(new IntPtr(row["ObjectPtr"].ToUInt()));
			if (varItem != null)
			{
				var opVarAccessor = new OpVarAccessor(varItem);

				switch (e.Column.FieldName)
				{
					// Indirect access is allowed only for StxTagDb scalar variables; for arrays,
					// structs and other sources the checkbox is reset to false at once.
					case "SourceIsIndirect":
						if (varItem.SourceLocation == DataSourceLocation.StxTagDb)
						{
							if (varItem is ArrayVariableItem || varItem is StructVariableItem)
							{
								varItem.SourceIsIndirect = false;
								_gridViewVariables.SetFocusedRowCellValue(e.Column, false);
							}
							else
							{
								varItem.SourceIsIndirect = e.Value.toBool();
								VarController.RefreshPropertyGrid();
							}
						}
						else
						{
							varItem.SourceIsIndirect = false;
							_gridViewVariables.SetFocusedRowCellValue(e.Column, false);
						}
						break;
						
					// Only StxTagDb variables can use a tag DB link; for any other source the
					// checkbox snaps back to false.
					case "SourceUseTagDBLink":
						if (varItem.SourceLocation == DataSourceLocation.StxTagDb)
						{
							varItem.SourceUseTagDBLink = e.Value.toBool();
							VarController.RefreshPropertyGrid();
						}
						else
						{
							varItem.SourceUseTagDBLink = false;
							_gridViewVariables.SetFocusedRowCellValue(e.Column, false);
						}
						break;

					// When the accessor forbids changing the offset, the cell is emptied and the
					// item gets 0, the same value an empty cell maps to in CellValueChanged.
					case "SourceOffset":
						// make sure that can change, otherwise restore the old value.
						if (!opVarAccessor.CanChangeOffset)
						{
							_gridViewVariables.SetFocusedRowCellValue(e.Column, "");
							varItem.SourceOffset = 0;
						}
						break;

					// Refused Min edits empty the cell and store Double.MinValue, which
					// CellValueChanged also uses for an empty Min cell.
					case "SourceMin":
						if (!opVarAccessor.CanChangeMin)
						{
							_gridViewVariables.SetFocusedRowCellValue(e.Column, "");
							varItem.SourceMin = Double.MinValue;
						}
						break;

					// Refused Max edits empty the cell and store Double.MaxValue, matching the
					// empty-cell value used in CellValueChanged.
					case "SourceMax":
						// make sure that can change, otherwise restore the old value.
						if (!opVarAccessor.CanChangeMax)
						{
							_gridViewVariables.SetFocusedRowCellValue(e.Column, "");
							varItem.SourceMax = Double.MaxValue;
						}
						break;
				}
			}
		}

		#region CellValueChanged and CellValueChanging event handler
		/// <summary>
		/// Copies a committed cell value into the VariableItem behind the row, matched by the
		/// column's FieldName, and refreshes the property grid when the item changed; group rows
		/// and uncached pointers are ignored.
		/// </summary>
		private void GridViewVariablesCellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			// get change info row
			DataRow row = (_gridViewVariables.GetDataRow(e.RowHandle));

			// return if we got a group-by row
			if (row == null)
			{
				return;
			}

			// convert DataTable to VariableItem instance
			VariableItem varItem = VarModel.GetVarItemFromCache(new IntPtr(row["ObjectPtr"].ToUInt()));
			if (varItem != null)
			{
				var opVarAccessor = new OpVarAccessor(varItem);

				switch (e.Column.FieldName)
				{
					// A new name must pass the workspace-wide check. After assigning, the item's
					// name is compared with the old one: if the setter kept the old name the cell
					// is reset to it, otherwise the property grid is refreshed. A name that fails
					// the check is restored in the row and the error text is shown.
					case "Name":
						string sOldName = varItem.Name;
						string sNewName = e.Value.toString();
						if (!sNewName.Equals(varItem.Name))
						{
							string sErrMsg = "";

							// Check for global valid init.
							if (Model.Instance.IsValidObjectName (VarModel.Project.Guid, varItem, sNewName, out sErrMsg))
							{
								varItem.Name = sNewName;

								// restore the old name if ...
								if (sOldName == varItem.Name)
								{
									_gridViewVariables.SetFocusedRowCellValue(e.Column.FieldName, sOldName); 
								}
								else
								{
									VarController.RefreshPropertyGrid();
								}
							}
							else
							{
								// restore the old name if ...
								row["Name"] = sOldName;
								VarController.RefreshPropertyGrid();

								// display error message
								MessageBox.Show(this, sErrMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
						break;

					// Same pattern for the object ID: the value is assigned as uint, and if the
					// item still reports the old ID the cell is reset to it as invariant-culture
					// text. Example: old 12, typed 15, setter keeps 12, so the cell shows 12
					// again.
					case "ObjectID":
						uint oldId = varItem.ObjectId;
						int nNewId = e.Value.toInt();
						if (nNewId != (int)varItem.ObjectId)
						{
							varItem.ObjectId = (uint)e.Value.toInt();

							// compare 
							if (oldId == varItem.ObjectId)
							{
								_gridViewVariables.SetFocusedRowCellValue(e.Column.FieldName, 
																		   oldId.ToString(CultureInfo.InvariantCulture)); 
							}
							else
							{
								VarController.RefreshPropertyGrid();
							}
						}
						break;

					// The group text is stored as typed; the drop-down choices come from
					// GridViewVariablesShownEditor.
					case "VarGroup":
						varItem.Group = e.Value.toString();
						VarController.RefreshPropertyGrid();
						break;
						
					// The value is converted to the item's own type: bool, double or string. Items
					// of any other type are not written, but the property grid is still refreshed.
					case "Value":
						if (varItem is BoolVariableItem)
						{
							(varItem as BoolVariableItem).Value = e.Value.toBool();
						}
						else if (varItem is NumberVariableItem)
						{
							(varItem as NumberVariableItem).Value = e.Value.toDouble();
						}
						else if (varItem is StringVariableItem)
						{
							(varItem as StringVariableItem).Value = e.Value.toString();
						}

						VarController.RefreshPropertyGrid();
						break;
						
					case "SourceUpdateInterval":
						varItem.SourceUpdateInterval = e.Value.toInt();
						VarController.RefreshPropertyGrid();
						break;

					// An emptied offset cell means 0; otherwise the text is converted to int, for
					// example "16" becomes 16. Nothing is stored when the accessor forbids offset
					// changes.
					case "SourceOffset":
						if (opVarAccessor.CanChangeOffset)
						{
							string sValue = e.Value.toString();
							varItem.SourceOffset = string.IsNullOrEmpty(sValue) ? 0 : sValue.toInt();
							VarController.RefreshPropertyGrid();
						}
						break;

					// An empty Min cell stores Double.MinValue and an empty Max cell
					// Double.MaxValue, so clearing the cell removes that bound; other text is
					// converted to double.
					case "SourceMin":
						if (opVarAccessor.CanChangeMin)
						{
							string sMinValue = e.Value.toString();
							varItem.SourceMin = string.IsNullOrEmpty(sMinValue) ? Double.MinValue : sMinValue.toDouble();
							VarController.RefreshPropertyGrid();
						}
						break;

					case "SourceMax":
						if (opVarAccessor.CanChangeMax)
						{
							string sMaxValue = e.Value.toString();
							varItem.SourceMax = string.IsNullOrEmpty(sMaxValue) ? Double.MaxValue : sMaxValue.toDouble();
							VarController.RefreshPropertyGrid();
						}
						break;
				}
			}
		}
		#endregion

		// for support ComboBoxEdit Combobox(dropdown) content dynamically update.
		private void GridViewVariablesShownEditor(object sender, EventArgs e)
		{
			// Each time the Group editor opens, its items are replaced with the model's current
			// group list, so groups added by other rows show up at once.
			var gridView = sender as GridView;
			if (gridView == null)
			{
				return;
			}

			// get the editor
			var comboBoxEdit = gridView.ActiveEditor as ComboBoxEdit;
			if (comboBoxEdit != null)
			{
				if (gridView.FocusedColumn.FieldName == "VarGroup")
				{
					comboBoxEdit.Properties.Items.Clear();
					comboBoxEdit.Properties.Items.AddRange(VarModel.GetGroupChoiceList());
				}
			}
		}

		/// <summary>
		/// Keeps the in-place editor from opening on cells that IsCellReadOnly reports as
		/// read-only.
		/// </summary>
		private void GridViewVariablesShowingEditor(object sender, CancelEventArgs e)
		{
			var gridView = sender as GridView;
			if (gridView == null)
			{
				return;
			}

			// Cancel displaying editor if the cell is read only.
			var bReadOnly = IsCellReadOnly(gridView, gridView.FocusedRowHandle, gridView.FocusedColumn);
			if (bReadOnly)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Decides per cell whether editing is blocked. Offset, Min and Max follow the
		/// OpVarAccessor flags for every variable. For StxTagDb sources, Value is read-only and Is
		/// Pointer is read-only only for arrays and structs; for other sources, Update Interval, Is
		/// Pointer and Controller are read-only while Value is editable. Any other column, a null
		/// view, a group row or an uncached pointer gives false.
		/// </summary>
		protected bool IsCellReadOnly(GridView gridView, int rowHandle, GridColumn col)
		{
			if (gridView == null)
			{
				return false;
			}

			DataRow row = (gridView.GetDataRow(rowHandle));
			if (row == null)
			{
				return false;
			}

			VariableItem varItem = VarModel.GetVarItemFromCache(new IntPtr(row["ObjectPtr"].ToUInt()));
			if (varItem == null)
			{
				return false;
			}

			var opVarAccessor = new OpVarAccessor(varItem);
			switch (col.FieldName)
			{
				case "SourceOffset": return !opVarAccessor.CanChangeOffset;
				case "SourceMin": return !opVarAccessor.CanChangeMin;
				case "SourceMax": return !opVarAccessor.CanChangeMax;
				default:
					// Example: a StxTagDb number variable in the Value column returns true, while
					// the same column for a variable with another source returns false.
					if (varItem.SourceLocation == DataSourceLocation.StxTagDb)
					{
						switch (col.FieldName)
						{
							case "Value": return true;
							case "SourceUpdateInterval": return false;
							case "SourceIsIndirect":
								return varItem is ArrayVariableItem || varItem is StructVariableItem;
						}
					}
					else
					{
						switch (col.FieldName)
						{
							case "Value": return false;
							case "SourceUpdateInterval":
							case "SourceIsIndirect":
							case "SourceHardware":
								return true;
						}
					}
					break;
			}
			return false;
		}
		#endregion

		#region Pop up editor, take effect while FocusedColumn is Value or HardwareLocation

		/// <summary>
		/// Picks the in-place editor for the Value column by variable type: string variables get
		/// the popup text editor and all others the plain text editor; other columns keep their
		/// configured editors.
		/// </summary>
		private void GridViewVariablesCustomRowCellEditForEditing(object sender, CustomRowCellEditEventArgs e)
		{
			if (!(sender is GridView))
			{
				return;
			}

			// only for "Value" column
			if (e.Column.FieldName == "Value")
			{
				DataRow row = _gridViewVariables.GetDataRow(e.RowHandle);
				if (row != null)
				{
					// only for StringVariable type
					if (VarModel.GetVarItemFromCache(new IntPtr(row["ObjectPtr"].ToUInt())) is StringVariableItem)
					{
						e.RepositoryItem = _repositoryItemPopupContainerEditText;
					}
					else
					{
						e.RepositoryItem = _repositoryItemTextEdit_Default;
					}
				}
			}
		}

		/// <summary>
		/// Handles the button of the Tag DB link cell. For StxTagDb variables it first requires at
		/// least one *.jde file in the project, then opens the link dialog with the current link,
		/// the type the accessor requires and a label such as "Level [12]" built from name and
		/// object ID.
		/// </summary>
		private void RepositoryItemButtonEditButtonClick(object sender, ButtonPressedEventArgs e)
		{
			GridView gridView = _gridViewVariables;

			// Ensure InplaceEditor applies to column with CTypScriptVariable data type. 
			if (gridView.ActiveEditor is ButtonEdit && gridView.FocusedColumn.FieldName == "SourceTagDBLink")
			{
				// convert gv instance to VariableItem instance
				VariableItem varItem = GetFocusedVariable();

				if (varItem == null)
				{
					return;
				}

				// IsSupportHardwareLocation
				if (varItem.SourceLocation == DataSourceLocation.StxTagDb)
				{
					if (!TagDBHelper.HasJDEFile(VarModel.Project.Guid))
					{
						MessageBox.Show(this, "There is no Tag DB file available. Please add at least one *.jde file to your project.", @"Attention",
										MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}
					
					var opVarAccessor = new OpVarAccessor(varItem);

					string sTagDBLink = SelectTagDbLink(VarModel.Project.Guid,
														varItem.SourceTagDBLink.toString().Trim(),
														opVarAccessor.RequiredVarType,
														varItem.Name + @" [" + varItem.ObjectId + @"]");

					// A null result means the dialog was cancelled, so the item and cell stay as
					// they were.
					if (sTagDBLink != null)
					{
						varItem.SourceTagDBLink = sTagDBLink;
						_gridViewVariables.SetFocusedRowCellValue(_gridViewVariables.FocusedColumn, sTagDBLink);
						VarController.RefreshPropertyGrid();
					}
				}
			}
		}

		/// <summary>
		/// Returns the selected link on OK and null otherwise; the dialog is modal to this control.
		/// </summary>
		private string SelectTagDbLink(Guid guidProject, string sCurrentNamespace, JVSVarType vtRequired, string sVariableInfo)
		{
			var dlg = new DlgSelectExternalDataReferenceLink(Model.Instance.GetProjectFromGuid(guidProject),
															 sCurrentNamespace, vtRequired, sVariableInfo);
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				return dlg.Result;
			}

			return null;
		}
		#endregion

		#region  Context menu 
		private void ToolStripMenuItemAddNewClick(object sender, EventArgs e)
		{
			VarController.AddNew();
		}

		/// <summary>
		/// Remove from the context menu passes true as the second argument, while the navigator's
		/// Remove button passes false.
		/// </summary>
		private void ToolStripMenuItemRemoveClick(object sender, EventArgs e)
		{
			VarController.RemoveSelected(_gridViewVariables, true);
		}

		/// <summary>
		/// Show References is handled outside this control: the project Guid and the variable's raw
		/// object pointer go to the COM sink, and nothing happens without a sink or a focused
		/// variable.
		/// </summary>
		private void ToolStripMenuItemShowReferencesClick(object sender, EventArgs e)
		{
			VariableItem varItem = GetFocusedVariable();
			if (varItem == null)
			{
				return;
			}

			if (_comSink != null)
			{
				_comSink.OnShowReferences(VarModel.Project.Guid, varItem.RawObjectPtr);
			}
		}

		/// <summary>
		/// Passes the focused variable to the controller, which may be null when no data row is
		/// focused.
		/// </summary>
		private void ToolStripMenuItemShowStructureClick(object sender, EventArgs e)
		{
			VarController.ShowStructure(GetFocusedVariable());
		}

		private void ToolStripMenuItemAddHardwareFromTagDbClick(object sender, EventArgs e)
		{
			VarController.AddHardwareFromTagDb(_gridViewVariables);
		}
		#endregion

		#region drag/drop support
		/// <summary>
		/// Delete removes the selected variables the same way as the context menu's Remove.
		/// </summary>
		private void GridControlVariablesKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				VarController.RemoveSelected(_gridViewVariables, true);
			}
		}

		/// <summary>
		/// Ctrl+R does the same as the Show References menu item, whose shortcut is displayed as
		/// Ctrl+R.
		/// </summary>
		private void GridControlVariablesProcessGridKey(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.R && e.Control)
			{
				// convert gv instance to VariableItem instance
				VariableItem varItem = GetFocusedVariable();

				if (varItem == null)
				{
					return;
				}

				if (_comSink != null)
				{
					_comSink.OnShowReferences(VarModel.Project.Guid, varItem.RawObjectPtr);
				}
			}
		}
		#endregion

		#region Drop external data reference from datalink tree.
		/// <summary>
		/// After IsValidDropSource accepts the data, the raw XML text is passed unchanged to the
		/// COM sink together with the current project's Guid.
		/// </summary>
		private void OnDragDrop(object sender, DragEventArgs e)
		{
			if (!IsValidDropSource(e))
			{
				return;
			}

			var strData = e.Data.GetData(DataFormats.UnicodeText).ToString();
			_comSink.OnDropFromExternalDataItems(VarModel.Project.Guid, strData);
		}

		/// <summary>
		/// DragEnter and DragOver both show the Copy cursor only for data IsValidDropSource
		/// accepts; otherwise the effect stays None.
		/// </summary>
		private void OnDragEnter(object sender, DragEventArgs e)
		{
			if (!IsValidDropSource(e))
			{
				return;
			}

			e.Effect = DragDropEffects.Copy;
		}
		
		private void OnDragOver(object sender, DragEventArgs e)
		{
			if (!IsValidDropSource(e))
			{
				return;
			}

			e.Effect = DragDropEffects.Copy;
		}
		#endregion

		#region DataLink drop target
		/// <summary>
		/// Accepts only Unicode text holding XML that refers to the current project. Effect is
		/// reset to None first, so every false return refuses the drop. A TagDB item under the item
		/// list gives a StxTagDb drop named by its Name attribute; a root element equal to the OPC
		/// UA root gives an External drop; any other root empties the namespace so the check below
		/// rejects it.
		/// </summary>
		protected bool IsValidDropSource(DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			if (e.Data == null)
			{
				return false;
			}

			if (!e.Data.GetDataPresent(DataFormats.UnicodeText))
			{
				return false;
			}

			var strData = e.Data.GetData(DataFormats.UnicodeText).ToString();

			// extract information from content.
			string sgProjectFullPath = "";
			string sgProjectNamespace = "";
			string sDataItemNamespace = "";
			var location = DataSourceLocation.StxTagDb; // default as JDE project.

			// With XmlResolver set to null, no external resources are fetched while the text is
			// parsed.
			var xmlDoc = new XmlDocument { XmlResolver = null };
			try
			{
				xmlDoc.LoadXml(strData);
				if (xmlDoc.DocumentElement != null)
				{
					sgProjectFullPath = xmlDoc.DocumentElement.GetAttribute(ResXML.JVSPROJECTFULLPATH);
					sgProjectNamespace = xmlDoc.DocumentElement.GetAttribute(ResXML.JDEPROJECTNAMESPACE);

					var jdeTagDbItemNode = (xmlDoc.DocumentElement.SelectSingleNode(ResXML.JDEITEMLIST2 + "/" + ResXML.TAGDBITEM) as XmlElement);
					if (jdeTagDbItemNode != null)
					{
						sDataItemNamespace = jdeTagDbItemNode.GetAttribute("Name");
					}
					else
					{
						sDataItemNamespace = xmlDoc.DocumentElement.Name;

						// now we know where this drop-in data comes from.
						if (sDataItemNamespace.Equals(ResXML.OPCUAITEM_ROOT))
						{
							location = DataSourceLocation.External;
						}
						else
						{
							sDataItemNamespace = string.Empty;
						}
					}
				}
			}
			catch (Exception)
			{
				// Text that is not well-formed XML, or any other failure while reading it, refuses
				// the drop.
				return false;
			}

			// check 1          
			if (location == DataSourceLocation.StxTagDb)
			{
				// A StxTagDb drop needs project path, project namespace and item name; an External
				// drop needs only the project path and item name.
				if (string.IsNullOrEmpty(sgProjectFullPath) || string.IsNullOrEmpty(sgProjectNamespace) ||
					string.IsNullOrEmpty(sDataItemNamespace))
				{
					return false;
				}
			}
			else if (location == DataSourceLocation.External)
			{
				if (string.IsNullOrEmpty(sgProjectFullPath) || string.IsNullOrEmpty(sDataItemNamespace))
				{
					return false;
				}
			}

			// check 2
			if (!JetFileUtils.IsEqualPath(sgProjectFullPath, VarModel.Project.ItemPath))
			{
				return false;
			}

			return true;
		}
		#endregion

		#region Drag support
		/// <summary>
		/// Builds the drag XML for the variable behind a native object pointer; an unmapped pointer
		/// gives an empty string.
		/// </summary>
		public string GetDragDropXML(IntPtr ptrObject)
		{
			return CreateDragDropData(VarModel.GetVarItemFromObjectPtr(ptrObject));
		}

		// return xml string
		// target variable need create an Endpoint,
		// EG: variable is JDE-TagDBItem + ExternalDataArray.
		private string CreateDragDropData(VariableItem varItem, string sEndpoint = "", 
										  Jet32DataTypes typeEndPoint = Jet32DataTypes.jdtUnknown)
		{
			// just in case
			if (varItem == null)
			{
				// A null item yields an empty string, which TreeListVariableDetailsDragDrop checks
				// before starting a drag.
				return string.Empty;
			}

			var opVarAccessor = new OpVarAccessor(varItem);
			
			// Variable's type, we only export none array type
			// if its arry type and has a source then we export it.
			// EG: TagDBItem, ExtDataItem
			Jet32DataTypes varType = opVarAccessor.VarType;
			
			// now we only support export Scalar variable with JetVision DataLink
			// or Array varible with TAG DB link(JDE_ARRAY) 
			string sData = "<" + ResXML.JVSDRAGSOURCEVARGRID +
						   " " + ResXML.PROCESSID + "='" + Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture) + "'" +
						   " " + ResXML.PROJECTGUID + "='" + VarModel.Project.Guid.ToString() + "'" + ">";

			sData += "<" + ResXML.LOCATION +
					 " " + ResXML.POSX + "='0'" +
					 " " + ResXML.POSY + "='0'" +
					 " />";

			sData += "<" + ResXML.MODEL +
					 " " + ResXML.OBJECTPTR + "='0'" +
					 " />";

			sData += "<" + ResXML.VARIABLES + ">";

			// Object ID, raw pointer and both data types are written as numbers; the enum values
			// are cast to int, for example a type whose value is 5 is written as '5'.
			sData += "<" + ResXML.VARIABLE +
					 " " + ResXML.OBJECTID + "='" + varItem.ObjectId.ToString() + "'" +
					 " " + ResXML.OBJECTPTR + "='" + varItem.RawObjectPtr.ToString() + "'" +
					 " " + ResXML.JETDATATYPE + "='" + ((int)varType).ToString(CultureInfo.InvariantCulture) + "'" +
					 " " + ResXML.ENDPOINT + "='" + sEndpoint + "'" +
					 " " + ResXML.ENDPOINT_JETDATATYPE + "='" + ((int)typeEndPoint).ToString(CultureInfo.InvariantCulture) + "'" + " ";

			// source of array is JDE type,
			// additional data required for future part try to get tag db item for ARRAY(TagDBArray)
			if (varItem is ArrayVariableItem)
			{
				// Extra array attributes are added only for StxTagDb arrays dragged as a whole,
				// that is with an empty endpoint.
				if (varItem.SourceLocation == DataSourceLocation.StxTagDb && string.IsNullOrEmpty(sEndpoint))
				{
					Jet32DataTypes arrayType = varItem.SourceVarType;
					sData += ResXML.ARRAYFIELDJET32DATATYPE + "='" + ((int)arrayType).ToString(CultureInfo.InvariantCulture) + "'" + " ";

					// we try to distinct from different TagDB.
					// EG: DE link(LinkageValue), non-DE link(InitialValue)
					if (varItem.SourceUseTagDBLink && !string.IsNullOrEmpty(varItem.SourceTagDBLink.Trim()))
					{
						// Grid and XY-graph flags need both an enabled, non-blank tag DB link and
						// a resolvable tag DB item; the grid check uses a fixed JVGridRange.
						StxBaseItem gridLocArrayTagItem = varItem.StxBaseItemFromTagDB;
						if (gridLocArrayTagItem != null)
						{
							// If it's a grid location array, 
							// add this special attribute for creating a grid location array in Loc2
							var viewRange = new JVGridRange(0, 0, 1, 1);

							if (gridLocArrayTagItem.IsGridCompatibleArray(viewRange) ||
								gridLocArrayTagItem.IsArrayOfStructAndIsGridCompatible(viewRange))
							{
								sData += ResXML.ISARRAYGRIDCOMPATIBLE + "='1' ";
							}

							// If it's a XYGraph location array, 
							// add this special attribute for creating XYGraph location array in Loc2
							if (gridLocArrayTagItem.IsXYGraphCompatible())
							{
								sData += ResXML.ISARRAYXYGRAPHCOMPATIBLE + "='1' ";
							}
						}
					}
				}
			}

			// Closes the Variable element opened above, after any optional attributes were
			// appended to it.
			sData += " />";

			// These closing tags are literal text, so they must stay in step with the element
			// names ResXML.VARIABLES and ResXML.JVSDRAGSOURCEVARGRID produce in the opening tags.
			sData += "</Variables>";
			sData += "</JVS-DragSourceVarGrid>";

			return sData;
		}
		
		/// <summary>
		/// Records where a possible drag starts. A click on the filter panel's active-filter box
		/// also updates the hide captions and flags for the state the click is about to produce.
		/// </summary>
		private void GridViewVariablesMouseDown(object sender, MouseEventArgs e)
		{
			var view = sender as GridView;
			if (view == null)
			{
				return;
			}

			_MainViewDownHitInfo = null;

			GridHitInfo hitInfo = view.CalcHitInfo(new Point(e.X, e.Y));
			if (hitInfo.HitTest == GridHitTest.FilterPanelActiveButton)
			{
				// the filter panel check box toggles the active filter.
				UpdateUIFromFilterChanged(!_gridViewVariables.ActiveFilterEnabled);
			}

			// A press with Shift, Ctrl or Alt never starts a drag, so those keys keep their
			// multi-select meaning.
			if (Control.ModifierKeys != Keys.None)
			{
				return;
			}
			// Only data rows qualify; row handles below 0, such as group rows, are ignored.
			if (e.Button == System.Windows.Forms.MouseButtons.Left && hitInfo.RowHandle >= 0)
			{
				_MainViewDownHitInfo = hitInfo;
			}
		}

		/// <summary>
		/// Starts a drag once the pointer leaves a SystemInformation.DragSize box centred on the
		/// press point. Example: drag size 4x4 and press at (100,50) give the box from (98,48) to
		/// (102,52), so moving to (103,50) starts the drag.
		/// </summary>
		private void GridViewVariablesMouseMove(object sender, MouseEventArgs e)
		{
			if (VarModel.Project == null)
			{
				return;
			}

			var view = sender as GridView;
			if (view == null)
			{
				return;
			}

			if ((e.Button == System.Windows.Forms.MouseButtons.Left) && (_MainViewDownHitInfo != null))
			{
				Size dragSize = SystemInformation.DragSize;
				var dragRect = new Rectangle(new Point(_MainViewDownHitInfo.HitPoint.X - dragSize.Width / 2,
													   _MainViewDownHitInfo.HitPoint.Y - dragSize.Height / 2), dragSize);
				if (!dragRect.Contains(new Point(e.X, e.Y)))
				{
					DataRow row = view.GetDataRow(_MainViewDownHitInfo.RowHandle);
					if (row != null)
					{
						VariableItem varItem = VarModel.GetVarItemFromCache(new IntPtr(row["ObjectPtr"].ToUInt()));

						string sData = CreateDragDropData(varItem);
						// DoDragDrop blocks until the drop ends; the recorded press is then
						// cleared and the mouse event marked handled so the grid does not also
						// start a selection drag.
						view.GridControl.DoDragDrop(sData, DragDropEffects.All);
						_MainViewDownHitInfo = null;

						// mark as handle
						DXMouseEventArgs.GetMouseArgs(e).Handled = true;
					}
				}
			}
		}
		#endregion

		#region Detail view(TreeList) drag support.
		/// <summary>
		/// The tree's own press record; unlike the grid, it is kept for any left press, including
		/// one over empty space, where no node is found later.
		/// </summary>
		private void TreeListVariableDetailsMouseDown(object sender, MouseEventArgs e)
		{
			_DetailsViewDownHitInfo = null;

			TreeListHitInfo hitInfo = _treeListVariableDetails.CalcHitInfo(new Point(e.X, e.Y));

			if (Control.ModifierKeys != Keys.None)
			{
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				_DetailsViewDownHitInfo = hitInfo;
			}
		}

		/// <summary>
		/// Drags a detail node once the pointer leaves the DragSize box around the press point. The
		/// node's endpoint is sent with the variable, and its data type is added only when the
		/// endpoint is non-empty and the node has a TagDB item.
		/// </summary>
		private void TreeListVariableDetailsMouseMove(object sender, MouseEventArgs e)
		{
			if (VarModel.Project == null)
			{
				return;
			}

			if ((e.Button == MouseButtons.Left) && (_DetailsViewDownHitInfo != null))
			{
				// check for dragging data source variable in the detail tree.
				Size dragSize = SystemInformation.DragSize;
				var dragRect =
					new Rectangle(new Point(_DetailsViewDownHitInfo.MousePoint.X - dragSize.Width / 2,
											_DetailsViewDownHitInfo.MousePoint.Y - dragSize.Height / 2), dragSize);
				if (!dragRect.Contains(new Point(e.X, e.Y)))
				{
					// retrieve drag data from tree list node
					var node = _treeListVariableDetails.GetDataRecordByNode(_DetailsViewDownHitInfo.Node) as JVVarTreeNode;
					if (node != null)
					{
						string sEndpoint = node.EndPoint;
						Jet32DataTypes typeEndpoint = Jet32DataTypes.jdtUnknown;
						if (!string.IsNullOrEmpty(sEndpoint) && node.TagDBItem != null)
						{
							typeEndpoint = node.TagDBItem.toJet32Type();
						}

						VariableItem varItem = node.GetVariable(true);
						if (varItem != null)
						{
							string sData = CreateDragDropData(varItem, sEndpoint, typeEndpoint);
							_treeListVariableDetails.DoDragDrop(sData, DragDropEffects.All);
						}
					}

					// Cleared even when the node yielded no data, so a failed start needs a fresh
					// press.
					_DetailsViewDownHitInfo = null;

					// mark as handle
					DXMouseEventArgs.GetMouseArgs(e).Handled = true;
				}
			}
		}

		/// <summary>
		/// When a tree node is dropped onto the tree list, a new drag is started with the XML of
		/// that node's variable, provided the XML is not empty.
		/// </summary>
		private void TreeListVariableDetailsDragDrop(object sender, DragEventArgs e)
		{
			var node = e.Data.GetData(typeof(TreeListNode)) as JVVarTreeNode;
			if (node == null)
			{
				return;
			}

			// preapre data
			string sData = CreateDragDropData(node.VarItem);

			// initial native drag&drop
			if (!string.IsNullOrEmpty(sData))
			{
				_treeListVariableDetails.DoDragDrop(sData, DragDropEffects.All);
			}
		}

		/// <summary>
		/// The detail tree never accepts drops through DragOver.
		/// </summary>
		private void TreeListVariableDetailsDragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
		}
		#endregion

		#region Master-Detail support
		/// <summary>
		/// Resizing the grid moves the visible detail tree back over its detail view; Tag holds
		/// that view.
		/// </summary>
		private void GridControlVariablesSizeChanged(object sender, EventArgs e)
		{
			var view = _treeListVariableDetails.Tag as GridView;
			if (_treeListVariableDetails.Visible)
			{
				UpdateTreeVisibility(view);
			}
		}

		/// <summary>
		/// Clears and hides the detail tree; the expanded master row itself is not collapsed here.
		/// </summary>
		public void HideDetailsView()
		{
			_treeListVariableDetails.DataSource = null;
			_treeListVariableDetails.Visible = false;
		}

		/// <summary>
		/// Lays the TreeList exactly over the detail view's ViewRect and remembers that view in Tag
		/// so later size, filter, layout and scroll events can reposition it. A null view does
		/// nothing, and a tree without data is hidden.
		/// </summary>
		private void UpdateTreeVisibility(GridView view)
		{
			if (view == null)
			{
				return;
			}

			if (_treeListVariableDetails.DataSource == null)
			{
				_treeListVariableDetails.Visible = false;
				return;
			}

			// adjust the position of the wrapper treelist control(control inside grid domain) in real time.
			_treeListVariableDetails.SetBounds(view.ViewRect.X, view.ViewRect.Y,
												view.ViewRect.Width, view.ViewRect.Height);

			// record the detail(Tree)view on host(Grid)view for taking them out.
			// in order to layout.
			_treeListVariableDetails.Tag = view;

			// show on.
			_treeListVariableDetails.Visible = true;
		}

		/// <summary>
		/// Filtering changes row positions, so the visible detail tree is moved to the detail
		/// view's new rectangle.
		/// </summary>
		private void GridViewVariablesColumnFilterChanged(object sender, EventArgs e)
		{
			var view = _treeListVariableDetails.Tag as GridView;
			if (_treeListVariableDetails.Visible)
			{
				UpdateTreeVisibility(view);
			}
		}

		/// <summary>
		/// Layout changes of the main view reuse the same repositioning path.
		/// </summary>
		private void GridViewVariablesLayout(object sender, EventArgs e)
		{
			GridViewVariablesColumnFilterChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Binds the tree to the variable's root node, or clears and hides it for null.
		/// </summary>
		private void UpdateTreeListData(JVVarTreeNode rootNode)
		{
			if (rootNode != null)
			{
				_treeListVariableDetails.DataSource = rootNode;
			}
			else
			{
				_treeListVariableDetails.DataSource = null;
				_treeListVariableDetails.Visible = false;
			}
		}

		/// <summary>
		/// Clearing Tag stops later layout events from moving the tree over a collapsed row.
		/// </summary>
		private void GridViewVariablesMasterRowCollapsing(object sender, MasterRowCanExpandEventArgs e)
		{
			// remove tag
			_treeListVariableDetails.Tag = null;
			_treeListVariableDetails.Visible = false;
		}

		/// <summary>
		/// Once the row is expanded, its detail view exists and the tree can be placed over it.
		/// </summary>
		private void GridViewVariablesMasterRowExpanded(object sender, CustomMasterRowEventArgs e)
		{
			var detailView = _gridViewVariables.GetDetailView(e.RowHandle, e.RelationIndex) as GridView;
			UpdateTreeVisibility(detailView);
		}

		/// <summary>
		/// Supplies the detail rows of an expanding StxTagDb variable. The first level of items
		/// decides the placeholder count, kept between 2 and 5; for example 0 items give 2 rows and
		/// 7 give 5. The real tree is bound separately to the overlaid TreeList.
		/// </summary>
		private void GridViewVariablesMasterRowGetChildList(object sender, MasterRowGetChildListEventArgs e)
		{
			// get change info row
			DataRow row = ((GridView)sender).GetDataRow(e.RowHandle);

			// convert DataTable to VariableItem instance
			if (row != null)
			{
				VariableItem varItem = VarModel.GetVarItemFromCache(new IntPtr(row["ObjectPtr"].ToUInt()));
				if (varItem != null)
				{
					// above is only source type is JDE
					if (varItem.SourceLocation == DataSourceLocation.StxTagDb)
					{
						var node = new JVVarTreeNode(varItem, VarModel.Project);
						int nCount = node.GetItemCount(1);
						if (nCount < 2)
						{
							nCount = 2;
						}
						if (nCount > 5)
						{
							nCount = 5;
						}

						// fill a fake list, for making master row.
						if (_fakeList.Count != nCount)
						{
							// The placeholder list is rebuilt only when the needed count differs,
							// so expanding rows of equal size reuses it.
							_fakeList.Clear();
							for (int i = 0; i < nCount; i++)
							{
								_fakeList.Add(new JVVarTreeNode(VarModel.Project));
							}
						}

						// set the master row
						e.ChildList = _fakeList;

						// update the real tree root node
						UpdateTreeListData(node);
					}
				}
			}
		}

		/// <summary>
		/// The repositioning is posted with BeginInvoke, so it runs after this TopRowChanged
		/// handler returns.
		/// </summary>
		private void GridViewVariablesTopRowChanged(object sender, EventArgs e)
		{
			this.BeginInvoke(new MethodInvoker(() =>
													{
													var view = _treeListVariableDetails.Tag as GridView;
													if (_treeListVariableDetails.Visible)
													{
														UpdateTreeVisibility(view);
													}
													}));
		}

		/// <summary>
		/// Raised by the detail view template's Layout event; the sender is the detail view to
		/// cover.
		/// </summary>
		private void GridViewVariableDetailsLayout(object sender, EventArgs e)
		{
			var view = sender as GridView;
			UpdateTreeVisibility(view);
		}

		/// <summary>
		/// Rows start as empty; only array or struct variables with a StxTagDb source can expand,
		/// matching the rows that GridViewVariablesMasterRowGetChildList fills.
		/// </summary>
		private void GridViewVariablesMasterRowEmpty(object sender, MasterRowEmptyEventArgs e)
		{
			e.IsEmpty = true;

			// get change info row
			DataRow row = ((GridView)sender).GetDataRow(e.RowHandle);
			if (row != null)
			{
				VariableItem varItem = VarModel.GetVarItemFromCache(new IntPtr(row["ObjectPtr"].ToUInt()));
				if (varItem != null)
				{
					// above is only source type is JDE
					if (varItem.SourceLocation == DataSourceLocation.StxTagDb)
					{
						if (varItem is ArrayVariableItem || varItem is StructVariableItem)
						{
							e.IsEmpty = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// For rows that cannot expand, the expand button in the first visible column is removed by
		/// emptying its rectangle.
		/// </summary>
		private void GridViewVariablesCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			var view = sender as GridView;
			if (view != null)
			{
				// Hide expand button when necessary.
				if (e.Column.VisibleIndex == 0 && view.IsMasterRowEmpty(e.RowHandle))
				{
					((GridCellInfo)e.Cell).CellButtonRect = Rectangle.Empty;
				}
			}
		}

		/// <summary>
		/// Each row has one relation; whether it can expand is decided by
		/// GridViewVariablesMasterRowEmpty.
		/// </summary>
		private void GridViewVariablesMasterRowGetRelationCount(object sender, MasterRowGetRelationCountEventArgs e)
		{
			e.RelationCount = 1;
		}
		#endregion

		#region Helper
		/// <summary>
		/// Returns the cached VariableItem behind the focused row, or null when the focused row has
		/// no DataRow, such as a group row.
		/// </summary>
		private VariableItem GetFocusedVariable()
		{
			DataRow row = _gridViewVariables.GetDataRow(_gridViewVariables.FocusedRowHandle);
			if (row == null)
			{
				return null;
			}

			return VarModel.GetVarItemFromCache(new IntPtr(row["ObjectPtr"].ToUInt()));
		}
		#endregion

		#region Format support
		/// <summary>
		/// Shows the Name cell in bold when the model reports the row as referenced; other columns
		/// keep their style.
		/// </summary>
		private void GridViewVariablesRowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			if (!e.Column.FieldName.Equals("Name", StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			if (VarModel.IsReferenced(_gridViewVariables.GetDataRow(e.RowHandle)))
			{
				e.Appearance.Font = new Font(e.Appearance.Font, FontStyle.Bold);
			}
		}
		#endregion

		#region Export
		/// <summary>
		/// Exports the grid as .xls into a file the user picks, starting in the project's folder
		/// with a name built from the project name without trailing '*' characters: "Plant*"
		/// becomes "Plant_Variables.xls". The file is written only if
		/// JetFileUtils.IsFileWriteProtected returns false, and is then opened through the shell's
		/// file association.
		/// </summary>
		private void ExportToExcelxlsToolStripMenuItemClick(object sender, EventArgs e)
		{
			if (VarModel.Project == null)
			{
				return;
			}

			var saveDlg = new SaveFileDialog();
			string sDefaultFileName = VarModel.Project.Name.TrimEnd(new[] { '*' }) + "_Variables.xls";
			saveDlg.DefaultExt = "*.xls";
			saveDlg.Filter = "Excel files|*.xls|All files|*.*";
			saveDlg.RestoreDirectory = true;
			saveDlg.SupportMultiDottedExtensions = true;
			saveDlg.InitialDirectory = Path.GetDirectoryName(VarModel.Project.ItemPath);
			saveDlg.FileName = sDefaultFileName;
			if (saveDlg.ShowDialog(this) == DialogResult.OK)
			{
				if (!string.IsNullOrEmpty(saveDlg.FileName))
				{
					// check if it's file writeprotected or not.
					if (!JetFileUtils.IsFileWriteProtected(saveDlg.FileName, true, false))
					{
						_gridControlVariables.ExportToXls(saveDlg.FileName);
					}

					// active file with the application on registing .xlsx file.
					var psi = new ProcessStartInfo(saveDlg.FileName);
					psi.UseShellExecute = true;
					Process.Start(psi);
				}
			}
		}
		#endregion

		#region Edit custom property

		/// <summary>
		/// Creates a new custom-property editor inside a 350x240 popup for string values; the popup
		/// lacks a close button, so it is closed by committing the value.
		/// </summary>
		private void InitRepositoryItemPopupContainerEditText()
		{
			var ctime = new UCEditCustomProperty { Dock = DockStyle.Fill };

			var pcText = new PopupContainerControl {Size = new Size(350, 240)};
			pcText.Controls.Add(ctime);

			_repositoryItemPopupContainerEditText.PopupControl = pcText;
			_repositoryItemPopupContainerEditText.ShowPopupCloseButton = false;
		}

		/// <summary>
		/// Creates a new resource selector inside a 400x300 popup for the resource ID editor.
		/// </summary>
		private void InitRepositoryItemPopupContainerSelectResourceId()
		{
			var ctypSelectResource = new UCSelectResource { Dock = DockStyle.Fill };

			var pcSelecteResource = new PopupContainerControl { Size = new Size(400, 300) };
			pcSelecteResource.Controls.Add(ctypSelectResource);

			_repositoryItemPopupContainerEditResourceId.PopupControl = pcSelecteResource;
			_repositoryItemPopupContainerEditResourceId.ShowPopupCloseButton = false;
		}

		/// <summary>
		/// Both popup handlers expect the editor as the first control of the popup container, as
		/// placed by InitRepositoryItemPopupContainerEditText.
		/// </summary>
		private void RepositoryItemPopupContainerEditTextQueryResultValue(object sender, QueryResultValueEventArgs e)
		{
			var container = sender as PopupContainerEdit;
			if (container == null)
			{
				return;
			}

			var property = container.Properties.PopupControl.Controls[0] as UCEditCustomProperty;
			if (property == null)
			{
				return;
			}

			e.Value = property.Result;
		}

		/// <summary>
		/// Loads the focused variable into the custom-property editor before the popup opens.
		/// </summary>
		private void RepositoryItemPopupContainerEditTextQueryPopUp(object sender, CancelEventArgs e)
		{
			var container = sender as PopupContainerEdit;
			if (container == null)
			{
				return;
			}

			var property = container.Properties.PopupControl.Controls[0] as UCEditCustomProperty;
			if (property == null)
			{
				return;
			}

			property.Init(GetFocusedVariable(), null, false);
		}

		/// <summary>
		/// Closing either popup triggers the navigator's EndEdit, which commits the in-place edit
		/// to the row.
		/// </summary>
		private void RepositoryItemPopupContainerEditTextClosed(object sender, ClosedEventArgs e)
		{
			_gridControlVariables.EmbeddedNavigator.NavigatableControl.DoAction(NavigatorButtonType.EndEdit);
		}

		/// <summary>
		/// The chosen resource ID is written straight to the focused variable rather than returned
		/// as the editor value.
		/// </summary>
		private void RepositoryItemPopupContainerResourceIdQueryResultValue(object sender, QueryResultValueEventArgs e)
		{
			var container = sender as PopupContainerEdit;
			if (container == null)
			{
				return;
			}

			var selectResource = container.Properties.PopupControl.Controls[0] as UCSelectResource;
			if (selectResource == null)
			{
				return;
			}

			GetFocusedVariable().ResourceID = selectResource.ResourceId;
		}

		private void RepositoryItemPopupContainerResourceIdQueryPopUp(object sender, CancelEventArgs e)
		{
			var container = sender as PopupContainerEdit;
			if (container == null)
			{
				return;
			}

			var selectResource = container.Properties.PopupControl.Controls[0] as UCSelectResource;
			if (selectResource == null)
			{
				return;
			}

			// The selector lists resources of the current project with ResourceType.NONE and
			// starts at the focused variable's current resource ID.
			selectResource.InitGrid(VarModel.Project.Guid, ResourceType.NONE, GetFocusedVariable().ResourceID);
		}

		private void RepositoryItemPopupContainerResourceIdClosed(object sender, ClosedEventArgs e)
		{
			_gridControlVariables.EmbeddedNavigator.NavigatableControl.DoAction(NavigatorButtonType.EndEdit);
		}
		#endregion

		#region Column visibility
		// a variable can not be both unreferenced and referenced
		// both has effect on Active Filter.
		public bool HideReferenced
		{
			// Setting true filters to "Referenced=false", so only unreferenced variables remain;
			// setting false clears the non-column filter. Turning this on while HideUnreferenced
			// is on replaces that filter and clears the other flag and its check mark.
			get
			{
				return _hideReferenced;
			}
			set
			{
				if (_hideReferenced != value)
				{
					_hideReferenced = value;
					_toolStripMenuItemHideReferenced.Checked = value;
					_gridViewVariables.ActiveFilter.NonColumnFilter = _hideReferenced ? "Referenced=false" : "";
				}

				// Hint: the hide referenced and hide unreferenced cannot be true at the same time,
				if (_hideReferenced && _hideUnreferenced)
				{
					_hideUnreferenced = false;
					_toolStripMenuItemHideUnreferenced.Checked = false;
				}
			}
		}

		// a variable can not be both unreferenced and referenced
		// both has effect on Active Filter.
		public bool HideUnreferenced
		{
			// Mirror of HideReferenced: true keeps only rows with Referenced=true, and turning it
			// on switches HideReferenced off.
			get
			{
				return _hideUnreferenced;
			}
			set
			{
				if (_hideUnreferenced != value)
				{
					_hideUnreferenced = value;
					_toolStripMenuItemHideUnreferenced.Checked = value;
					_gridViewVariables.ActiveFilter.NonColumnFilter = _hideUnreferenced ? "Referenced=true" : "";
				}

				// Hint: the hide referenced and hide unreferenced cannot be true at the same time,
				if (_hideUnreferenced && _hideReferenced)
				{
					_hideReferenced = false;
					_toolStripMenuItemHideReferenced.Checked = false;
				}
			}
		}
		
		/// <summary>
		/// Keeps flags and caption in step with the active filter: an empty non-column filter
		/// clears both flags and both menu checks and restores the plain "Name" caption; otherwise
		/// the caption names whichever hide mode is on.
		/// </summary>
		void ActiveFilter_Changed(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(_gridViewVariables.ActiveFilter.NonColumnFilter))
			{
				_hideUnreferenced = false;
				_toolStripMenuItemHideReferenced.Checked = false;
				_hideReferenced = false;
				_toolStripMenuItemHideUnreferenced.Checked = false;

				_gridColumnName.Caption = "Name";
			}
			else
			{
				if (HideReferenced)
				{
					_gridColumnName.Caption = "Name (hide referenced)";
				}
				else if (HideUnreferenced)
				{
					_gridColumnName.Caption = "Name (hide unreferenced)";
				}
				else
				{
					_gridColumnName.Caption = "Name";
				}
			}
		}
		
		/// <summary>
		/// The menu items use CheckOnClick, so Checked already holds the new state when these
		/// handlers copy it into the properties.
		/// </summary>
		private void ToolStripMenuItemHideReferencedClick(object sender, EventArgs e)
		{
			HideReferenced = _toolStripMenuItemHideReferenced.Checked;
		}

		private void ToolStripMenuItemHideUnreferencedClick(object sender, EventArgs e)
		{
			HideUnreferenced = _toolStripMenuItemHideUnreferenced.Checked;
		}

		/// <summary>
		/// Restores the hide mode from a Referenced filter when the filter panel's box is enabled:
		/// "Referenced=true" sets HideUnreferenced and "Referenced=false" sets HideReferenced.
		/// Disabling only resets the caption and leaves the flags, while empty or unrelated filters
		/// are ignored.
		/// </summary>
		private void UpdateUIFromFilterChanged(bool bFilterEnabled)
		{
			string sFilter = _gridViewVariables.ActiveFilter.NonColumnFilter;
			if (string.IsNullOrEmpty(sFilter))
			{
				return;
			}

			if (sFilter.IndexOf("Referenced", StringComparison.OrdinalIgnoreCase) < 0)
			{
				return;
			}

			if (bFilterEnabled)
			{
				// "true" is tested first, so a filter text containing both words is read as hide
				// unreferenced.
				if (sFilter.IndexOf("true", StringComparison.OrdinalIgnoreCase) > -1) // Referenced = Unreferenced vars.
				{
					_gridColumnName.Caption = "Name (hide unreferenced)";
					_toolStripMenuItemHideUnreferenced.Checked = true;
					_hideUnreferenced = true;
				}
				else if (sFilter.IndexOf("false", StringComparison.OrdinalIgnoreCase) > -1)
				{
					_gridColumnName.Caption = "Name (hide referenced)";
					_toolStripMenuItemHideReferenced.Checked = true;
					_hideReferenced = true;
				}
			}
			else
			{
				// disable all filtering
				_gridColumnName.Caption = "Name";
			}
		}
		#endregion

		/// <summary>
		/// Disposes the component container holding the context menu, then the control tree through
		/// the base class.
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
		/// Builds the controls: the grid with _gridViewVariables as main view and one level node
		/// using _gridViewVariableDetails as detail template, the columns and their repository
		/// editors, the context menu and the overlaid TreeList, and wires every grid, editor, menu
		/// and drag event handled above. The Controller, Is Pointer, Offset, Min, Max, Use Tag DB
		/// and Tag DB link columns are not set visible, and Update Interval is edited in steps of
		/// 100 between 100 and 1000000.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            this._gridViewVariableDetails = new DevExpress.XtraGrid.Views.Grid.GridView();
            this._gridControlVariables = new Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl();
            this._gridViewVariables = new Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView();
            this._gridColumnName = new DevExpress.XtraGrid.Columns.GridColumn();
            this._repositoryItemTextEdit_Default = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this._gridColumnID = new DevExpress.XtraGrid.Columns.GridColumn();
            this._gridColumnGroup = new DevExpress.XtraGrid.Columns.GridColumn();
            this._repositoryItemComboBoxGroup = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this._gridColumnType = new DevExpress.XtraGrid.Columns.GridColumn();
            this._gridColumnAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this._gridColumnHardware = new DevExpress.XtraGrid.Columns.GridColumn();
            this._repositoryItemPopupContainerEditHardware = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
            this._gridColumnUpdateInterval = new DevExpress.XtraGrid.Columns.GridColumn();
            this._repositoryItemSpinEdit_Interval = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this._gridColumnIndirect = new DevExpress.XtraGrid.Columns.GridColumn();
            this._repositoryItemCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this._gridColumnOffset = new DevExpress.XtraGrid.Columns.GridColumn();
            this._repositoryItemCalcEditOffset = new DevExpress.XtraEditors.Repository.RepositoryItemCalcEdit();
            this._gridColumnMin = new DevExpress.XtraGrid.Columns.GridColumn();
            this._repositoryItemCalcEditMinMax = new DevExpress.XtraEditors.Repository.RepositoryItemCalcEdit();
            this._gridColumnMax = new DevExpress.XtraGrid.Columns.GridColumn();
            this._gridColumnUseTagDB = new DevExpress.XtraGrid.Columns.GridColumn();
            this._gridColumnTagDBLink = new DevExpress.XtraGrid.Columns.GridColumn();
            this._repositoryItemButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this._repositoryItemPopupContainerEditText = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
            this._repositoryItemPopupContainerEditResourceId = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
            this.repositoryItemSpinEditOffset = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._toolStripMenuItemAddNew = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this._exportToExcelxlsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripMenuItemShowStructure = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemShowReferences = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripMenuItemHideReferenced = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemHideUnreferenced = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripMenuItemAddHardware = new System.Windows.Forms.ToolStripMenuItem();
            this._treeListVariableDetails = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnAddress = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this._gridViewVariableDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridControlVariables)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridViewVariables)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemTextEdit_Default)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemComboBoxGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemPopupContainerEditHardware)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemSpinEdit_Interval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemCheckEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemCalcEditOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemCalcEditMinMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemPopupContainerEditText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemPopupContainerEditResourceId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditOffset)).BeginInit();
            this._contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._treeListVariableDetails)).BeginInit();
            this.SuspendLayout();
            // 
            // _gridViewVariableDetails
            // 
            this._gridViewVariableDetails.DetailHeight = 999;
            this._gridViewVariableDetails.GridControl = this._gridControlVariables;
            this._gridViewVariableDetails.Name = "_gridViewVariableDetails";
            this._gridViewVariableDetails.Layout += new System.EventHandler(this.GridViewVariableDetailsLayout);
            // 
            // _gridControlVariables
            // 
            this._gridControlVariables.AllowDrop = true;
            this._gridControlVariables.Dock = System.Windows.Forms.DockStyle.Fill;
            gridLevelNode1.LevelTemplate = this._gridViewVariableDetails;
            gridLevelNode1.RelationName = "Level1";
            this._gridControlVariables.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this._gridControlVariables.Location = new System.Drawing.Point(0, 0);
            this._gridControlVariables.MainView = this._gridViewVariables;
            this._gridControlVariables.Name = "_gridControlVariables";
            this._gridControlVariables.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._repositoryItemComboBoxGroup,
            this._repositoryItemSpinEdit_Interval,
            this._repositoryItemTextEdit_Default,
            this._repositoryItemPopupContainerEditHardware,
            this._repositoryItemCheckEdit,
            this._repositoryItemCalcEditMinMax,
            this._repositoryItemCalcEditOffset,
            this._repositoryItemButtonEdit,
            this._repositoryItemPopupContainerEditText,
            this._repositoryItemPopupContainerEditResourceId,
            this.repositoryItemSpinEditOffset});
            this._gridControlVariables.Size = new System.Drawing.Size(738, 516);
            this._gridControlVariables.TabIndex = 1;
            this._gridControlVariables.UseEmbeddedNavigator = true;
            this._gridControlVariables.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._gridViewVariables,
            this._gridViewVariableDetails});
            this._gridControlVariables.ProcessGridKey += new System.Windows.Forms.KeyEventHandler(this.GridControlVariablesProcessGridKey);
            this._gridControlVariables.SizeChanged += new System.EventHandler(this.GridControlVariablesSizeChanged);
            this._gridControlVariables.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this._gridControlVariables.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this._gridControlVariables.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
            this._gridControlVariables.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GridControlVariablesKeyDown);
            // 
            // _gridViewVariables
            // 
            this._gridViewVariables.Appearance.EvenRow.BackColor = System.Drawing.Color.Gainsboro;
            this._gridViewVariables.Appearance.EvenRow.Options.UseBackColor = true;
            this._gridViewVariables.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this._gridColumnName,
            this._gridColumnID,
            this._gridColumnGroup,
            this._gridColumnType,
            this._gridColumnAddress,
            this._gridColumnHardware,
            this._gridColumnUpdateInterval,
            this._gridColumnIndirect,
            this._gridColumnOffset,
            this._gridColumnMin,
            this._gridColumnMax,
            this._gridColumnUseTagDB,
            this._gridColumnTagDBLink});
            this._gridViewVariables.CustomizationFormOwner = null;
            this._gridViewVariables.GridControl = this._gridControlVariables;
            this._gridViewVariables.Name = "_gridViewVariables";
            this._gridViewVariables.OptionsDetail.AllowOnlyOneMasterRowExpanded = true;
            this._gridViewVariables.OptionsDetail.AllowZoomDetail = false;
            this._gridViewVariables.OptionsDetail.ShowDetailTabs = false;
            this._gridViewVariables.OptionsDetail.SmartDetailExpand = false;
            this._gridViewVariables.OptionsDetail.SmartDetailExpandButtonMode = DevExpress.XtraGrid.Views.Grid.DetailExpandButtonMode.AlwaysEnabled;
            this._gridViewVariables.OptionsSelection.MultiSelect = true;
            this._gridViewVariables.OptionsView.EnableAppearanceEvenRow = true;
            this._gridViewVariables.ScrollStyle = DevExpress.XtraGrid.Views.Grid.ScrollStyleFlags.LiveHorzScroll;
            this._gridViewVariables.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.GridViewVariablesCustomDrawCell);
            this._gridViewVariables.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.GridViewVariablesRowCellStyle);
            this._gridViewVariables.MasterRowEmpty += new DevExpress.XtraGrid.Views.Grid.MasterRowEmptyEventHandler(this.GridViewVariablesMasterRowEmpty);
            this._gridViewVariables.MasterRowExpanded += new DevExpress.XtraGrid.Views.Grid.CustomMasterRowEventHandler(this.GridViewVariablesMasterRowExpanded);
            this._gridViewVariables.MasterRowCollapsing += new DevExpress.XtraGrid.Views.Grid.MasterRowCanExpandEventHandler(this.GridViewVariablesMasterRowCollapsing);
            this._gridViewVariables.MasterRowGetChildList += new DevExpress.XtraGrid.Views.Grid.MasterRowGetChildListEventHandler(this.GridViewVariablesMasterRowGetChildList);
            this._gridViewVariables.MasterRowGetRelationCount += new DevExpress.XtraGrid.Views.Grid.MasterRowGetRelationCountEventHandler(this.GridViewVariablesMasterRowGetRelationCount);
            this._gridViewVariables.CustomRowCellEditForEditing += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.GridViewVariablesCustomRowCellEditForEditing);
            this._gridViewVariables.TopRowChanged += new System.EventHandler(this.GridViewVariablesTopRowChanged);
            this._gridViewVariables.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.GridViewVariablesSelectionChanged);
            this._gridViewVariables.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.GridViewVariablesShowingEditor);
            this._gridViewVariables.ShownEditor += new System.EventHandler(this.GridViewVariablesShownEditor);
            this._gridViewVariables.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.GridViewVariablesCellValueChanged);
            this._gridViewVariables.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.GridViewVariablesCellValueChanging);
            this._gridViewVariables.ColumnFilterChanged += new System.EventHandler(this.GridViewVariablesColumnFilterChanged);
            this._gridViewVariables.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GridViewVariablesMouseDown);
            this._gridViewVariables.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GridViewVariablesMouseMove);
            this._gridViewVariables.GotFocus += new System.EventHandler(this.GridViewVariablesGotFocus);
            this._gridViewVariables.Layout += new System.EventHandler(this.GridViewVariablesLayout);
            // 
            // _gridColumnName
            // 
            this._gridColumnName.Caption = "Name";
            this._gridColumnName.ColumnEdit = this._repositoryItemTextEdit_Default;
            this._gridColumnName.FieldName = "Name";
            this._gridColumnName.Name = "_gridColumnName";
            this._gridColumnName.Visible = true;
            this._gridColumnName.VisibleIndex = 0;
            this._gridColumnName.Width = 55;
            // 
            // _repositoryItemTextEdit_Default
            // 
            this._repositoryItemTextEdit_Default.AutoHeight = false;
            this._repositoryItemTextEdit_Default.Name = "_repositoryItemTextEdit_Default";
            // 
            // _gridColumnID
            // 
            this._gridColumnID.AppearanceCell.Options.UseTextOptions = true;
            this._gridColumnID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnID.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnID.Caption = "Object ID";
            this._gridColumnID.FieldName = "ObjectID";
            this._gridColumnID.Name = "_gridColumnID";
            this._gridColumnID.Visible = true;
            this._gridColumnID.VisibleIndex = 1;
            this._gridColumnID.Width = 55;
            // 
            // _gridColumnGroup
            // 
            this._gridColumnGroup.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnGroup.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnGroup.Caption = "Group";
            this._gridColumnGroup.ColumnEdit = this._repositoryItemComboBoxGroup;
            this._gridColumnGroup.FieldName = "VarGroup";
            this._gridColumnGroup.Name = "_gridColumnGroup";
            this._gridColumnGroup.Visible = true;
            this._gridColumnGroup.VisibleIndex = 2;
            this._gridColumnGroup.Width = 55;
            // 
            // _repositoryItemComboBoxGroup
            // 
            this._repositoryItemComboBoxGroup.AllowDropDownWhenReadOnly = DevExpress.Utils.DefaultBoolean.True;
            this._repositoryItemComboBoxGroup.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._repositoryItemComboBoxGroup.Items.AddRange(new object[] {
            "item 1",
            "item 2",
            "item 3"});
            this._repositoryItemComboBoxGroup.Name = "_repositoryItemComboBoxGroup";
            this._repositoryItemComboBoxGroup.PopupSizeable = true;
            this._repositoryItemComboBoxGroup.Sorted = true;
            // 
            // _gridColumnType
            // 
            this._gridColumnType.AppearanceCell.Options.UseTextOptions = true;
            this._gridColumnType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnType.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnType.Caption = "Type";
            this._gridColumnType.FieldName = "VarType";
            this._gridColumnType.Name = "_gridColumnType";
            this._gridColumnType.OptionsColumn.AllowEdit = false;
            this._gridColumnType.OptionsColumn.AllowFocus = false;
            this._gridColumnType.OptionsColumn.ReadOnly = true;
            this._gridColumnType.OptionsColumn.TabStop = false;
            this._gridColumnType.Visible = true;
            this._gridColumnType.VisibleIndex = 3;
            this._gridColumnType.Width = 55;
            // 
            // _gridColumnAddress
            // 
            this._gridColumnAddress.AppearanceCell.Options.UseTextOptions = true;
            this._gridColumnAddress.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnAddress.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnAddress.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnAddress.Caption = "Address";
            this._gridColumnAddress.FieldName = "SourceAddress";
            this._gridColumnAddress.Name = "_gridColumnAddress";
            this._gridColumnAddress.OptionsColumn.AllowEdit = false;
            this._gridColumnAddress.OptionsColumn.AllowFocus = false;
            this._gridColumnAddress.OptionsColumn.ReadOnly = true;
            this._gridColumnAddress.OptionsColumn.TabStop = false;
            this._gridColumnAddress.Visible = true;
            this._gridColumnAddress.VisibleIndex = 5;
            this._gridColumnAddress.Width = 55;
            // 
            // _gridColumnHardware
            // 
            this._gridColumnHardware.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnHardware.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnHardware.Caption = "Controller";
            this._gridColumnHardware.ColumnEdit = this._repositoryItemPopupContainerEditHardware;
            this._gridColumnHardware.FieldName = "SourceHardware";
            this._gridColumnHardware.Name = "_gridColumnHardware";
            this._gridColumnHardware.Width = 55;
            // 
            // _repositoryItemPopupContainerEditHardware
            // 
            this._repositoryItemPopupContainerEditHardware.AutoHeight = false;
            this._repositoryItemPopupContainerEditHardware.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._repositoryItemPopupContainerEditHardware.Name = "_repositoryItemPopupContainerEditHardware";
            this._repositoryItemPopupContainerEditHardware.PopupFormSize = new System.Drawing.Size(400, 200);
            this._repositoryItemPopupContainerEditHardware.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.DoubleClick;
            this._repositoryItemPopupContainerEditHardware.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.PopupEditHardwareQueryPopUp);
            // 
            // _gridColumnUpdateInterval
            // 
            this._gridColumnUpdateInterval.AppearanceCell.Options.UseTextOptions = true;
            this._gridColumnUpdateInterval.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnUpdateInterval.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnUpdateInterval.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnUpdateInterval.Caption = "Update Interval";
            this._gridColumnUpdateInterval.ColumnEdit = this._repositoryItemSpinEdit_Interval;
            this._gridColumnUpdateInterval.FieldName = "SourceUpdateInterval";
            this._gridColumnUpdateInterval.Name = "_gridColumnUpdateInterval";
            this._gridColumnUpdateInterval.Visible = true;
            this._gridColumnUpdateInterval.VisibleIndex = 4;
            this._gridColumnUpdateInterval.Width = 55;
            // 
            // _repositoryItemSpinEdit_Interval
            // 
            this._repositoryItemSpinEdit_Interval.AutoHeight = false;
            this._repositoryItemSpinEdit_Interval.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._repositoryItemSpinEdit_Interval.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._repositoryItemSpinEdit_Interval.IsFloatValue = false;
            this._repositoryItemSpinEdit_Interval.Mask.EditMask = "N00";
            this._repositoryItemSpinEdit_Interval.MaxValue = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this._repositoryItemSpinEdit_Interval.MinValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._repositoryItemSpinEdit_Interval.Name = "_repositoryItemSpinEdit_Interval";
            // 
            // _gridColumnIndirect
            // 
            this._gridColumnIndirect.AppearanceCell.Options.UseTextOptions = true;
            this._gridColumnIndirect.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnIndirect.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnIndirect.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnIndirect.Caption = "Is Pointer";
            this._gridColumnIndirect.ColumnEdit = this._repositoryItemCheckEdit;
            this._gridColumnIndirect.FieldName = "SourceIsIndirect";
            this._gridColumnIndirect.Name = "_gridColumnIndirect";
            this._gridColumnIndirect.Width = 55;
            // 
            // _repositoryItemCheckEdit
            // 
            this._repositoryItemCheckEdit.AutoHeight = false;
            this._repositoryItemCheckEdit.Caption = "Check";
            this._repositoryItemCheckEdit.Name = "_repositoryItemCheckEdit";
            // 
            // _gridColumnOffset
            // 
            this._gridColumnOffset.AppearanceCell.Options.UseTextOptions = true;
            this._gridColumnOffset.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnOffset.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnOffset.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnOffset.Caption = "Offset";
            this._gridColumnOffset.ColumnEdit = this._repositoryItemCalcEditOffset;
            this._gridColumnOffset.FieldName = "SourceOffset";
            this._gridColumnOffset.Name = "_gridColumnOffset";
            this._gridColumnOffset.Width = 55;
            // 
            // _repositoryItemCalcEditOffset
            // 
            this._repositoryItemCalcEditOffset.AutoHeight = false;
            this._repositoryItemCalcEditOffset.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._repositoryItemCalcEditOffset.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this._repositoryItemCalcEditOffset.Mask.EditMask = "N00";
            this._repositoryItemCalcEditOffset.Name = "_repositoryItemCalcEditOffset";
            this._repositoryItemCalcEditOffset.Precision = 0;
            // 
            // _gridColumnMin
            // 
            this._gridColumnMin.AppearanceCell.Options.UseTextOptions = true;
            this._gridColumnMin.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnMin.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnMin.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnMin.Caption = "Min";
            this._gridColumnMin.ColumnEdit = this._repositoryItemCalcEditMinMax;
            this._gridColumnMin.FieldName = "SourceMin";
            this._gridColumnMin.Name = "_gridColumnMin";
            this._gridColumnMin.Width = 55;
            // 
            // _repositoryItemCalcEditMinMax
            // 
            this._repositoryItemCalcEditMinMax.AutoHeight = false;
            this._repositoryItemCalcEditMinMax.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._repositoryItemCalcEditMinMax.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this._repositoryItemCalcEditMinMax.Name = "_repositoryItemCalcEditMinMax";
            // 
            // _gridColumnMax
            // 
            this._gridColumnMax.AppearanceCell.Options.UseTextOptions = true;
            this._gridColumnMax.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnMax.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnMax.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnMax.Caption = "Max";
            this._gridColumnMax.ColumnEdit = this._repositoryItemCalcEditMinMax;
            this._gridColumnMax.FieldName = "SourceMax";
            this._gridColumnMax.Name = "_gridColumnMax";
            this._gridColumnMax.Width = 65;
            // 
            // _gridColumnUseTagDB
            // 
            this._gridColumnUseTagDB.AppearanceCell.Options.UseTextOptions = true;
            this._gridColumnUseTagDB.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnUseTagDB.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnUseTagDB.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnUseTagDB.Caption = "Use Tag DB";
            this._gridColumnUseTagDB.ColumnEdit = this._repositoryItemCheckEdit;
            this._gridColumnUseTagDB.FieldName = "SourceUseTagDBLink";
            this._gridColumnUseTagDB.Name = "_gridColumnUseTagDB";
            // 
            // _gridColumnTagDBLink
            // 
            this._gridColumnTagDBLink.AppearanceHeader.Options.UseTextOptions = true;
            this._gridColumnTagDBLink.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._gridColumnTagDBLink.Caption = "Tag DB link";
            this._gridColumnTagDBLink.ColumnEdit = this._repositoryItemButtonEdit;
            this._gridColumnTagDBLink.FieldName = "SourceTagDBLink";
            this._gridColumnTagDBLink.Name = "_gridColumnTagDBLink";
            this._gridColumnTagDBLink.OptionsColumn.ReadOnly = true;
            // 
            // _repositoryItemButtonEdit
            // 
            this._repositoryItemButtonEdit.AutoHeight = false;
            this._repositoryItemButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._repositoryItemButtonEdit.Name = "_repositoryItemButtonEdit";
            this._repositoryItemButtonEdit.ReadOnly = true;
            this._repositoryItemButtonEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.RepositoryItemButtonEditButtonClick);
            // 
            // _repositoryItemPopupContainerEditText
            // 
            this._repositoryItemPopupContainerEditText.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._repositoryItemPopupContainerEditText.CloseOnLostFocus = false;
            this._repositoryItemPopupContainerEditText.CloseOnOuterMouseClick = false;
            this._repositoryItemPopupContainerEditText.Name = "_repositoryItemPopupContainerEditText";
            this._repositoryItemPopupContainerEditText.QueryResultValue += new DevExpress.XtraEditors.Controls.QueryResultValueEventHandler(this.RepositoryItemPopupContainerEditTextQueryResultValue);
            this._repositoryItemPopupContainerEditText.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.RepositoryItemPopupContainerEditTextQueryPopUp);
            this._repositoryItemPopupContainerEditText.Closed += new DevExpress.XtraEditors.Controls.ClosedEventHandler(this.RepositoryItemPopupContainerEditTextClosed);
            // 
            // _repositoryItemPopupContainerEditResourceId
            // 
            this._repositoryItemPopupContainerEditResourceId.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._repositoryItemPopupContainerEditResourceId.CloseOnLostFocus = false;
            this._repositoryItemPopupContainerEditResourceId.CloseOnOuterMouseClick = false;
            this._repositoryItemPopupContainerEditResourceId.Name = "_repositoryItemPopupContainerEditResourceId";
            this._repositoryItemPopupContainerEditResourceId.QueryResultValue += new DevExpress.XtraEditors.Controls.QueryResultValueEventHandler(this.RepositoryItemPopupContainerResourceIdQueryResultValue);
            this._repositoryItemPopupContainerEditResourceId.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.RepositoryItemPopupContainerResourceIdQueryPopUp);
            this._repositoryItemPopupContainerEditResourceId.Closed += new DevExpress.XtraEditors.Controls.ClosedEventHandler(this.RepositoryItemPopupContainerResourceIdClosed);
            // 
            // repositoryItemSpinEditOffset
            // 
            this.repositoryItemSpinEditOffset.AutoHeight = false;
            this.repositoryItemSpinEditOffset.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemSpinEditOffset.IsFloatValue = false;
            this.repositoryItemSpinEditOffset.Mask.EditMask = "N00";
            this.repositoryItemSpinEditOffset.Name = "repositoryItemSpinEditOffset";
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripMenuItemAddNew,
            this._toolStripMenuItemRemove,
            this._exportToExcelxlsToolStripMenuItem,
            this._toolStripSeparator1,
            this._toolStripMenuItemShowStructure,
            this._toolStripMenuItemShowReferences,
            this.toolStripSeparator2,
            this._toolStripMenuItemHideReferenced,
            this._toolStripMenuItemHideUnreferenced,
            this._toolStripSeparator2,
            this._toolStripMenuItemAddHardware});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.Size = new System.Drawing.Size(223, 220);
            // 
            // _toolStripMenuItemAddNew
            // 
            this._toolStripMenuItemAddNew.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddVar;
            this._toolStripMenuItemAddNew.Name = "_toolStripMenuItemAddNew";
            this._toolStripMenuItemAddNew.Size = new System.Drawing.Size(222, 22);
            this._toolStripMenuItemAddNew.Text = "Add New";
            this._toolStripMenuItemAddNew.ToolTipText = "Add a new Variable";
            this._toolStripMenuItemAddNew.Click += new System.EventHandler(this.ToolStripMenuItemAddNewClick);
            // 
            // _toolStripMenuItemRemove
            // 
            this._toolStripMenuItemRemove.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.DeleteVar;
            this._toolStripMenuItemRemove.Name = "_toolStripMenuItemRemove";
            this._toolStripMenuItemRemove.Size = new System.Drawing.Size(222, 22);
            this._toolStripMenuItemRemove.Text = "Remove";
            this._toolStripMenuItemRemove.ToolTipText = "Remove selected Variables";
            this._toolStripMenuItemRemove.Click += new System.EventHandler(this.ToolStripMenuItemRemoveClick);
            // 
            // _exportToExcelxlsToolStripMenuItem
            // 
            this._exportToExcelxlsToolStripMenuItem.Name = "_exportToExcelxlsToolStripMenuItem";
            this._exportToExcelxlsToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this._exportToExcelxlsToolStripMenuItem.Tag = "ExportToExcel";
            this._exportToExcelxlsToolStripMenuItem.Text = "Export To Excel (*.xls)";
            this._exportToExcelxlsToolStripMenuItem.Click += new System.EventHandler(this.ExportToExcelxlsToolStripMenuItemClick);
            // 
            // _toolStripSeparator1
            // 
            this._toolStripSeparator1.Name = "_toolStripSeparator1";
            this._toolStripSeparator1.Size = new System.Drawing.Size(219, 6);
            // 
            // _toolStripMenuItemShowStructure
            // 
            this._toolStripMenuItemShowStructure.Name = "_toolStripMenuItemShowStructure";
            this._toolStripMenuItemShowStructure.Size = new System.Drawing.Size(222, 22);
            this._toolStripMenuItemShowStructure.Text = "Show Structure";
            this._toolStripMenuItemShowStructure.Click += new System.EventHandler(this.ToolStripMenuItemShowStructureClick);
            // 
            // _toolStripMenuItemShowReferences
            // 
            this._toolStripMenuItemShowReferences.Name = "_toolStripMenuItemShowReferences";
            this._toolStripMenuItemShowReferences.ShortcutKeyDisplayString = "Ctrl+R";
            this._toolStripMenuItemShowReferences.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this._toolStripMenuItemShowReferences.Size = new System.Drawing.Size(222, 22);
            this._toolStripMenuItemShowReferences.Text = "Show References";
            this._toolStripMenuItemShowReferences.Click += new System.EventHandler(this.ToolStripMenuItemShowReferencesClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(219, 6);
            // 
            // _toolStripMenuItemHideReferenced
            // 
            this._toolStripMenuItemHideReferenced.CheckOnClick = true;
            this._toolStripMenuItemHideReferenced.Name = "_toolStripMenuItemHideReferenced";
            this._toolStripMenuItemHideReferenced.Size = new System.Drawing.Size(222, 22);
            this._toolStripMenuItemHideReferenced.Text = "Hide Referenced";
            this._toolStripMenuItemHideReferenced.Click += new System.EventHandler(this.ToolStripMenuItemHideReferencedClick);
            // 
            // _toolStripMenuItemHideUnreferenced
            // 
            this._toolStripMenuItemHideUnreferenced.CheckOnClick = true;
            this._toolStripMenuItemHideUnreferenced.Name = "_toolStripMenuItemHideUnreferenced";
            this._toolStripMenuItemHideUnreferenced.Size = new System.Drawing.Size(222, 22);
            this._toolStripMenuItemHideUnreferenced.Text = "Hide Unreferenced";
            this._toolStripMenuItemHideUnreferenced.Click += new System.EventHandler(this.ToolStripMenuItemHideUnreferencedClick);
            // 
            // _toolStripSeparator2
            // 
            this._toolStripSeparator2.Name = "_toolStripSeparator2";
            this._toolStripSeparator2.Size = new System.Drawing.Size(219, 6);
            // 
            // _toolStripMenuItemAddHardware
            // 
            this._toolStripMenuItemAddHardware.Image = global::Solnolia.JVWorkspaceView.Properties.Resources.AddNewController;
            this._toolStripMenuItemAddHardware.Name = "_toolStripMenuItemAddHardware";
            this._toolStripMenuItemAddHardware.Size = new System.Drawing.Size(222, 22);
            this._toolStripMenuItemAddHardware.Text = "Add Hardware From Tag DB";
            this._toolStripMenuItemAddHardware.Click += new System.EventHandler(this.ToolStripMenuItemAddHardwareFromTagDbClick);
            // 
            // _treeListVariableDetails
            // 
            this._treeListVariableDetails.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnName,
            this.treeListColumnAddress,
            this.treeListColumnType});
            this._treeListVariableDetails.Location = new System.Drawing.Point(26, 110);
            this._treeListVariableDetails.Name = "_treeListVariableDetails";
            this._treeListVariableDetails.Size = new System.Drawing.Size(400, 200);
            this._treeListVariableDetails.TabIndex = 2;
            this._treeListVariableDetails.Visible = false;
            this._treeListVariableDetails.DragDrop += new System.Windows.Forms.DragEventHandler(this.TreeListVariableDetailsDragDrop);
            this._treeListVariableDetails.DragOver += new System.Windows.Forms.DragEventHandler(this.TreeListVariableDetailsDragOver);
            this._treeListVariableDetails.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeListVariableDetailsMouseDown);
            this._treeListVariableDetails.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TreeListVariableDetailsMouseMove);
            // 
            // treeListColumnName
            // 
            this.treeListColumnName.Caption = "Endpoint";
            this.treeListColumnName.FieldName = "Name";
            this.treeListColumnName.Name = "treeListColumnName";
            this.treeListColumnName.OptionsColumn.AllowEdit = false;
            this.treeListColumnName.OptionsColumn.AllowSort = false;
            this.treeListColumnName.OptionsColumn.ReadOnly = true;
            this.treeListColumnName.Visible = true;
            this.treeListColumnName.VisibleIndex = 0;
            this.treeListColumnName.Width = 127;
            // 
            // treeListColumnAddress
            // 
            this.treeListColumnAddress.Caption = "Address";
            this.treeListColumnAddress.FieldName = "Address";
            this.treeListColumnAddress.Name = "treeListColumnAddress";
            this.treeListColumnAddress.OptionsColumn.AllowEdit = false;
            this.treeListColumnAddress.OptionsColumn.AllowMove = false;
            this.treeListColumnAddress.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumnAddress.OptionsColumn.AllowSort = false;
            this.treeListColumnAddress.OptionsColumn.ReadOnly = true;
            this.treeListColumnAddress.Visible = true;
            this.treeListColumnAddress.VisibleIndex = 1;
            this.treeListColumnAddress.Width = 128;
            // 
            // treeListColumnType
            // 
            this.treeListColumnType.Caption = "Type";
            this.treeListColumnType.FieldName = "TypeName";
            this.treeListColumnType.Name = "treeListColumnType";
            this.treeListColumnType.OptionsColumn.AllowEdit = false;
            this.treeListColumnType.OptionsColumn.AllowMove = false;
            this.treeListColumnType.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumnType.OptionsColumn.AllowSort = false;
            this.treeListColumnType.OptionsColumn.ReadOnly = true;
            this.treeListColumnType.Visible = true;
            this.treeListColumnType.VisibleIndex = 2;
            this.treeListColumnType.Width = 127;
            // 
            // VariableGridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._treeListVariableDetails);
            this.Controls.Add(this._gridControlVariables);
            this.Name = "VariableGridView";
            this.Size = new System.Drawing.Size(738, 516);
            ((System.ComponentModel.ISupportInitialize)(this._gridViewVariableDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridControlVariables)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridViewVariables)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemTextEdit_Default)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemComboBoxGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemPopupContainerEditHardware)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemSpinEdit_Interval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemCheckEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemCalcEditOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemCalcEditMinMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemPopupContainerEditText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemPopupContainerEditResourceId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditOffset)).EndInit();
            this._contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._treeListVariableDetails)).EndInit();
            this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The grid that hosts both views and, after construction, the detail TreeList as a child
		/// control.
		/// </summary>
		private JVGridControl _gridControlVariables;
		private ContextMenuStrip _contextMenuStrip;
		private ToolStripMenuItem _toolStripMenuItemAddNew;
		private ToolStripMenuItem _toolStripMenuItemRemove;
		/// <summary>
		/// Detail view template for expanded rows; it shows only placeholder rows, and its Layout
		/// event positions the TreeList.
		/// </summary>
		private GridView _gridViewVariableDetails;
		/// <summary>
		/// Tree shown over an expanded row's detail view; its Tag holds the detail view it covers,
		/// or null when none is expanded.
		/// </summary>
		private TreeList _treeListVariableDetails;
		/// <summary>
		/// Main view of the variable rows; multi-select is on and only one master row can be
		/// expanded at a time.
		/// </summary>
		private JVGridView _gridViewVariables;
		private GridColumn _gridColumnName;
		private GridColumn _gridColumnID;
		private GridColumn _gridColumnGroup;
		private GridColumn _gridColumnType;
		private GridColumn _gridColumnHardware;
		private GridColumn _gridColumnUpdateInterval;
		private GridColumn _gridColumnAddress;
		private GridColumn _gridColumnIndirect;
		private GridColumn _gridColumnOffset;
		private GridColumn _gridColumnMin;
		private GridColumn _gridColumnMax;
		private GridColumn _gridColumnUseTagDB;
		private GridColumn _gridColumnTagDBLink;
		private RepositoryItemComboBox _repositoryItemComboBoxGroup;
		private RepositoryItemSpinEdit _repositoryItemSpinEdit_Interval;
		private RepositoryItemTextEdit _repositoryItemTextEdit_Default;
		private RepositoryItemPopupContainerEdit _repositoryItemPopupContainerEditHardware;
		private RepositoryItemCheckEdit _repositoryItemCheckEdit;
		private RepositoryItemCalcEdit _repositoryItemCalcEditMinMax;
		private RepositoryItemCalcEdit _repositoryItemCalcEditOffset;
		private RepositoryItemButtonEdit _repositoryItemButtonEdit;
		private ToolStripSeparator _toolStripSeparator1;
		private ToolStripMenuItem _toolStripMenuItemShowStructure;
		private ToolStripMenuItem _toolStripMenuItemShowReferences;
		private ToolStripSeparator _toolStripSeparator2;
		private ToolStripMenuItem _toolStripMenuItemAddHardware;
		private ToolStripMenuItem _exportToExcelxlsToolStripMenuItem;
		private RepositoryItemPopupContainerEdit _repositoryItemPopupContainerEditText;
		private RepositoryItemPopupContainerEdit _repositoryItemPopupContainerEditResourceId;
		private ToolStripMenuItem _toolStripMenuItemHideReferenced;
		private ToolStripMenuItem _toolStripMenuItemHideUnreferenced;
		private TreeListColumn treeListColumnName;
		private TreeListColumn treeListColumnAddress;
		private TreeListColumn treeListColumnType;
		private ToolStripSeparator toolStripSeparator2;
		private RepositoryItemSpinEdit repositoryItemSpinEditOffset;
	}
}
