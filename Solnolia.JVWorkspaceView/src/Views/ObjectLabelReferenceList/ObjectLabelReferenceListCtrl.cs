using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.DataTypes;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.UserControls.ObjectPoolItemTextListBox;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository;
using Solnolia.Controls.DevExpressExtensions.XtraGrid;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using Solnolia.Controls.UserControls.PropertyGrid;

namespace Solnolia.JVWorkspaceView.Views.ObjectLabelReferenceList
{
	/// <summary>
	/// Control for the object label list.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true),
	 System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
	 System.Runtime.InteropServices.Guid("1D1F0E4F-F2FC-43E5-B863-684FBF8AE383"),
	 System.Runtime.InteropServices.ProgId("JVWorkspaceView.ObjectLabelReferenceListCtrl")]
	public class ObjectLabelReferenceListCtrl : System.Windows.Forms.UserControl, IObjectLabelReferenceListCtrl
	{
		#region "fields"
		/// <summary>
		/// The native object as a C# class.
		/// </summary>
		private Solnolia.JetComponentFactory.Managed.ObjectLabelReferenceList _objectLabelReferenceList;

		/// <summary>
		/// Guid of the current project
		/// </summary>
		private Guid _guidProject;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The grid control for the label references.
		/// </summary>
		private Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl _jvGridCtrlObjectLabelReferenceList;

		/// <summary>
		/// The grid view for the label references.
		/// </summary>
		private Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView _jvGridViewObjectLabelReferenceList;

		/// <summary>
		/// The combo box for the font types.
		/// </summary>
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox _repositoryItemComboBoxFontType;
		#endregion

		#region Dialog editors
		/// <summary>
		/// The repository item popup <see cref="Solnolia.Controls.UserControls.ObjectPoolItemTextListBox.ObjectPoolItemTextListBox"/> for the items of <see cref="Solnolia.JetComponentFactory.Managed.ObjectLabelReferenceList.GetReferenceableObjects_ObjectToLabel"/>.
		/// </summary>
		RepositoryItemPopupContainerEdit _repositoryItemPopupObjectIdChoiceList = new RepositoryItemPopupContainerEdit();

		/// <summary>
		/// The repository item popup <see cref="Solnolia.Controls.UserControls.ObjectPoolItemTextListBox.ObjectPoolItemTextListBox"/> for the items of <see cref="Solnolia.JetComponentFactory.Managed.ObjectLabelReferenceList.GetReferenceableObjects_StringVariable"/>.
		/// </summary>
		RepositoryItemPopupContainerEdit _repositoryItemPopupStringVariableChoiceList = new RepositoryItemPopupContainerEdit();

		/// <summary>
		/// The repository item popup <see cref="Solnolia.Controls.UserControls.ObjectPoolItemTextListBox.ObjectPoolItemTextListBox"/> for the items of <see cref="Solnolia.JetComponentFactory.Managed.ObjectLabelReferenceList.GetReferenceableObjects_GraphicalReference"/>.
		/// </summary>
		RepositoryItemPopupContainerEdit _repositoryItemPopupGraphicalReferenceChoiceList = new RepositoryItemPopupContainerEdit();
		#endregion

		#region constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public ObjectLabelReferenceListCtrl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		#endregion

		#region IObjectLabelReferenceListCtrl Members
		/// <summary>
		/// Method for the object label list to bind itself to this control.
		/// <see cref="IObjectLabelReferenceListCtrl.Show"/>
		/// </summary>
		/// <param name="guidProject">Guid of the current project</param>
		/// <param name="nativeObjectPtr"><see cref="NativeBase"/></param>
		public bool Show(Guid guidProject, System.IntPtr nativeObjectPtr)
		{
			// the project guid the object belongs to
			_guidProject = guidProject;

			// let's get the native object as a c# class
			ObjectPool op = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(_guidProject);
			// A pointer that is not in this project's pool gives null here, and the cast below
			// also gives null for any other item type; both cases make Show return false.
			ObjectPoolItem opi = (op != null) ? op.GetObjectPoolItem(nativeObjectPtr) : null;
			_objectLabelReferenceList = opi as Solnolia.JetComponentFactory.Managed.ObjectLabelReferenceList;

			// no object so who cares?
			if (_objectLabelReferenceList == null)
				return false;

			// The data source is set before the column lookups below because the grid view creates
			// its columns from the bound list, so ColumnByFieldName would find nothing without it.
			_jvGridCtrlObjectLabelReferenceList.DataSource = _objectLabelReferenceList.LabelReferences;
			// Handlers are attached on every call, so calling Show twice on one control subscribes
			// each handler twice.
			_jvGridViewObjectLabelReferenceList.SelectionChanged += OnGridViewSelectionChanged;
			_jvGridViewObjectLabelReferenceList.GotFocus += OnGridViewGotFocus;
			// The grid view rebinds on its own, but this control has to hear about added rows
			// itself so that it can push the new row into the property grid.
			_objectLabelReferenceList.LabelReferences.ListChanged += OnLabelReferences_ListChanged;

			// a list box for the fonts
			_repositoryItemComboBoxFontType.Items.AddRange(Enum.GetValues(typeof(ISOFontType)));
			// This is set by position before the columns are reordered by name below, so it relies
			// on the bound type's third property being the font type.
			_jvGridViewObjectLabelReferenceList.Columns[2].ColumnEdit = _repositoryItemComboBoxFontType;

			// ObjectToLabelAsString lists all possible labelable objects (ObjectToLabelAsString).
			GridColumn column = _jvGridViewObjectLabelReferenceList.Columns.ColumnByFieldName("ObjectToLabelAsString");
			// Each column lookup is guarded so that a renamed or missing property leaves that
			// column with the default editor instead of throwing.
			if (column != null)
			{
				column.VisibleIndex = 0;
				AddRepositoryItem(_repositoryItemPopupObjectIdChoiceList, column);
			}

			// StringVariableAsString lists all possible string variables (StringVariableAsString).
			column = _jvGridViewObjectLabelReferenceList.Columns.ColumnByFieldName("StringVariableAsString");
			if (column != null)
			{
				column.VisibleIndex = 1;
				AddRepositoryItem(_repositoryItemPopupStringVariableChoiceList, column);
			}

			// FontType lists all possible fonts, an extra list is not needed because of the font types added to the combo box above.
			column = _jvGridViewObjectLabelReferenceList.Columns.ColumnByFieldName("FontType");
			if (column != null)
				column.VisibleIndex = 2;

			// GraphicalReferenceAsString lists all possible graphical references (GraphicalReferenceAsString).
			column = _jvGridViewObjectLabelReferenceList.Columns.ColumnByFieldName("GraphicalReferenceAsString");
			if (column != null)
			{
				column.VisibleIndex = 3;
				AddRepositoryItem(_repositoryItemPopupGraphicalReferenceChoiceList, column);
			}

			// This fills the property grid right after binding so that it shows the initial
			// selection and is not left with a previous object.
			SelectSelectionInPropertyGrid();

			return true;
		}
		#endregion

		#region Events
		/// <summary>
		/// Method for adding the <see cref="Solnolia.Controls.UserControls.ObjectPoolItemTextListBox.ObjectPoolItemTextListBox"/> as repository item of a <see cref="DevExpress.XtraEditors.Popup"/>.
		/// </summary>
		/// <param name="repositoryItem">The repository item to add the <see cref="Solnolia.Controls.UserControls.ObjectPoolItemTextListBox.ObjectPoolItemTextListBox"/> to.</param>
		/// <param name="column">The grid column witch belongs to the repository item.</param>
		void AddRepositoryItem(RepositoryItemPopupContainerEdit repositoryItem, GridColumn column)
		{
			// All three popup editors share the handlers below, which tell the columns apart by
			// the focused column's ColumnEdit, so each repository item must belong to exactly one
			// column.
			column.ColumnEdit = repositoryItem;

			//-----------------------------
			// invisible Items for popups
			//-----------------------------
			_jvGridCtrlObjectLabelReferenceList.RepositoryItems.Add(repositoryItem);

			// create the object pool item list box filling its parent
			ObjectPoolItemTextListBox popupListBox = new ObjectPoolItemTextListBox
			{
				Dock = System.Windows.Forms.DockStyle.Fill
			};
			// Tooltips are resolved from the "id - name" text of each entry, so the image handler
			// depends on the format built in FormatObjectPoolItems.
			popupListBox.ImageNeeded += OnRepositoryItemImageNeeded;

			// add the object pool item list box into a popup
			PopupContainerControl popupControl = new PopupContainerControl();
			popupControl.Controls.Add(popupListBox);

			// save the popup into the repository item
			repositoryItem.PopupControl = popupControl;

			// The list is refilled on every popup instead of once here, because the referenceable
			// objects depend on the focused row and on the current pool contents.
			repositoryItem.QueryPopUp += OnRepositoryItemQueryPopUp;
			repositoryItem.QueryResultValue += OnRepositoryItemQueryResultValue;
		}

		/// <summary>
		/// Method for filling the object pool item list box
		/// </summary>
		/// <param name="sender"><see cref="Solnolia.Controls.UserControls.ObjectPoolItemTextListBox.ObjectPoolItemTextListBox"/>.</param>
		/// <param name="e"><see cref="System.ComponentModel.CancelEventArgs"/>.</param>
		private void OnRepositoryItemQueryPopUp(object sender, CancelEventArgs e)
		{
			// if not used, return and do nothing
			PopupContainerEdit currEdit = sender as PopupContainerEdit;
			// Cancelling keeps an empty popup from opening when the sender is not a popup edit.
			if (currEdit == null)
			{
				e.Cancel = true;
				return;
			}

			// extract objectpool item list box
			foreach (object ctrl in currEdit.Properties.PopupControl.Controls)
			{
				ObjectPoolItemTextListBox objectPoolItemListBox = ctrl as ObjectPoolItemTextListBox;
				ListBoxControl currentListBox = (objectPoolItemListBox != null) ? objectPoolItemListBox.ListBoxControl : null;
				if (currentListBox != null)
				{
					// no focus so no gui
					if (_jvGridViewObjectLabelReferenceList.FocusedColumn == null)
						return;

					// this is the column
					RepositoryItem repositoryItem = _jvGridViewObjectLabelReferenceList.FocusedColumn.ColumnEdit;

					// this is the row = object to edit
					ObjectLabelReference focusedRow = _jvGridViewObjectLabelReferenceList.GetFocusedRow() as ObjectLabelReference;

					// choose object
					if (repositoryItem == _repositoryItemPopupObjectIdChoiceList)
					{
						// Only the object list is filtered by the focused row; this may be null
						// when the new-item row has focus.
						List<ObjectPoolItem> listObjectPoolItem = _objectLabelReferenceList.GetReferenceableObjects_ObjectToLabel(focusedRow);
						List<string> strgList = FormatObjectPoolItems(listObjectPoolItem);

						currentListBox.Items.Clear();
						if (strgList != null)
							currentListBox.Items.AddRange(strgList.ToArray());
					}
					// choose string variable
					else if (repositoryItem == _repositoryItemPopupStringVariableChoiceList)
					{
						List<ObjectPoolItem> listObjectPoolItem = _objectLabelReferenceList.GetReferenceableObjects_StringVariable();
						List<string> strgList = FormatObjectPoolItems(listObjectPoolItem);

						currentListBox.Items.Clear();
						if (strgList != null)
							currentListBox.Items.AddRange(strgList.ToArray());
					}
					// choose graphical reference
					else if (repositoryItem == _repositoryItemPopupGraphicalReferenceChoiceList)
					{
						List<ObjectPoolItem> listObjectPoolItem = _objectLabelReferenceList.GetReferenceableObjects_GraphicalReference();
						List<string> strgList = FormatObjectPoolItems(listObjectPoolItem);

						currentListBox.Items.Clear();
						if (strgList != null)
							currentListBox.Items.AddRange(strgList.ToArray());
					}

					// The list box holds strings, so the cell value is compared through ToString;
					// a null or DBNull cell clears the selection.
					if (_jvGridViewObjectLabelReferenceList.FocusedValue == null ||
						_jvGridViewObjectLabelReferenceList.FocusedValue == System.DBNull.Value)
					{
						currentListBox.SelectedValue = null;
					}
					else
					{
						// select item
						currentListBox.SelectedValue = _jvGridViewObjectLabelReferenceList.FocusedValue.ToString();
					}
					// Only the first list box found in the popup is filled.
					return;
				}
			}
		}

		/// <summary>
		/// Creates the string content of the list box.
		/// </summary>
		/// <param name="objectPoolItems">A sorted list (by object id) of possbile object labels.</param>
		/// <returns>List of strings for the list boxs.</returns>
		private List<string> FormatObjectPoolItems(List<ObjectPoolItem> objectPoolItems)
		{
			// check if we get an empty value
			bool isNullPossible = objectPoolItems.Remove(null);

			// sort it by the id
			objectPoolItems.Sort((ObjectPoolItem x, ObjectPoolItem y) => { return x.ObjectId.CompareTo(y.ObjectId); });

			// create a string array
			var newStringList = new List<string>();

			// add the 'empty' values to the beginning of the sorted list box
			if (isNullPossible)
				newStringList.Add(ResXML.RESOURCE_NULL_NONE);

			// create the string values
			foreach (ObjectPoolItem objectPoolItem in objectPoolItems)
				newStringList.Add(string.Format("{0} - {1}", objectPoolItem.ObjectId, objectPoolItem.Name));

			// Example: ids 12 and 3 with a null entry give the none text, "3 - Name", "12 - Name".
			// The input list is changed in place, with null removed and the rest sorted.
			return newStringList;
		}

		/// <summary>
		/// Method for setting the selected value of the object pool item list box
		/// </summary>
		/// <param name="sender"><see cref="Solnolia.Controls.UserControls.ObjectPoolItemTextListBox.ObjectPoolItemTextListBox"/>.</param>
		/// <param name="e"><see cref="DevExpress.XtraEditors.Controls.QueryResultValueEventArgs"/>.</param>
		private void OnRepositoryItemQueryResultValue(object sender, DevExpress.XtraEditors.Controls.QueryResultValueEventArgs e)
		{ 
			// if not used, return and do nothing
			PopupContainerEdit currEdit = sender as PopupContainerEdit;
			if (currEdit == null)
				return;

			// extract objectpool item selected value
			foreach (object ctrl in currEdit.Properties.PopupControl.Controls)
			{
				ObjectPoolItemTextListBox listBoxControl = ctrl as ObjectPoolItemTextListBox;
				// With no selection e.Value keeps the cell's old value, so closing the popup
				// without picking anything leaves the cell unchanged.
				if (listBoxControl != null && listBoxControl.ListBoxControl.SelectedItem != null)
                    e.Value = listBoxControl.ListBoxControl.SelectedItem;
			}
		}

        void OnRepositoryItemImageNeeded(object sender, ImageNeededEventArgs e)
        {
            // Entries are "id - name", so the text before the first space is the object id; the
            // none entry and text without a space get no image.
            string strg = e.Object.ToString();

            // exit for empty selection
            if (strg == ResXML.RESOURCE_NULL_NONE)
                return;

            // search the space
            int spaceIndex = strg.IndexOf(' ');
            if (spaceIndex < 0)
                return;

            // extract the object id
            uint idObject = uint.Parse(strg.Substring(0, spaceIndex));

            // let's get the object pool, maybe its a different one than the main one, because we are e.g. an adevice in another project
            Guid guidProject = _objectLabelReferenceList.ObjectPool_.GetProjectGuid();

            // Example: "42 - Frame" gives id 42, which is looked up in the pool's own project, so
            // this can differ from the project passed to Show.
            System.Drawing.Bitmap objectTooltip;
            try
            {
                Model.Instance.GetObjectTooltip(guidProject, idObject, out objectTooltip);
            }
            catch (Exception ex)
            {
                // A failed lookup is traced and the entry is shown without an image instead of
                // breaking the list box.
                Model.Instance.TraceEvent(Solnolia.Common.Contracts.Enum.JVTraceEventType.Error, 0, string.Format("Cannot get tooltip for {0}. {1}", strg, ex.Message));
                return;
            }
            
            if (objectTooltip != null)
                e.Image = objectTooltip;   
        }

		private void OnGridViewGotFocus(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Shows the selected rows in the property grid.
		/// </summary>
		/// <param name="sender"><see cref="Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView"/>.</param>
		/// <param name="e"><see cref="DevExpress.Data.SelectionChangedEventArgs"/>.</param>
		private void OnGridViewSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SelectSelectionInPropertyGrid();
		}

		/// <summary>
		/// Inspects the changes of the list.
		/// </summary>
		/// <param name="sender"><see cref="Solnolia.Common.Components.ComponentModel.BindingListWithRemovingEventHandler{T}"/>.</param>
		/// <param name="e"><see cref="System.ComponentModel.ListChangedEventArgs"/>.</param>
		private void OnLabelReferences_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Only this binding-list type is handled, because its indexer is needed to reach the
			// added item.
			BindingListWithRemovingEventHandler<ObjectLabelReference> bindingList = sender as BindingListWithRemovingEventHandler<ObjectLabelReference>;
			if (bindingList == null)
				return;

			// a new item must be selected by default
			if (e.ListChangedType == ListChangedType.ItemAdded && e.NewIndex >= 0 && e.NewIndex < _objectLabelReferenceList.LabelReferences.Count)
			{
				// here the must newly created item
				var labelReferece = bindingList[e.NewIndex];

				// select it in the property grid
				JVPropertyGridControl pgrid = JVPropertyGridControl.InstanceOfMainFrameWithSink;
				// The main property grid may not exist yet.
				if (pgrid != null)
				{
					pgrid.PropGridSetObject(labelReferece);
					pgrid.PropGridShow(true);
					pgrid.PropGridEnabled(true);
				}
			}
		}

		/// <summary>
		/// Select the selected item in the grid to the property grid. If none is selected display none or empty
		/// property grid.
		/// </summary>
		private void SelectSelectionInPropertyGrid()
		{
			// click one or more object view elements
			int[] rowIndices = _jvGridViewObjectLabelReferenceList.GetSelectedRows();
			ArrayList list = new ArrayList();
			foreach (int index in rowIndices)
			{
				// GetRow returns null for rows that are not label references, such as group rows
				// or the new-item row, and those are skipped.
				ObjectLabelReference item = _jvGridViewObjectLabelReferenceList.GetRow(index) as ObjectLabelReference;
				if (item != null)
					list.Add(item);
			}

			// in the default case (no import, selecting a object to edit) select it in the property grid
            JVPropertyGridControl pgrid = JVPropertyGridControl.InstanceOfMainFrameWithSink;
			if (pgrid == null)
				return;
			pgrid.PropGridSetObjects(list);
			// With an empty selection the property grid gets an empty list and is also hidden and
			// disabled.
			bool objIsNotNull = list.Count > 0;
			pgrid.PropGridShow(objIsNotNull);
			pgrid.PropGridEnabled(objIsNotNull);
		}
		#endregion

		#region Clean up
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_jvGridCtrlObjectLabelReferenceList = new Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl();
			_jvGridViewObjectLabelReferenceList = new Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView();
			_repositoryItemComboBoxFontType = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			((System.ComponentModel.ISupportInitialize)(_jvGridCtrlObjectLabelReferenceList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_jvGridViewObjectLabelReferenceList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_repositoryItemComboBoxFontType)).BeginInit();
			this.SuspendLayout();
			// 
			// _jvGridCtrlObjectLabelReferenceList
			// 
			_jvGridCtrlObjectLabelReferenceList.Dock = System.Windows.Forms.DockStyle.Fill;
			_jvGridCtrlObjectLabelReferenceList.EmbeddedNavigator.TextStringFormat = "Label {0} of {1}";
			_jvGridCtrlObjectLabelReferenceList.Location = new System.Drawing.Point(0, 0);
			_jvGridCtrlObjectLabelReferenceList.MainView = _jvGridViewObjectLabelReferenceList;
			_jvGridCtrlObjectLabelReferenceList.Name = "_jvGridCtrlObjectLabelReferenceList";
			_jvGridCtrlObjectLabelReferenceList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            _repositoryItemComboBoxFontType});
			_jvGridCtrlObjectLabelReferenceList.Size = new System.Drawing.Size(581, 238);
			_jvGridCtrlObjectLabelReferenceList.TabIndex = 0;
			_jvGridCtrlObjectLabelReferenceList.UseEmbeddedNavigator = true;
			_jvGridCtrlObjectLabelReferenceList.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            _jvGridViewObjectLabelReferenceList});
			// 
			// _jvGridViewObjectLabelReferenceList
			// 
			_jvGridViewObjectLabelReferenceList.CustomizationFormOwner = null;
			_jvGridViewObjectLabelReferenceList.GridControl = _jvGridCtrlObjectLabelReferenceList;
			_jvGridViewObjectLabelReferenceList.Name = "_jvGridViewObjectLabelReferenceList";
			_jvGridViewObjectLabelReferenceList.OptionsCustomization.AllowQuickHideColumns = false;
			_jvGridViewObjectLabelReferenceList.OptionsSelection.MultiSelect = true;
			_jvGridViewObjectLabelReferenceList.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
			// 
			// _repositoryItemComboBoxFontType
			// 
			_repositoryItemComboBoxFontType.AutoHeight = false;
			_repositoryItemComboBoxFontType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)}
		   );
			_repositoryItemComboBoxFontType.Name = "_repositoryItemComboBoxFontType";
			_repositoryItemComboBoxFontType.ReadOnly = true;
			// 
			// ObjectLabelReferenceListCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(_jvGridCtrlObjectLabelReferenceList);
			this.Name = "ObjectLabelReferenceListCtrl";
			this.Size = new System.Drawing.Size(581, 238);
			((System.ComponentModel.ISupportInitialize)(_jvGridCtrlObjectLabelReferenceList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_jvGridViewObjectLabelReferenceList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_repositoryItemComboBoxFontType)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
