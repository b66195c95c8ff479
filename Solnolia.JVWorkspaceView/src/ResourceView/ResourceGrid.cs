/*
 * Edits one project resource in DevExpress grids and is exposed to COM through IResourceGrid.
 * InitGrid binds the lower grid to the resource value table. For Jversion3 files it also binds an
 * upper grid to the resource-ID table; for other file types it hides the split container and moves
 * the value grid into a plain panel. Events from both views go to shared handlers that check IDs
 * and max lengths, choose a cell editor from each row's type, colour referenced IDs and keep
 * JverIds runtime IDs in step. Edits are wrapped in undo/redo commands on Resource, with
 * _resourceUndoRedoCommand and _isRowAdding shared by ValidatingEditor, OnListChanged,
 * CellValueChanged and the removal code. SetProjectModified marks the resource and project dirty
 * and, when asked, rebuilds the columns between a write and a read of the saved layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Localization;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Components.Imaging;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.DevExpressExtensions.XtraEditors;
using Solnolia.Controls.DevExpressExtensions.XtraGrid;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.JVWorkspaceView.Properties;
using Solnolia.JVWorkspaceView.WorkspaceController;

namespace Solnolia.JVWorkspaceView.ResourceView
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach this
    /// control only through the interfaces it implements, here IResourceGrid; the ProgId and Guid
    /// attributes identify the class for registration.
    /// </summary>
    [ComVisible(true)]
    [ProgId("JVWorkspaceView.ResourceGrid")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("839DFDFE-D453-4DBF-8EEA-E14A875E16AA")]
    public class ResourceGrid : UserControl, IResourceGrid
    {
        /// <summary>
        /// Base point size that the zoom track bar adds to. A bar value of 0 gives 8.25 points, 4
        /// gives 12.25 and the designer maximum of 24 gives 32.25. ReadResourceLayout sets the bar
        /// back to the layout font size minus this value.
        /// </summary>
        private const float DefaultFontSize = 8.25f;

        #region member

        /// <summary>
        /// Accepts one or more upper-case letters, digits or underscores and nothing else. "TEXT_1"
        /// and "IMG2" match; "Text_1", "TEXT-1" and "TEXT 1" do not. ResourceIdValidatingEditor
        /// lets an empty value past this test, and ValidateRow rejects it later.
        /// </summary>
        private readonly Regex _resourceIdRegex = new Regex(@"^[A-Z\d_]+$");
        /// <summary>
        /// Matches either an empty string or a positive integer without a leading zero, with
        /// optional surrounding whitespace. "", "40" and " 12 " match; "0", "012", "-3" and "4a" do
        /// not. MaxLengthValidatingEditor stores the trimmed match, so " 12 " is saved as "12" and
        /// an empty string clears the length.
        /// </summary>
        private readonly Regex _lengthRegex = new Regex(@"^$|^\s*[1-9]\d*\s*$");

        /// <summary>
        /// Starts true and is cleared by the first collapse request in
        /// SplitContainerControlSplitGroupPanelCollapsing. For file types other than Jversion3 that
        /// first request goes through and every later one is cancelled. Nothing sets it back to
        /// true.
        /// </summary>
        private bool _allowExpandSplitterControl = true;

        /// <summary>
        /// Shared by the header, cell and editor appearance code. ReadResourceLayout takes
        /// _normalFont from the layout's header font, and the zoom handler replaces both fonts.
        /// This keeps the bold header of the default language at the same size as the other
        /// headers.
        /// </summary>
        private Font _normalFont;
        private Font _boldFont;

        /// <summary>
        /// Copied from Resource in InitGrid. Some branches choose between the one-grid and two-grid
        /// setup from this copy, others read Resource.ResourceFileType directly; both hold the same
        /// value after InitGrid.
        /// </summary>
        private ResourceFileType _resourceFileType;

        /// <summary>
        /// Set when a popup editor begins to close, either by its QueryCloseUp or by Enter in the
        /// popup control, and cleared by GridCellEndEdit once the edit is posted. While it is set,
        /// CloseOpenEditor returns without doing anything.
        /// </summary>
        private bool _isClosing;

        /// <summary>
        /// Visibility of the two JverId columns, saved before PopulateColumns by
        /// HandleJverIdColumnsVisibility(false) and put back after it by
        /// HandleJverIdColumnsVisibility(true) in SetProjectModified. Both start false.
        /// </summary>
        private bool _gridColumnJverIdVisible;
        private bool _gridColumnJverIdHardwareVisible;

        /// <summary>
        /// True between the first ItemAdded notification for a new row, which opens a
        /// ResourceIdAdded command, and the second, which commits it. A delete or a list reset in
        /// between discards the pending command. While it is set, ValidatingEditor opens no update
        /// command and CellValueChanged commits nothing, so the insertion stays one undo step.
        /// </summary>
        private bool _isRowAdding;

        /// <summary>
        /// ID of the row before the current edit. CellValueChanging captures it and InitNewRow
        /// resets it to DBNull.Value. DBNull.Value marks a row with no earlier ID: CellValueChanged
        /// then registers the ID in JverIds instead of renaming an entry, and
        /// ResourceIdValidatingEditor skips its duplicate lookup.
        /// </summary>
        private object _oldResourceId = DBNull.Value;

        /// <summary>
        /// Unbound JverId columns, created once by HandleJverIdColumns and re-added after each
        /// column rebuild so the same objects keep their settings. Both stay null when HasJverIds
        /// is false, and the hardware column also stays null for files other than Jversion3.
        /// </summary>
        private GridColumn _gridColumnJverId;
        private GridColumn _gridColumnJverIdHardware;

        /// <summary>
        /// Undo command that stays open across several event handlers. ValidatingEditor,
        /// OnListChanged, OnRemoveResourceIds and OnPreallocateResourceIds open it, and later steps
        /// commit it with AddRedoCommand or discard it with CleanupTemporaryData. Undo, Redo and a
        /// list reset set it to null. While it holds a command with ResourceAction.NoChanges,
        /// ValidatingEditor and OnListChanged record nothing.
        /// </summary>
        private ResourceUndoRedoCommand _resourceUndoRedoCommand;

        #endregion member

        #region designer member

        private IContainer components;
        private JVGridControl _resourceGrid;
        private JVGridView _resourceGridView;
        private RepositoryItemTextEdit _repositoryItemTextEdit;
        private RepositoryItemMemoEdit _repositoryItemMemoEdit;
        private RepositoryItemComboBox _repositoryItemComboBoxResourceType;
        private RepositoryItemCheckEdit _repositoryItemCheckEdit;
        private JVSplitContainerControl _splitContainerControl;
        private JVGridControl _hardwareResourceIdGrid;
        private JVGridView _hardwareResourceIdGridView;
        private ImageCollection _imageCollection;
        private ZoomTrackBarControl _zoomTrackBarControl;
        private RepositoryItemPopupContainerEdit _repositoryItemPopupContainerEditText;
        private RepositoryItemPopupContainerEdit _repositoryItemPopupContainerEditTextList;
        private RepositoryItemPopupContainerEdit _repositoryItemPopupContainerEditImage;
        private RepositoryItemPopupContainerEdit _repositoryItemPopupContainerEditImageList;
        private RepositoryItemPopupContainerEdit _repositoryItemPopupContainerEditSVGList;
        private RepositoryItemComboBox _repositoryItemComboBoxCharacterset;
        private PanelControl _panelControl;
        private RepositoryItemPopupContainerEdit _repositoryItemPopupContainerEditSVG;

        #endregion designer member

        #region properties

        /// <summary>
        /// Set only in InitGrid. Most members dereference it without a null check, so they rely on
        /// InitGrid having run first.
        /// </summary>
        private Resource Resource { get; set; }

        /// <summary>
        /// Runtime-ID mapping of the resource. The members here read or change it only after
        /// checking HasJverIds.
        /// </summary>
        private JverIds JverIds { get; set; }

        /// <summary>
        /// Counts language columns as all columns minus the fixed leading columns, minus one more
        /// when the JverId column exists. For example, 7 columns with 4 fixed and a JverId column
        /// give 2 languages. Every other column is counted as a language.
        /// </summary>
        private int LanguageCount => _resourceGridView.Columns.Count - FixedColsVisualization - (HasJverIds ? 1 : 0);

        /// <summary>
        /// Used to look up the workspace item for the property grid, and as the key of the layout
        /// files saved under ProjectItem.ItemPath.
        /// </summary>
        private Guid GuidResource { get; set; }

        /// <summary>
        /// Project that owns the resource. Its ResourceManager supplies resources, ID existence
        /// checks and reference caches, and raises the cache event that InitGrid subscribes to and
        /// Dispose unsubscribes from.
        /// </summary>
        private JVProjectItem ProjectItem { get; set; }

        public string JvsProductVersion { get; set; }

        /// <summary>
        /// Created in InitGrid and again in RebindDataSource after each undo and redo. The
        /// DataViews it creates over Resource.DataSetResources are the grids' data sources.
        /// </summary>
        private DataViewManager DataViewManager { get; set; }

        /// <summary>
        /// Number of leading non-language columns for this file type. Handlers compare a column's
        /// AbsoluteIndex with it to tell language cells apart from the fixed data columns.
        /// </summary>
        private int FixedColsVisualization => ResourceHandlingConstants.GetFixedColsVisualization(_resourceFileType);

        /// <summary>
        /// Set in InitGrid: true only for a Jversion or Jversion3 file on a JVER platform. It
        /// controls whether the JverId column is created and whether JverIds is read or changed
        /// anywhere in this class.
        /// </summary>
        private bool HasJverIds { get; set; }

        #endregion properties

        #region construction / destruction

        public ResourceGrid()
        {
            // GridLocalizer.Active and Localizer.Active are static, so these lines reset the grid
            // and editor strings for every DevExpress control in the process, not just this one.
            GridLocalizer.Active = new GridLocalizer();
            Localizer.Active = new Localizer();

            InitializeComponent();
        }

        /// <summary>
        /// Entry point for COM callers. It runs Dispose(true), which saves the layout and
        /// unsubscribes from the resource manager before the components are disposed.
        /// </summary>
        public void DisposeResourceGridControl() => Dispose(true);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The layout is saved while ProjectItem and the grid views are still alive.
                // Disposing the components first would lose it. A grid that InitGrid never set up
                // has no layout to save.
                if (Resource != null)
                    WriteResourceLayout();

                // The project's resource manager outlives the grid, so the grid stops listening to it.
                if (ProjectItem != null)
                    ProjectItem.ResourceManager.CacheForReferencedResourceIdsChanged -= ResourceManager_CacheForReferencedResourceIdsChanged;

                // SetParentHandle gave both views the same NativeWindow wrapper around the host
                // handle. One ReleaseHandle detaches it for both views and does not destroy the
                // host window.
                NativeWindow nativeWindow = _resourceGridView.CustomizationFormOwner as NativeWindow;
                if (nativeWindow != null)
                {
                    nativeWindow.ReleaseHandle();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer code that wires every grid, editor and split-panel event to the handlers in
        /// this class, so renaming a handler means editing this list. The tags of the three
        /// navigator custom buttons are matched as strings in
        /// ResourceGridEmbeddedNavigatorButtonClick. Their order matters, because
        /// UpdateUiEmbeddedNavigatorButtonRemoveLanguage reads the Remove Language button by index
        /// 2.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ResourceGrid));
            this._resourceGrid = new JVGridControl();
            this._imageCollection = new ImageCollection();
            this._resourceGridView = new JVGridView();
            this._repositoryItemTextEdit = new RepositoryItemTextEdit();
            this._repositoryItemMemoEdit = new RepositoryItemMemoEdit();
            this._repositoryItemComboBoxResourceType = new RepositoryItemComboBox();
            this._repositoryItemCheckEdit = new RepositoryItemCheckEdit();
            this._repositoryItemPopupContainerEditText = new RepositoryItemPopupContainerEdit();
            this._repositoryItemPopupContainerEditTextList = new RepositoryItemPopupContainerEdit();
            this._repositoryItemPopupContainerEditImage = new RepositoryItemPopupContainerEdit();
            this._repositoryItemPopupContainerEditImageList = new RepositoryItemPopupContainerEdit();
            this._repositoryItemPopupContainerEditSVGList = new RepositoryItemPopupContainerEdit();
            this._repositoryItemComboBoxCharacterset = new RepositoryItemComboBox();
            this._repositoryItemPopupContainerEditSVG = new RepositoryItemPopupContainerEdit();
            this._splitContainerControl = new JVSplitContainerControl();
            this._hardwareResourceIdGrid = new JVGridControl();
            this._hardwareResourceIdGridView = new JVGridView();
            this._zoomTrackBarControl = new ZoomTrackBarControl();
            this._panelControl = new PanelControl();
            ((ISupportInitialize)(this._resourceGrid)).BeginInit();
            ((ISupportInitialize)(this._imageCollection)).BeginInit();
            ((ISupportInitialize)(this._resourceGridView)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemTextEdit)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemMemoEdit)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemComboBoxResourceType)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemCheckEdit)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditText)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditTextList)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditImage)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditImageList)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditSVGList)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemComboBoxCharacterset)).BeginInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditSVG)).BeginInit();
            ((ISupportInitialize)(this._splitContainerControl)).BeginInit();
            this._splitContainerControl.SuspendLayout();
            ((ISupportInitialize)(this._hardwareResourceIdGrid)).BeginInit();
            ((ISupportInitialize)(this._hardwareResourceIdGridView)).BeginInit();
            ((ISupportInitialize)(this._zoomTrackBarControl)).BeginInit();
            ((ISupportInitialize)(this._zoomTrackBarControl.Properties)).BeginInit();
            ((ISupportInitialize)(this._panelControl)).BeginInit();
            this.SuspendLayout();
            // 
            // _resourceGrid
            // 
            this._resourceGrid.Dock = DockStyle.Fill;
            this._resourceGrid.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this._resourceGrid.EmbeddedNavigator.Buttons.Append.Visible = false;
            this._resourceGrid.EmbeddedNavigator.Buttons.ImageList = this._imageCollection;
            this._resourceGrid.EmbeddedNavigator.CustomButtons.AddRange(new NavigatorCustomButton[] {
                new NavigatorCustomButton(-1, 0, true, true, "Refresh referenced Resource IDs", "RefreshReferencedResourceIds"),
                new NavigatorCustomButton(-1, 1, true, true, "Add Language", "AddLanguage"),
                new NavigatorCustomButton(-1, 2, true, true, "Remove Language", "RemoveLanguage")});
            this._resourceGrid.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._resourceGrid.EmbeddedNavigator.ButtonClick += new NavigatorButtonClickEventHandler(this.ResourceGridEmbeddedNavigatorButtonClick);
            this._resourceGrid.Location = new System.Drawing.Point(0, 0);
            this._resourceGrid.MainView = this._resourceGridView;
            this._resourceGrid.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._resourceGrid.Name = "_resourceGrid";
            this._resourceGrid.RepositoryItems.AddRange(new RepositoryItem[] {
                this._repositoryItemTextEdit,
                this._repositoryItemMemoEdit,
                this._repositoryItemComboBoxResourceType,
                this._repositoryItemCheckEdit,
                this._repositoryItemPopupContainerEditText,
                this._repositoryItemPopupContainerEditTextList,
                this._repositoryItemPopupContainerEditImage,
                this._repositoryItemPopupContainerEditImageList,
                this._repositoryItemPopupContainerEditSVGList,
                this._repositoryItemComboBoxCharacterset,
                this._repositoryItemPopupContainerEditSVG});
            this._resourceGrid.Size = new System.Drawing.Size(917, 190);
            this._resourceGrid.TabIndex = 2;
            this._resourceGrid.UseEmbeddedNavigator = true;
            this._resourceGrid.ViewCollection.AddRange(new BaseView[] {
                this._resourceGridView});
            // 
            // _imageCollection
            // 
            this._imageCollection.ImageStream = ((ImageCollectionStreamer)(resources.GetObject("_imageCollection.ImageStream")));
            this._imageCollection.InsertImage(Properties.Resources.refresh_16xSM, "refresh_16xSM", typeof(Properties.Resources), 0);
            this._imageCollection.Images.SetKeyName(0, "refresh_16xSM");
            this._imageCollection.Images.SetKeyName(1, "LanguageAdd_Nav.png");
            this._imageCollection.Images.SetKeyName(2, "LanguageDelete_Nav.png");
            // 
            // _resourceGridView
            // 
            this._resourceGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.Gainsboro;
            this._resourceGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this._resourceGridView.Appearance.OddRow.Options.UseBackColor = true;
            this._resourceGridView.CustomizationFormOwner = null;
            this._resourceGridView.GridControl = this._resourceGrid;
            this._resourceGridView.Name = "_resourceGridView";
            this._resourceGridView.OptionsBehavior.AllowAddRows = DefaultBoolean.True;
            this._resourceGridView.OptionsBehavior.AllowDeleteRows = DefaultBoolean.True;
            this._resourceGridView.OptionsBehavior.AutoExpandAllGroups = true;
            this._resourceGridView.OptionsCustomization.AllowRowSizing = true;
            this._resourceGridView.OptionsLayout.Columns.StoreAllOptions = true;
            this._resourceGridView.OptionsLayout.Columns.StoreAppearance = true;
            this._resourceGridView.OptionsLayout.StoreAllOptions = true;
            this._resourceGridView.OptionsLayout.StoreAppearance = true;
            this._resourceGridView.OptionsNavigation.AutoFocusNewRow = true;
            this._resourceGridView.OptionsSelection.MultiSelect = true;
            this._resourceGridView.OptionsView.ColumnAutoWidth = false;
            this._resourceGridView.OptionsView.EnableAppearanceEvenRow = true;
            this._resourceGridView.OptionsView.EnableAppearanceOddRow = true;
            this._resourceGridView.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
            this._resourceGridView.OptionsView.RowAutoHeight = true;
            this._resourceGridView.OptionsView.ShowGroupedColumns = true;
            this._resourceGridView.DragObjectStart += new DragObjectStartEventHandler(this.ResourceGridViewDragObjectStart);
            this._resourceGridView.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(this.ResourceGridViewCustomDrawColumnHeader);
            this._resourceGridView.CustomDrawCell += new RowCellCustomDrawEventHandler(this.ResourceGridViewCustomDrawCell);
            this._resourceGridView.CustomRowCellEditForEditing += new CustomRowCellEditEventHandler(this.ResourceGridViewCustomRowCellEditForEditing);
            this._resourceGridView.PopupMenuShowing += new PopupMenuShowingEventHandler(this.ResourceGridViewPopupMenuShowing);
            this._resourceGridView.ShowCustomizationForm += new EventHandler(this.ResourceGridViewShowCustomizationForm);
            this._resourceGridView.ShowingEditor += new CancelEventHandler(this.ResourceGridViewShowingEditor);
            this._resourceGridView.InitNewRow += new InitNewRowEventHandler(this.ResourceGridViewInitNewRow);
            this._resourceGridView.CellValueChanged += new CellValueChangedEventHandler(this.ResourceGridViewCellValueChanged);
            this._resourceGridView.CellValueChanging += new CellValueChangedEventHandler(this.ResourceGridViewCellValueChanging);
            this._resourceGridView.InvalidRowException += new InvalidRowExceptionEventHandler(this.ResourceGridViewInvalidRowException);
            this._resourceGridView.ValidateRow += new ValidateRowEventHandler(this.ResourceGridViewValidateRow);
            this._resourceGridView.CustomUnboundColumnData += new CustomColumnDataEventHandler(this.ResourceGridViewCustomUnboundColumnData);
            this._resourceGridView.KeyDown += new KeyEventHandler(this.ResourceGridViewKeyDown);
            this._resourceGridView.ValidatingEditor += new BaseContainerValidateEditorEventHandler(this.ResourceGridViewValidatingEditor);
            // 
            // _repositoryItemTextEdit
            // 
            this._repositoryItemTextEdit.CharacterCasing = CharacterCasing.Upper;
            this._repositoryItemTextEdit.Name = "_repositoryItemTextEdit";
            // 
            // _repositoryItemMemoEdit
            // 
            this._repositoryItemMemoEdit.Name = "_repositoryItemMemoEdit";
            this._repositoryItemMemoEdit.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this._repositoryItemMemoEdit.WordWrap = false;
            // 
            // _repositoryItemComboBoxResourceType
            // 
            this._repositoryItemComboBoxResourceType.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this._repositoryItemComboBoxResourceType.Name = "_repositoryItemComboBoxResourceType";
            this._repositoryItemComboBoxResourceType.TextEditStyle = TextEditStyles.DisableTextEditor;
            this._repositoryItemComboBoxResourceType.Closed += new ClosedEventHandler(this.RepositoryItemComboBoxResourceTypeClosed);
            // 
            // _repositoryItemCheckEdit
            // 
            this._repositoryItemCheckEdit.Caption = "Check";
            this._repositoryItemCheckEdit.Name = "_repositoryItemCheckEdit";
            // 
            // _repositoryItemPopupContainerEditText
            // 
            this._repositoryItemPopupContainerEditText.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this._repositoryItemPopupContainerEditText.CloseOnLostFocus = false;
            this._repositoryItemPopupContainerEditText.CloseOnOuterMouseClick = false;
            this._repositoryItemPopupContainerEditText.Name = "_repositoryItemPopupContainerEditText";
            this._repositoryItemPopupContainerEditText.PopupFormMinSize = new System.Drawing.Size(467, 289);
            this._repositoryItemPopupContainerEditText.UsePopupControlMinSize = true;
            this._repositoryItemPopupContainerEditText.QueryResultValue += new QueryResultValueEventHandler(this.RepositoryItemPopupContainerEditTextQueryResultValue);
            this._repositoryItemPopupContainerEditText.QueryCloseUp += new CancelEventHandler(this.RepositoryItemPopupContainerEditTextQueryCloseUp);
            this._repositoryItemPopupContainerEditText.QueryPopUp += new CancelEventHandler(this.RepositoryItemPopupContainerEditTextQueryPopUp);
            this._repositoryItemPopupContainerEditText.Closed += new ClosedEventHandler(this.RepositoryItemPopupContainerEditTextClosed);
            // 
            // _repositoryItemPopupContainerEditTextList
            // 
            this._repositoryItemPopupContainerEditTextList.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this._repositoryItemPopupContainerEditTextList.CloseOnLostFocus = false;
            this._repositoryItemPopupContainerEditTextList.CloseOnOuterMouseClick = false;
            this._repositoryItemPopupContainerEditTextList.Name = "_repositoryItemPopupContainerEditTextList";
            this._repositoryItemPopupContainerEditTextList.PopupFormMinSize = new System.Drawing.Size(467, 289);
            this._repositoryItemPopupContainerEditTextList.UsePopupControlMinSize = true;
            this._repositoryItemPopupContainerEditTextList.QueryResultValue += new QueryResultValueEventHandler(this.RepositoryItemPopupContainerEditTextListQueryResultValue);
            this._repositoryItemPopupContainerEditTextList.QueryCloseUp += new CancelEventHandler(this.RepositoryItemPopupContainerEditTextListQueryCloseUp);
            this._repositoryItemPopupContainerEditTextList.QueryPopUp += new CancelEventHandler(this.RepositoryItemPopupContainerEditTextListQueryPopUp);
            this._repositoryItemPopupContainerEditTextList.Closed += new ClosedEventHandler(this.RepositoryItemPopupContainerEditTextListClosed);
            // 
            // _repositoryItemPopupContainerEditImage
            // 
            this._repositoryItemPopupContainerEditImage.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this._repositoryItemPopupContainerEditImage.CloseOnLostFocus = false;
            this._repositoryItemPopupContainerEditImage.CloseOnOuterMouseClick = false;
            this._repositoryItemPopupContainerEditImage.Name = "_repositoryItemPopupContainerEditImage";
            this._repositoryItemPopupContainerEditImage.PopupFormMinSize = new System.Drawing.Size(467, 289);
            this._repositoryItemPopupContainerEditImage.UsePopupControlMinSize = true;
            this._repositoryItemPopupContainerEditImage.QueryResultValue += new QueryResultValueEventHandler(this.RepositoryItemPopupContainerImageQueryResultValue);
            this._repositoryItemPopupContainerEditImage.QueryCloseUp += new CancelEventHandler(this.RepositoryItemPopupContainerEditImageQueryCloseUp);
            this._repositoryItemPopupContainerEditImage.QueryPopUp += new CancelEventHandler(this.RepositoryItemPopupContainerImageQueryPopUp);
            this._repositoryItemPopupContainerEditImage.Closed += new ClosedEventHandler(this.RepositoryItemPopupContainerEditImageClosed);
            // 
            // _repositoryItemPopupContainerEditImageList
            // 
            this._repositoryItemPopupContainerEditImageList.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this._repositoryItemPopupContainerEditImageList.CloseOnLostFocus = false;
            this._repositoryItemPopupContainerEditImageList.CloseOnOuterMouseClick = false;
            this._repositoryItemPopupContainerEditImageList.Name = "_repositoryItemPopupContainerEditImageList";
            this._repositoryItemPopupContainerEditImageList.PopupFormMinSize = new System.Drawing.Size(467, 289);
            this._repositoryItemPopupContainerEditImageList.UsePopupControlMinSize = true;
            this._repositoryItemPopupContainerEditImageList.QueryResultValue += new QueryResultValueEventHandler(this.RepositoryItemPopupContainerImageListQueryResultValue);
            this._repositoryItemPopupContainerEditImageList.QueryCloseUp += new CancelEventHandler(this.RepositoryItemPopupContainerEditImageListQueryCloseUp);
            this._repositoryItemPopupContainerEditImageList.QueryPopUp += new CancelEventHandler(this.RepositoryItemPopupContainerImageListQueryPopUp);
            this._repositoryItemPopupContainerEditImageList.Closed += new ClosedEventHandler(this.RepositoryItemPopupContainerEditImageListClosed);
            // 
            // _repositoryItemPopupContainerEditSVGList
            // 
            this._repositoryItemPopupContainerEditSVGList.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this._repositoryItemPopupContainerEditSVGList.CloseOnLostFocus = false;
            this._repositoryItemPopupContainerEditSVGList.CloseOnOuterMouseClick = false;
            this._repositoryItemPopupContainerEditSVGList.Name = "_repositoryItemPopupContainerEditSVGList";
            this._repositoryItemPopupContainerEditSVGList.PopupFormMinSize = new System.Drawing.Size(467, 289);
            this._repositoryItemPopupContainerEditSVGList.UsePopupControlMinSize = true;
            this._repositoryItemPopupContainerEditSVGList.QueryResultValue += new QueryResultValueEventHandler(this.RepositoryItemPopupContainerSVGListQueryResultValue);
            this._repositoryItemPopupContainerEditSVGList.QueryCloseUp += new CancelEventHandler(this.RepositoryItemPopupContainerEditSVGListQueryCloseUp);
            this._repositoryItemPopupContainerEditSVGList.QueryPopUp += new CancelEventHandler(this.RepositoryItemPopupContainerSVGListQueryPopUp);
            this._repositoryItemPopupContainerEditSVGList.Closed += new ClosedEventHandler(this.RepositoryItemPopupContainerEditSVGListClosed);
            // 
            // _repositoryItemComboBoxCharacterset
            // 
            this._repositoryItemComboBoxCharacterset.AllowNullInput = DefaultBoolean.False;
            this._repositoryItemComboBoxCharacterset.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this._repositoryItemComboBoxCharacterset.Name = "_repositoryItemComboBoxCharacterset";
            this._repositoryItemComboBoxCharacterset.TextEditStyle = TextEditStyles.DisableTextEditor;
            this._repositoryItemComboBoxCharacterset.DrawItem += new ListBoxDrawItemEventHandler(this.RepositoryItemComboBoxCharactersetDrawItem);
            this._repositoryItemComboBoxCharacterset.Closed += new ClosedEventHandler(this.RepositoryItemComboBoxCharactersetClosed);
            // 
            // _repositoryItemPopupContainerEditSVG
            // 
            this._repositoryItemPopupContainerEditSVG.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this._repositoryItemPopupContainerEditSVG.CloseOnLostFocus = false;
            this._repositoryItemPopupContainerEditSVG.CloseOnOuterMouseClick = false;
            this._repositoryItemPopupContainerEditSVG.Name = "_repositoryItemPopupContainerEditSVG";
            this._repositoryItemPopupContainerEditSVG.PopupFormMinSize = new System.Drawing.Size(467, 289);
            this._repositoryItemPopupContainerEditSVG.UsePopupControlMinSize = true;
            this._repositoryItemPopupContainerEditSVG.QueryResultValue += new QueryResultValueEventHandler(this.RepositoryItemPopupContainerEditSvgQueryResultValue);
            this._repositoryItemPopupContainerEditSVG.QueryCloseUp += new CancelEventHandler(this.RepositoryItemPopupContainerEditSvgQueryCloseUp);
            this._repositoryItemPopupContainerEditSVG.QueryPopUp += new CancelEventHandler(this.RepositoryItemPopupContainerEditSvgQueryPopUp);
            this._repositoryItemPopupContainerEditSVG.Closed += new ClosedEventHandler(this.RepositoryItemPopupContainerEditSvgClosed);
            // 
            // _splitContainerControl
            // 
            this._splitContainerControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this._splitContainerControl.CollapsePanel = SplitCollapsePanel.Panel1;
            this._splitContainerControl.FixedPanel = SplitFixedPanel.None;
            this._splitContainerControl.Horizontal = false;
            this._splitContainerControl.Location = new System.Drawing.Point(0, 0);
            this._splitContainerControl.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._splitContainerControl.Name = "_splitContainerControl";
            this._splitContainerControl.Panel1.BorderStyle = BorderStyles.Default;
            this._splitContainerControl.Panel1.Controls.Add(this._hardwareResourceIdGrid);
            this._splitContainerControl.Panel1.ShowCaption = true;
            this._splitContainerControl.Panel1.Text = "Edit Hardware Resource IDs";
            this._splitContainerControl.Panel2.BorderStyle = BorderStyles.Default;
            this._splitContainerControl.Panel2.Controls.Add(this._resourceGrid);
            this._splitContainerControl.Panel2.ShowCaption = true;
            this._splitContainerControl.Panel2.Text = "Edit Resources";
            this._splitContainerControl.Size = new System.Drawing.Size(921, 402);
            this._splitContainerControl.SplitterPosition = 179;
            this._splitContainerControl.TabIndex = 0;
            this._splitContainerControl.SplitGroupPanelCollapsing += new SplitGroupPanelCollapsingEventHandler(this.SplitContainerControlSplitGroupPanelCollapsing);
            // 
            // _hardwareResourceIdGrid
            // 
            this._hardwareResourceIdGrid.Dock = DockStyle.Fill;
            this._hardwareResourceIdGrid.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this._hardwareResourceIdGrid.EmbeddedNavigator.Buttons.Append.Visible = false;
            this._hardwareResourceIdGrid.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._hardwareResourceIdGrid.EmbeddedNavigator.ButtonClick += new NavigatorButtonClickEventHandler(this.HardwareResourceIdGridEmbeddedNavigatorButtonClick);
            this._hardwareResourceIdGrid.Location = new System.Drawing.Point(0, 0);
            this._hardwareResourceIdGrid.MainView = this._hardwareResourceIdGridView;
            this._hardwareResourceIdGrid.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._hardwareResourceIdGrid.Name = "_hardwareResourceIdGrid";
            this._hardwareResourceIdGrid.Size = new System.Drawing.Size(917, 152);
            this._hardwareResourceIdGrid.TabIndex = 1;
            this._hardwareResourceIdGrid.UseEmbeddedNavigator = true;
            this._hardwareResourceIdGrid.ViewCollection.AddRange(new BaseView[] {
                this._hardwareResourceIdGridView});
            // 
            // _hardwareResourceIdGridView
            // 
            this._hardwareResourceIdGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.Gainsboro;
            this._hardwareResourceIdGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this._hardwareResourceIdGridView.CustomizationFormOwner = null;
            this._hardwareResourceIdGridView.GridControl = this._hardwareResourceIdGrid;
            this._hardwareResourceIdGridView.Name = "_hardwareResourceIdGridView";
            this._hardwareResourceIdGridView.OptionsBehavior.AllowAddRows = DefaultBoolean.True;
            this._hardwareResourceIdGridView.OptionsBehavior.AllowDeleteRows = DefaultBoolean.True;
            this._hardwareResourceIdGridView.OptionsBehavior.AutoExpandAllGroups = true;
            this._hardwareResourceIdGridView.OptionsLayout.Columns.StoreAllOptions = true;
            this._hardwareResourceIdGridView.OptionsLayout.Columns.StoreAppearance = true;
            this._hardwareResourceIdGridView.OptionsLayout.StoreAllOptions = true;
            this._hardwareResourceIdGridView.OptionsLayout.StoreAppearance = true;
            this._hardwareResourceIdGridView.OptionsNavigation.AutoFocusNewRow = true;
            this._hardwareResourceIdGridView.OptionsSelection.MultiSelect = true;
            this._hardwareResourceIdGridView.OptionsView.ColumnAutoWidth = false;
            this._hardwareResourceIdGridView.OptionsView.EnableAppearanceEvenRow = true;
            this._hardwareResourceIdGridView.OptionsView.EnableAppearanceOddRow = true;
            this._hardwareResourceIdGridView.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
            this._hardwareResourceIdGridView.OptionsView.RowAutoHeight = true;
            this._hardwareResourceIdGridView.OptionsView.ShowGroupedColumns = true;
            this._hardwareResourceIdGridView.CustomDrawCell += new RowCellCustomDrawEventHandler(this.HardwareResourceIdGridViewCustomDrawCell);
            this._hardwareResourceIdGridView.PopupMenuShowing += new PopupMenuShowingEventHandler(this.HardwareResourceIdGridViewPopupMenuShowing);
            this._hardwareResourceIdGridView.ShowCustomizationForm += new EventHandler(this.HardwareResourceIdGridViewShowCustomizationForm);
            this._hardwareResourceIdGridView.ShowingEditor += new CancelEventHandler(this.HardwareResourceIdGridViewShowingEditor);
            this._hardwareResourceIdGridView.InitNewRow += new InitNewRowEventHandler(this.HardwareResourceIdGridViewInitNewRow);
            this._hardwareResourceIdGridView.CellValueChanged += new CellValueChangedEventHandler(this.HardwareResourceIdGridViewCellValueChanged);
            this._hardwareResourceIdGridView.CellValueChanging += new CellValueChangedEventHandler(this.HardwareResourceIdGridViewCellValueChanging);
            this._hardwareResourceIdGridView.InvalidRowException += new InvalidRowExceptionEventHandler(this.HardwareResourceIdGridViewInvalidRowException);
            this._hardwareResourceIdGridView.ValidateRow += new ValidateRowEventHandler(this.HardwareResourceIdGridViewValidateRow);
            this._hardwareResourceIdGridView.RowUpdated += new RowObjectEventHandler(this.HardwareResourceIdGridViewRowUpdated);
            this._hardwareResourceIdGridView.CustomUnboundColumnData += new CustomColumnDataEventHandler(this.HardwareResourceIdGridViewCustomUnboundColumnData);
            this._hardwareResourceIdGridView.KeyDown += new KeyEventHandler(this.HardwareResourceIdGridViewKeyDown);
            this._hardwareResourceIdGridView.ValidatingEditor += new BaseContainerValidateEditorEventHandler(this.HardwareResourceIdGridViewValidatingEditor);
            // 
            // _zoomTrackBarControl
            // 
            this._zoomTrackBarControl.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._zoomTrackBarControl.EditValue = null;
            this._zoomTrackBarControl.Location = new System.Drawing.Point(681, 410);
            this._zoomTrackBarControl.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._zoomTrackBarControl.Name = "_zoomTrackBarControl";
            this._zoomTrackBarControl.Properties.LargeChange = 4;
            this._zoomTrackBarControl.Properties.Maximum = 24;
            this._zoomTrackBarControl.Properties.Middle = 5;
            this._zoomTrackBarControl.Properties.ScrollThumbStyle = ScrollThumbStyle.ArrowDownRight;
            this._zoomTrackBarControl.Size = new System.Drawing.Size(240, 23);
            this._zoomTrackBarControl.TabIndex = 3;
            this._zoomTrackBarControl.TabStop = false;
            this._zoomTrackBarControl.EditValueChanged += new EventHandler(this.ZoomTrackBarControlEditValueChanged);
            // 
            // _panelControl
            // 
            this._panelControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this._panelControl.Location = new System.Drawing.Point(0, 0);
            this._panelControl.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._panelControl.Name = "_panelControl";
            this._panelControl.Size = new System.Drawing.Size(921, 402);
            this._panelControl.TabIndex = 4;
            // 
            // ResourceGrid
            // 
            this.AccessibleName = "ResourceView";
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._zoomTrackBarControl);
            this.Controls.Add(this._splitContainerControl);
            this.Controls.Add(this._panelControl);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "ResourceGrid";
            this.Size = new System.Drawing.Size(921, 442);
            ((ISupportInitialize)(this._resourceGrid)).EndInit();
            ((ISupportInitialize)(this._imageCollection)).EndInit();
            ((ISupportInitialize)(this._resourceGridView)).EndInit();
            ((ISupportInitialize)(this._repositoryItemTextEdit)).EndInit();
            ((ISupportInitialize)(this._repositoryItemMemoEdit)).EndInit();
            ((ISupportInitialize)(this._repositoryItemComboBoxResourceType)).EndInit();
            ((ISupportInitialize)(this._repositoryItemCheckEdit)).EndInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditText)).EndInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditTextList)).EndInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditImage)).EndInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditImageList)).EndInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditSVGList)).EndInit();
            ((ISupportInitialize)(this._repositoryItemComboBoxCharacterset)).EndInit();
            ((ISupportInitialize)(this._repositoryItemPopupContainerEditSVG)).EndInit();
            ((ISupportInitialize)(this._splitContainerControl)).EndInit();
            this._splitContainerControl.ResumeLayout(false);
            ((ISupportInitialize)(this._hardwareResourceIdGrid)).EndInit();
            ((ISupportInitialize)(this._hardwareResourceIdGridView)).EndInit();
            ((ISupportInitialize)(this._zoomTrackBarControl.Properties)).EndInit();
            ((ISupportInitialize)(this._zoomTrackBarControl)).EndInit();
            ((ISupportInitialize)(this._panelControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion construction / destruction

        #region initialization

        /// <summary>
        /// Interface method. Called on object opening. Tricky is, that this IV is opened every time on create.
        /// </summary>
        /// <param name="guidResource"></param>
        /// <param name="guidProject"></param>
        /// <param name="hwndParent"></param>
        public void InitGrid(Guid guidResource, Guid guidProject, IntPtr hwndParent)
        {
            // InitGrid must run once before any other public member is used, because Resource,
            // ProjectItem, both data sources and the column setup are created only here.
            SetParentHandle(hwndParent);
            GuidResource = guidResource;
            ProjectItem = Model.Instance.GetProjectFromGuid(guidProject);
            // Removed again in Dispose. The handler only repaints both grids, so the green
            // highlighting of referenced IDs follows each cache rebuild.
            ProjectItem.ResourceManager.CacheForReferencedResourceIdsChanged += ResourceManager_CacheForReferencedResourceIdsChanged;
            Resource = ProjectItem.ResourceManager.GetResource(guidResource, false);
            _resourceFileType = Resource.ResourceFileType;
            // JverIds apply only to Jversion and Jversion3 files on a JVER platform. For every
            // other combination no JverId column is created and JverIds is never touched.
            HasJverIds = PlatformIdentification.IsJVERPlatform(ProjectItem.PlatformType, false) &&
                         (ResourceFileType.Jversion3.Equals(_resourceFileType) || ResourceFileType.Jversion.Equals(_resourceFileType));
            JverIds = Resource.JverIds;

            _hardwareResourceIdGrid.ShowOnlyPredefinedDetails = true;

            // Fills the type combo with every ResourceType except the first and last values that
            // Enum.GetValues returns, which it orders by underlying value. The items are boxed
            // enum values, not strings.
            var enums = Enum.GetValues(typeof(ResourceType));
            int i = -1;
            foreach (var resourceType in enums)
            {
                i++;
                // Index 0 and GetUpperBound(0), the last index, are the two ends skipped; every
                // value in between is added in order.
                if (i.Equals(0) || i.Equals(enums.GetUpperBound(0)))
                {
                    continue;
                }

                _repositoryItemComboBoxResourceType.Items.Add(resourceType);
            }

            // Every ISOFontType value is offered. RepositoryItemComboBoxCharactersetDrawItem draws
            // each item by its description instead of its enum name.
            foreach (var fontType in Enum.GetValues(typeof(ISOFontType)))
            {
                _repositoryItemComboBoxCharacterset.Items.Add(fontType);
            }

            // One DataViewManager over the resource data set creates the views for both grids.
            // RebindDataSource builds a new one after undo and redo.
            DataViewManager = new DataViewManager(Resource.DataSetResources);

            _resourceGrid.DataSource = DataViewManager.CreateDataView(Resource.DataTableResources);
            // Jversion3 files get two grids: resource IDs above and per-display values below. Rows
            // are removed only from the ID grid, so the value grid's navigator Remove button is
            // hidden, and HandleKeyDownEvent passes Delete in the value grid on to the grid.
            if (ResourceFileType.Jversion3.Equals(Resource.ResourceFileType))
            {
                _hardwareResourceIdGrid.DataSource = DataViewManager.CreateDataView(Resource.DataTableResourceIds);

                _splitContainerControl.Panel2.Text = ResResourceManagement.PANEL_CAPTION_EDIT_HARDWARE_RESOURCE_VALUES;

                //handling for embedded navigator (remove button invisible)
                _resourceGrid.EmbeddedNavigator.Buttons.Remove.Enabled = false;
                _resourceGrid.EmbeddedNavigator.Buttons.Remove.Visible = false;
            }
            else
            {
                // Other file types use the value grid alone. It is moved into the plain panel and
                // filled to size, and the split container with the unbound ID grid is hidden.
                _resourceGrid.Parent = _panelControl;
                _resourceGrid.Dock = DockStyle.Fill;
                _splitContainerControl.Visible = false;
            }

            // Order matters here. The JverId column is added and columns are best-fitted before
            // the saved layout is read, so stored widths and order win over the fitted ones.
            // Column and row options are set after the layout, so the layout cannot override
            // fixed, editable or add/delete settings.
            HandleJverIdColumns();
            _resourceGridView.BestFitColumns();
            ReadResourceLayout();
            SetGridViewColumnOptions();
            SetGridViewRowOptions();

            // The popup editor controls are built once here. Later column rebuilds in
            // SetProjectModified reuse the same repository items.
            InitPopupContainerEditRepositoryItems();

            (_resourceGrid.DataSource as DataView).ListChanged += OnListChanged;

            // Both views report added, deleted and reset rows to OnListChanged, which drives the
            // undo steps for row insertion. The ID grid has a DataView only for Jversion3 files;
            // for other types its source stays unset.
            if (_hardwareResourceIdGrid.DataSource is DataView)
            {
                (_hardwareResourceIdGrid.DataSource as DataView).ListChanged += OnListChanged;
            }

            //Check Context Menu for embedded Navigator of ResourceGridview
            UpdateUiEmbeddedNavigatorButtonRemoveLanguage();
        }

        /// <summary>
        /// Handles the <c>"JverIdColumns"</c>.
        /// <para>If the <paramref name="_gridColumnJverId"/> or the
        /// <paramref name="_gridColumnJverIdHardware"/> is <c>NULL</c>
        /// it gets created as an unbound integer column fixed to the right.
        /// </para>
        /// The columns get added to their grid views.
        /// </summary>
        private void HandleJverIdColumns()
        {
            // Also called after each PopulateColumns in SetProjectModified. PopulateColumns
            // rebuilds the column list from the data source and so drops the unbound JverId
            // columns, which are added back here.
            if (!HasJverIds)
                return;

            if (_gridColumnJverId == null)
            {
                // Unbound integer column whose cells come from HandleCustomUnboundColumnData.
                // VisibleIndex -1 adds it hidden, so it appears only when the layout or the user
                // shows it.
                _gridColumnJverId = new GridColumn
                {
                    Caption = ResResourceManagement.JVERID_COLUMN_CAPTION,
                    FieldName = ResXML.JVERID,
                    Fixed = FixedStyle.Right,
                    UnboundType = DevExpress.Data.UnboundColumnType.Integer,
                    VisibleIndex = -1
                };
            }

            _resourceGridView.Columns.Add(_gridColumnJverId);

            // Only Jversion3 files have an ID grid, so only they get the second JverId column.
            if (!ResourceFileType.Jversion3.Equals(Resource.ResourceFileType))
            {
                return;
            }

            if (_gridColumnJverIdHardware == null)
            {
                _gridColumnJverIdHardware = new GridColumn
                {
                    Caption = ResResourceManagement.JVERID_COLUMN_CAPTION,
                    FieldName = ResXML.JVERID,
                    Fixed = FixedStyle.Right,
                    UnboundType = DevExpress.Data.UnboundColumnType.Integer,
                    VisibleIndex = -1
                };
            }

            _hardwareResourceIdGridView.Columns.Add(_gridColumnJverIdHardware);
        }

        /// <summary>
        /// Handles the <c>"JverIdColumnsVisibility"</c>.
        /// <para>
        /// If restore is <c>TRUE</c>, the saved visibility of both JverId columns gets restored.
        /// </para>
        /// <para>
        /// Else, the current visibility of both JverId columns gets saved.
        /// Columns that are <c>NULL</c> are ignored.
        /// </para>
        /// </summary>
        /// <param name="restore"><c>TRUE</c> if visibility gets restored, else <c>FALSE</c></param>
        private void HandleJverIdColumnsVisibility(bool restore)
        {
            // Called in pairs around the column rebuild in SetProjectModified: first to save
            // visibility, then to restore it on the re-added columns.
            if (restore)
            {
                if (_gridColumnJverId != null)
                {
                    _gridColumnJverId.Visible = _gridColumnJverIdVisible;
                }
                if (_gridColumnJverIdHardware != null)
                {
                    _gridColumnJverIdHardware.Visible = _gridColumnJverIdHardwareVisible;
                }
            }
            else
            {
                if (_gridColumnJverId != null)
                {
                    _gridColumnJverIdVisible = _gridColumnJverId.Visible;
                }
                if (_gridColumnJverIdHardware != null)
                {
                    _gridColumnJverIdHardwareVisible = _gridColumnJverIdHardware.Visible;
                }
            }
        }

        /// <summary>
        /// Sets the RepositoryItem-<c>PopupControls</c> for the popupcontrol grid items.
        /// </summary>
        private void InitPopupContainerEditRepositoryItems()
        {
            // One popup editor per resource type that needs one. The mapping from a row's type to
            // its repository item is in ResourceGridViewCustomRowCellEditForEditing.
            InitPopupContainerEditRepositoryItemText();
            InitPopupContainerEditRepositoryItemTextList();
            InitPopupContainerEditRepositoryItemImage();
            InitPopupContainerEditRepositoryItemImageList();
            InitPopupContainerEditRepositoryItemSvg();
            InitPopupContainerEditRepositoryItemSvgList();
        }

        /// <summary>
        /// Sets the RepositoryItem <Text/> to the specific <c>UserControl</c>.
        /// </summary>
        private void InitPopupContainerEditRepositoryItemText()
        {
            InitPopupContainerEditRepositoryItem(new Controls.UserControls.CustomProperty.Text.UcEditText(),
                _repositoryItemPopupContainerEditText);
        }

        /// <summary>
        /// Sets the RepositoryItem <TextList/> to the specific <c>UserControl</c>.
        /// </summary>
        private void InitPopupContainerEditRepositoryItemTextList()
        {
            InitPopupContainerEditRepositoryItem(new Controls.UserControls.CustomProperty.Text.UcEditTextList(),
                _repositoryItemPopupContainerEditTextList);
        }

        /// <summary>
        /// Sets the RepositoryItem <Image/> to the specific <c>UserControl</c>.
        /// </summary>
        private void InitPopupContainerEditRepositoryItemImage()
        {
            InitPopupContainerEditRepositoryItem(new Controls.UserControls.CustomProperty.Image.UCEditImage(),
                _repositoryItemPopupContainerEditImage);
        }

        /// <summary>
        /// Sets the RepositoryItem <ImageList/> to the specific <c>UserControl</c>.
        /// </summary>
        private void InitPopupContainerEditRepositoryItemImageList()
        {
            InitPopupContainerEditRepositoryItem(new Controls.UserControls.CustomProperty.Image.UCEditImageList(),
                _repositoryItemPopupContainerEditImageList);
        }

        /// <summary>
        /// Sets the RepositoryItem <Svg/> to the specific <c>UserControl</c>.
        /// </summary>
        private void InitPopupContainerEditRepositoryItemSvg()
        {
            InitPopupContainerEditRepositoryItem(new Controls.UserControls.CustomProperty.SVG.UCEditSvg(),
                _repositoryItemPopupContainerEditSVG);
        }

        /// <summary>
        /// Sets the RepositoryItem <SvgList/> to the specific <c>UserControl</c>.
        /// </summary>
        private void InitPopupContainerEditRepositoryItemSvgList()
        {
            InitPopupContainerEditRepositoryItem(new Controls.UserControls.CustomProperty.SVG.UCEditSvgList(),
                _repositoryItemPopupContainerEditSVGList);
        }

        /// <summary>
        /// Initialize the RepositoryItem for the given <param name="control"/>.
        /// <para>
        /// Creates a <see cref="PopupContainerControl"/> for the <param name="control"/> and sets the size. When the
        /// <param name="control"/> is a <see cref="Solnolia.Controls.UserControls.CustomProperty"/> the ok event gets added.
        /// </para>
        /// <para>At last the new created <param name="repositoryItem"></param> gets the new <c>PopupControl</c>.</para>
        /// </summary>
        /// <param name="control">
        /// The <see cref="Control"/> to set the RepositoryItemPopupContainerEdit.
        /// </param>
        /// <param name="repositoryItem">
        /// The <see cref="RepositoryItemPopupContainerEdit"/> to be extended.
        /// </param>
        private void InitPopupContainerEditRepositoryItem(Control control,
            RepositoryItemPopupContainerEdit repositoryItem)
        {
            // The control fills a new 350 by 210 container. That container becomes the repository
            // item's popup, so every cell that uses this item shares the same control instance.
            control.Dock = DockStyle.Fill;
            PopupContainerControl popupContainerControl = new PopupContainerControl { Size = new Size(350, 210) };
            // The container holds exactly one child. The query handlers read it as
            // PopupControl.Controls[0], so that child must stay the first control in the
            // container.
            popupContainerControl.Controls.Add(control);
            repositoryItem.PopupControl = popupContainerControl;
            // With no close button, and with CloseOnLostFocus and CloseOnOuterMouseClick off in
            // the designer, the custom-property control's Ok event, handled by EnterPressed,
            // closes the popup.
            repositoryItem.ShowPopupCloseButton = false;
            // A control without the custom-property interface gets no Ok handler, and both query
            // handlers return early for it, so its value is neither initialized nor read back.
            if (control is Controls.UserControls.CustomProperty.IUCEditCustomProperty)
            {
                (control as Controls.UserControls.CustomProperty.IUCEditCustomProperty).Ok += EnterPressed;
            }
        }

        /// <summary>
        /// Extends the <c>QueryResultValue</c>-Event to read the result of the
        /// <see cref="Controls.UserControls.CustomProperty.IUCEditCustomProperty"/>. If it can not find a control,
        /// the method returns.
        /// </summary>
        /// <param name="sender">Has to be type of <see cref="PopupContainerEdit"/></param>
        /// <param name="e">
        /// The result para of type <see cref="QueryResultValueEventArgs"/> Expected is a <c>STRING</c> value, but
        /// dependent on the control <c>OBJECT</c> ist also supported.
        /// </param>
        private void RepositoryItemPopupContainerQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            // Runs as the popup closes. The custom control's Result becomes the editor's value,
            // and the Closed handler then posts it to the row through GridCellEndEdit.
            if (!(sender is PopupContainerEdit))
            {
                return;
            }

            PopupContainerEdit grid = sender as PopupContainerEdit;

            Controls.UserControls.CustomProperty.IUCEditCustomProperty customProperty =
                grid.Properties.PopupControl.Controls[0]
                    as Controls.UserControls.CustomProperty.IUCEditCustomProperty;

            if (customProperty == null)
            {
                return;
            }

            // Result is passed on unchanged, so the cell receives whatever object the control
            // produces.
            e.Value = customProperty.Result;
        }

        /// <summary>
        /// Extends the <c>QueryPopUp</c>-Event to initialize the
        /// <see cref="Controls.UserControls.CustomProperty.IUCEditCustomProperty"/>. If it can not find a control,
        /// the method returns.
        /// </summary>
        /// <param name="sender">Has to be type of <see cref="PopupContainerEdit"/></param>
        private void RepositoryItemPopupContainerQueryPopUp(object sender)
        {
            // Runs before each opening, so the one control shared by all cells of this editor
            // starts from the value of the cell being edited.
            PopupContainerEdit popupContainerEdit = sender as PopupContainerEdit;
            if (popupContainerEdit == null)
            {
                return;
            }

            Controls.UserControls.CustomProperty.IUCEditCustomProperty customProperty =
                popupContainerEdit.Properties.PopupControl.Controls[0]
                    as Controls.UserControls.CustomProperty.IUCEditCustomProperty;

            if (customProperty == null)
            {
                return;
            }

            // if the value is null, DBValue.Empty is returned, which is not convertible to NULL

            object value = popupContainerEdit.EditValue.Equals(DBNull.Value) ? string.Empty : popupContainerEdit.EditValue;

            // The control is initialized with the current cell value and the project GUID, passing
            // false for both flags.
            customProperty.Init(value, false, false, ProjectItem.Guid);
        }

        /// <summary>
        /// Extends the <c>QueryCloseUp</c>-Event to stop the time action inside the
        /// <see cref="Controls.UserControls.CustomProperty.IUCEditCustomPropertyText"/> controls. By stopping the timer, the
        /// slight delay between the leaving time and the actual grid value will be prevented.
        /// </summary>
        /// <param name="sender">Has to be type of <see cref="PopupContainerEdit"/> to get the control</param>
        private void RepositoryItemEditorStopTimer(object sender)
        {
            // The flag is set before the sender check. A call from CloseOpenEditor with no active
            // editor therefore still sets it, and GridCellEndEdit clears it right afterwards.
            _isClosing = true;

            PopupContainerEdit popupContainerEdit = sender as PopupContainerEdit;
            if (popupContainerEdit == null)
            {
                return;
            }

            // Every child that implements the text interface is stopped, not just the first one.
            foreach (var VARIABLE in popupContainerEdit.Properties.PopupControl.Controls)
            {
                if (VARIABLE is Controls.UserControls.CustomProperty.IUCEditCustomPropertyText)
                {
                    (VARIABLE as Controls.UserControls.CustomProperty.IUCEditCustomPropertyText).StopTimer();
                }
            }
        }

        /// <summary>
        /// Extends the <c>Close</c>-Event. Captures closing  of all RepositoryItems and performes
        /// a final editor close and gridview update.
        /// <para>
        /// Therefor the <c>DoAction(NavigatorButtonType.EndEdit)</c> is called for both grids. The
        /// <see cref="GridCellEndEdit"/> sets the <c>_isClosing</c>-flag to <c>FALSE</c>, cause
        /// closing is no longer needed.
        /// </para>
        /// </summary>
        private void GridCellEndEdit()
        {
            // EndEdit ends the editing of the current record and posts its values to the data
            // source. The ID grid is posted as well for Jversion3, the only type that binds it.
            _resourceGrid.EmbeddedNavigator.NavigatableControl.DoAction(NavigatorButtonType.EndEdit);

            if (_resourceFileType.Equals(ResourceFileType.Jversion3))
            {
                _hardwareResourceIdGrid.EmbeddedNavigator.NavigatableControl.DoAction(NavigatorButtonType.EndEdit);
            }

            _isClosing = false;
        }

        /// <summary>
        /// Captures the pressing <c>ENTER</c>-key inside the TextBoxControl. When its a
        /// <see cref="PopupContainerControl"/> it gets closed aswell.
        /// </summary>
        /// <param name="sender"><c>OBJECT</c></param>
        /// <param name="e"><c>EVENTARGS</c></param>
        private void EnterPressed(object sender, EventArgs e)
        {
            // Raised by a custom-property control's Ok event. The control sits directly in its
            // PopupContainerControl, so Parent reaches the container and OwnerEdit reaches the
            // grid's in-place editor.
            Control control = sender as Control;
            if (control == null)
            {
                return;
            }

            if (control.Parent is PopupContainerControl)
            {
                // PopupCloseMode.Normal closes the popup as accepted, so QueryResultValue takes
                // the control's result and the Closed handler posts it. The flag makes
                // CloseOpenEditor ignore outside requests while this close is running.
                _isClosing = true;
                (control.Parent as PopupContainerControl).OwnerEdit.PopupCloseMode = PopupCloseMode.Normal;
                (control.Parent as PopupContainerControl).OwnerEdit.ClosePopup();
            }
        }
        #endregion initialization

        #region gridview resource

        /// <summary>
        /// The handlers in this region only forward to shared methods that the ID grid's handlers
        /// also call, so both grids validate, edit and draw the same way. The shared methods tell
        /// the grids apart by their sender.
        /// </summary>
        private void ResourceGridViewKeyDown(object sender, KeyEventArgs e)
        {
            HandleKeyDownEvent(sender, e);
        }

        private void ResourceGridViewValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            ValidatingEditor(sender, e);
        }

        private void ResourceGridViewValidateRow(object sender, ValidateRowEventArgs e)
        {
            ValidateRow(sender, e);
        }

        private void ResourceGridViewShowCustomizationForm(object sender, EventArgs e)
        {
            ShowCustomizationForm(sender);
        }

        /// <summary>
        /// The order of these steps sets the order of the menu. Default items are pruned first,
        /// then language, preallocation, usage and filter items are added. Each added item starts a
        /// new group when items come before it.
        /// </summary>
        private void ResourceGridViewPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // The grid leaves Menu null for hit areas that have no menu, and then nothing is
            // added.
            if (e.Menu == null)
            {
                return;
            }

            RemoveContextMenuItems(e);
            AddLangugeHandlingToPopupMenu(e);
            AddPreallocateResourceIdsToPopupMenu(e);
            AddShowResourceIdUsageToPopupMenu(sender, e);
            AddFilterHandlingToPopupMenu(sender, e);
        }

        private void ResourceGridViewCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            CellValueChanged(sender, e);
        }

        /// <summary>
        /// Draws the header of the default language column bold, all other language headers normal.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ColumnHeaderCustomDrawEventArgs" /> instance containing the event data.</param>
        private void ResourceGridViewCustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column == null)
            {
                return;
            }

            // Language columns are those at or after FixedColsVisualization, except the JverId
            // column. The edit, draw, menu and image-copy handlers use the same test.
            if (e.Column.AbsoluteIndex < FixedColsVisualization || e.Column.FieldName.Equals(ResXML.JVERID))
            {
                return;
            }

            // OnSetAsDefaultLanguage invalidates the headers, so this runs again and moves the
            // bold font to the new default.
            e.Info.Appearance.Font = e.Column.FieldName.Equals(Resource.DefaultLanguage) ? _boldFont : _normalFont;
        }

        /// <summary>
        /// Chooses the editor of a language cell depending on the resource type of the row.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomRowCellEditEventArgs" /> instance containing the event data.</param>
        private void ResourceGridViewCustomRowCellEditForEditing(object sender, CustomRowCellEditEventArgs e)
        {
            GridView view = sender as GridView;
            if (view == null)
            {
                return;
            }

            // In the auto filter row the type column gets the combo, so filtering picks from enum
            // values. This does not return, and the language-column test below still runs.
            if (e.Column.FieldName == ResXML.TYPE && view.IsFilterRow(e.RowHandle))
            {
                e.RepositoryItem = _repositoryItemComboBoxResourceType;
            }

            if (e.Column.AbsoluteIndex < FixedColsVisualization || e.Column.FieldName.Equals(ResXML.JVERID))
            {
                return;
            }

            // The editor depends on each row's Type cell, so cells of one language column can get
            // different editors. A null type keeps the column's own editor, the memo edit set in
            // SetGridViewColumnOptions.
            object typeValue = view.GetRowCellValue(e.RowHandle, view.Columns[ResXML.TYPE]);
            if (typeValue == null)
            {
                return;
            }

            // ConvertTo turns the stored type text into the enum. Any type without a case below
            // gets the plain memo editor.
            switch (typeValue.ToString().ConvertTo<ResourceType>())
            {
                case ResourceType.TEXT:
                    e.RepositoryItem = _repositoryItemPopupContainerEditText;
                    break;

                case ResourceType.TEXTLIST:
                    e.RepositoryItem = _repositoryItemPopupContainerEditTextList;
                    break;

                case ResourceType.IMAGE:
                    e.RepositoryItem = _repositoryItemPopupContainerEditImage;
                    break;

                case ResourceType.IMAGELIST:
                    e.RepositoryItem = _repositoryItemPopupContainerEditImageList;
                    break;

                case ResourceType.SVG:
                    e.RepositoryItem = _repositoryItemPopupContainerEditSVG;
                    break;

                case ResourceType.SVGLIST:
                    e.RepositoryItem = _repositoryItemPopupContainerEditSVGList;
                    break;

                case ResourceType.CHARACTERSET:
                    // The text editor is disabled, so values can only be picked from the
                    // ISOFontType items added in InitGrid.
                    _repositoryItemComboBoxCharacterset.TextEditStyle = TextEditStyles.DisableTextEditor;
                    e.RepositoryItem = _repositoryItemComboBoxCharacterset;
                    break;

                default:
                    e.RepositoryItem = _repositoryItemMemoEdit;
                    break;
            }
        }

        /// <summary>
        /// Prevents dragging the display name column.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragObjectStartEventArgs" /> instance containing the event data.</param>
        private void ResourceGridViewDragObjectStart(object sender, DragObjectStartEventArgs e)
        {
            GridColumn column = e.DragObject as GridColumn;
            if (column == null)
            {
                return;
            }

            // For Jversion3 files the display name column is the group column (GroupIndex 0 in
            // SetGridViewColumnOptions). Blocking its drag keeps it from being moved or dragged
            // out of the group panel.
            if (ResResourceManagement.DISPLAYNAME.Equals(column.FieldName))
            {
                e.Allow = false;
            }
        }

        private void ResourceGridViewCustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            HandleCustomUnboundColumnData(sender, e);
        }

        private void ResourceGridViewCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            CellValueChanging(sender, e);
        }

        private void ResourceGridViewInvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            InvalidRowException(sender, e);
        }

        private void ResourceGridViewCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            CustomDrawCells(sender, e);
        }

        /// <summary>
        /// Called when [embedded navigator button click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NavigatorButtonClickEventArgs" /> instance containing the event data.</param>
        private void ResourceGridEmbeddedNavigatorButtonClick(object sender, NavigatorButtonClickEventArgs e)
        {
            // Handled stays false for buttons not matched below, so the navigator runs its
            // built-in action for them. Remove is taken over so the removal goes through
            // OnRemoveResourceIds, with its undo command and JverIds update.
            e.Handled = false;
            switch (e.Button.ButtonType)
            {
                case NavigatorButtonType.Custom: // Custom button clicked
                    // The tags are the strings set on the custom buttons in InitializeComponent.
                    // The refresh path sets Handled itself in RefreshReferencedResourceIds.
                    if (e.Button.Tag.Equals("RefreshReferencedResourceIds"))
                    {
                        RefreshReferencedResourceIds(e);
                    }
                    else if (e.Button.Tag.Equals("AddLanguage"))
                    {
                        OnAddLanguage(sender, e);
                        e.Handled = true;
                    }
                    else if (e.Button.Tag.Equals("RemoveLanguage"))
                    {
                        OnRemoveLanguage(sender, e);
                        e.Handled = true;
                    }
                    break;

                case NavigatorButtonType.Remove:
                    OnRemoveResourceIds();
                    e.Handled = true;
                    break;
            }
        }

        private void ResourceGridViewShowingEditor(object sender, CancelEventArgs e)
        {
            ShowingEditor(sender, e);
        }

        private void ResourceGridViewInitNewRow(object sender, InitNewRowEventArgs e)
        {
            InitNewRow(sender, e);
        }

        #endregion gridview resource

        #region gridview handling

        /// <summary>
        /// Extends the <c>Closed</c>-Event. Captures the closing of all RepositoryItems and performs
        /// a editor close and gridview update.
        /// </summary>
        /// <param name="sender"><c>OBJECT</c></param>
        /// <param name="e"><c>EVENTARGS</c></param>
        private void RepositoryItemComboBoxResourceTypeClosed(object sender, ClosedEventArgs e)
        {
            // Posting as soon as the drop-down closes commits the new type without waiting for the
            // user to leave the cell. This also runs ValidatingEditor, whose type check clears max
            // length for types other than TEXT.
            GridCellEndEdit();
        }

        /// <summary>
        /// Extend the <c>Closed</c>-Event. Captures closing
        /// of all RepositoryItems and performs a close up editor and gridview update.
        /// </summary>
        /// <param name="sender"><c>OBJECT</c></param>
        /// <param name="e"><c>EVENTARGS</c></param>
        private void RepositoryItemComboBoxCharactersetClosed(object sender, ClosedEventArgs e)
        {
            GridCellEndEdit();
        }

        /// <summary>
        /// Extends the <c>DrawItem</c>-event. Draws the <param name="e"/> for the
        /// <c>_repositoryItemComboBoxCharacterset</c> RepositoryItem.
        /// </summary>
        /// <param name="sender"><c>OBJECT</c></param>
        /// <param name="e">
        /// The <see cref="ListBoxDrawItemEventArgs"/> to be extended with factory-method-description.
        /// </param>
        private void RepositoryItemComboBoxCharactersetDrawItem(object sender, ListBoxDrawItemEventArgs e)
        {
            // Items are the boxed ISOFontType values added in InitGrid, so the cast holds for
            // them. Handled stops the default drawing, which would show the enum name.
            ISOFontType item = (ISOFontType)e.Item;
            e.Cache.DrawString(EnumExtensionsGeneric<ISOFontType>.ToDescription(item), e.Appearance.Font,
                e.Appearance.GetForeBrush(e.Cache), e.Bounds, e.Appearance.GetStringFormat());
            e.Handled = true;
        }

        /// <summary>
        /// Extends the <c>Closed</c>-Event. Captures closing
        /// of all RepositoryItems and performs a close up editor and gridview update.
        /// </summary>
        /// <param name="sender"><c>OBJECT</c></param>
        /// <param name="e"><c>EVENTARGS</c></param>
        private void RepositoryItemPopupContainerEditTextClosed(object sender, ClosedEventArgs e)
        {
            GridCellEndEdit();
        }

        /// <summary>
        /// Extends the <c>QueryResultValue</c>-Event. Reads the value from the popup
        /// <see cref="PopupContainerEdit"/> and writes this value back to the related <c>EDITVALUE</c>. For this
        /// purpose a method in the UCEdit-Controls was created.
        /// </summary>
        /// <param name="sender">
        /// Has to be a derived object of the <see cref="PopupContainerEdit"/>, else the method returns.
        /// </param>
        private void RepositoryItemPopupContainerEditTextQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            RepositoryItemPopupContainerQueryResultValue(sender, e);
        }

        /// <summary>
        /// Extends the <c>QueryPopUp</c>-Event.
        /// Init the related <see cref="PopupContainerEdit"/> with the value <c>EDITVALUE</c>. For this
        /// purpose a method in the UCEdit-Controls was created.
        /// </summary>
        /// <param name="sender">
        /// Has to be a derived object of the <see cref="PopupContainerEdit"/>, else the method returns.
        /// </param>
        private void RepositoryItemPopupContainerEditTextQueryPopUp(object sender, CancelEventArgs e)
        {
            RepositoryItemPopupContainerQueryPopUp(sender);
        }

        /// <summary>
        /// Extends the <c>QueryCloseUp</c>-Event.
        /// </summary>
        private void RepositoryItemPopupContainerEditTextQueryCloseUp(object sender, CancelEventArgs e)
        {
            RepositoryItemEditorStopTimer(sender);
        }

        private void RepositoryItemPopupContainerEditTextListClosed(object sender, ClosedEventArgs e)
        {
            GridCellEndEdit();
        }

        private void RepositoryItemPopupContainerEditTextListQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            RepositoryItemPopupContainerQueryResultValue(sender, e);
        }

        private void RepositoryItemPopupContainerEditTextListQueryPopUp(object sender, CancelEventArgs e)
        {
            RepositoryItemPopupContainerQueryPopUp(sender);
        }

        private void RepositoryItemPopupContainerEditTextListQueryCloseUp(object sender, CancelEventArgs e)
        {
            RepositoryItemEditorStopTimer(sender);
        }

        /// <summary>
        /// Extends the <c>Closed</c>-Event. Captures closing
        /// of all RepositoryItems and performs a close up editor and gridview update.
        /// </summary>
        /// <param name="sender"><c>OBJECT</c></param>
        /// <param name="e"><c>EVENTARGS</c></param>
        private void RepositoryItemPopupContainerEditImageClosed(object sender, ClosedEventArgs e)
        {
            GridCellEndEdit();
        }

        private void RepositoryItemPopupContainerImageQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            RepositoryItemPopupContainerQueryResultValue(sender, e);
        }

        private void RepositoryItemPopupContainerImageQueryPopUp(object sender, CancelEventArgs e)
        {
            RepositoryItemPopupContainerQueryPopUp(sender);
        }

        private void RepositoryItemPopupContainerEditImageQueryCloseUp(object sender, CancelEventArgs e)
        {
            RepositoryItemEditorStopTimer(sender);
        }

        private void RepositoryItemPopupContainerEditImageListClosed(object sender, ClosedEventArgs e)
        {
            GridCellEndEdit();
        }

        private void RepositoryItemPopupContainerImageListQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            RepositoryItemPopupContainerQueryResultValue(sender, e);
        }

        private void RepositoryItemPopupContainerImageListQueryPopUp(object sender, CancelEventArgs e)
        {
            RepositoryItemPopupContainerQueryPopUp(sender);
        }

        private void RepositoryItemPopupContainerEditImageListQueryCloseUp(object sender, CancelEventArgs e)
        {
            RepositoryItemEditorStopTimer(sender);
        }

        private void RepositoryItemPopupContainerEditSvgClosed(object sender, ClosedEventArgs e)
        {
            GridCellEndEdit();
        }

        private void RepositoryItemPopupContainerEditSvgQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            RepositoryItemPopupContainerQueryResultValue(sender, e);
        }

        private void RepositoryItemPopupContainerEditSvgQueryPopUp(object sender, CancelEventArgs e)
        {
            RepositoryItemPopupContainerQueryPopUp(sender);
        }

        private void RepositoryItemPopupContainerEditSvgQueryCloseUp(object sender, CancelEventArgs e)
        {
            RepositoryItemEditorStopTimer(sender);
        }

        private void RepositoryItemPopupContainerEditSVGListClosed(object sender, ClosedEventArgs e)
        {
            GridCellEndEdit();
        }

        private void RepositoryItemPopupContainerSVGListQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            RepositoryItemPopupContainerQueryResultValue(sender, e);
        }

        private void RepositoryItemPopupContainerSVGListQueryPopUp(object sender, CancelEventArgs e)
        {
            RepositoryItemPopupContainerQueryPopUp(sender);
        }

        private void RepositoryItemPopupContainerEditSVGListQueryCloseUp(object sender, CancelEventArgs e)
        {
            RepositoryItemEditorStopTimer(sender);
        }

        /// <summary>
        /// Extends the <c>KeyDown</c>-Event. Validates the pressed key. When the key is <c>DELETE</c> the
        /// selected rows will be removed. Else the event is handled inside the gridview itself.
        /// </summary>
        /// <param name="sender"><c>OBJECT</c></param>
        /// <param name="e"><c>KEYEVENTARGS</c></param>
        private void HandleKeyDownEvent(object sender, KeyEventArgs e)
        {
            GridView view = sender as GridView;
            if (view == null)
            {
                return;
            }

            if (e.KeyCode == Keys.Delete)
            {
                // System resources have a fixed set of rows. Delete goes on to the grid, where
                // SetGridViewRowOptions has turned deleting off.
                if (ResourceFileType.SystemResources.Equals(Resource.ResourceFileType))
                {
                    e.Handled = false;
                    return;
                }

                // For Jversion3 files rows are removed only from the ID grid. Delete in the value
                // grid gets the grid's default handling.
                if (ResourceFileType.Jversion3.Equals(Resource.ResourceFileType) && view == _resourceGridView)
                {
                    e.Handled = false;
                    return;
                }

                // Delete removes every selected row of the focused view, not just the content of
                // the focused cell.
                OnRemoveResourceIds();
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Extends the <c>ShowCustomizationForm</c>-Event. Set's new owner to Form, so it allready can move above to parent form.
        /// </summary>
        /// <param name="sender"><c>OBJECT</c></param>
        private void ShowCustomizationForm(object sender)
        {
            var view = sender as GridView;
            if (view == null)
            {
                return;
            }

            view.CustomizationForm.Owner = ParentForm;
        }

        /// <summary>
        /// Validates the edited cell value and records an undo step for valid changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            var view = sender as GridView;
            if (view == null)
            {
                return;
            }

            // The event args carry only the value, so the check is chosen by the view's focused
            // column. Each check may set Valid to false and set an error text.
            if (ResXML.ID.Equals(view.FocusedColumn.FieldName))
            {
                ResourceIdValidatingEditor(view, e);
            }
            else if (ResXML.MAXLENGTH.Equals(view.FocusedColumn.FieldName))
            {
                MaxLengthValidatingEditor(e);
            }
            else if (ResXML.TYPE.Equals(view.FocusedColumn.FieldName))
            {
                TypeValidatingEditor(sender, e);
            }

            //no changes have been made, nothing to add

            if (_resourceUndoRedoCommand != null)
            {
                // A command opened with NoChanges, as OnPreallocateResourceIds does, stops
                // recording until it is replaced or cleared.
                if (_resourceUndoRedoCommand.ResourceAction.Equals(ResourceAction.NoChanges))
                {
                    return;
                }
            }

            // Only valid edits outside a row insertion open an update command, which
            // CellValueChanged then commits. During an insertion the ResourceIdAdded command from
            // OnListChanged covers the edits of the new row.
            if (e.Valid && !_isRowAdding)
            {
                _resourceUndoRedoCommand = Resource.AddUndoCommand(ResourceAction.GridRowCellUpdated);
            }
        }

        /// <summary>
        /// Adds a context-menu for the grid. Collects the right positon about the mouse call.
        /// </summary>
        /// <param name="e"><c>POPUPMENUSHOWINGEVENTARGS</c></param>
        private void AddLangugeHandlingToPopupMenu(PopupMenuShowingEventArgs e)
        {
            // Each item's Tag holds the menu event args, so the click handler can later read the
            // column that was under the mouse.
            DXMenuItem item = new DXMenuItem(ResResourceManagement.MENU_ADD_RESOURCE_LANGUAGE, OnAddLanguage);

            if (e.Menu.Items.Count > 0)
            {
                item.BeginGroup = true;
            }

            item.Tag = e;
            e.Menu.Items.Add(item);

            item = new DXMenuItem(ResResourceManagement.MENU_REMOVE_RESOURCE_LANGUAGE, OnRemoveLanguage);

            // System resources keep a base set of languages, so removal is offered only while more
            // than ResourceHandlingConstants.SystemLanguages exist. Other files must keep at least
            // one language: 2 language columns enable the item and 1 disables it.
            if (ResourceFileType.SystemResources.Equals(Resource.ResourceFileType))
            {
                item.Enabled = LanguageCount > ResourceHandlingConstants.SystemLanguages;
            }
            else
            {
                item.Enabled = LanguageCount > 1;
            }

            item.Tag = e;
            e.Menu.Items.Add(item);

            GridColumn column = e.HitInfo.Column;
            if (column == null)
            {
                return;
            }

            // Set as default is added only on language columns, and it is disabled on the column
            // that already is the default.
            if (column.AbsoluteIndex >= FixedColsVisualization && !column.FieldName.Equals(ResXML.JVERID))
            {
                item = new DXMenuItem(ResResourceManagement.MENU_SET_DEFAULT_LANGUAGE, OnSetAsDefaultLanguage)
                {
                    Enabled = !Resource.DefaultLanguage.Equals(column.FieldName),
                    Tag = e
                };
                e.Menu.Items.Add(item);
            }
        }

        /// <summary>
        /// Adds a context-menu for the grid. Collects the right positon about the mouse call.
        /// </summary>
        /// <param name="e"><c>POPUPMENUSHOWINGEVENTARGS</c></param>
        private void AddPreallocateResourceIdsToPopupMenu(PopupMenuShowingEventArgs e)
        {
            // Preallocation is offered only for Jversion files, not for Jversion3 or any other
            // type.
            if (!Resource.ResourceFileType.Equals(ResourceFileType.Jversion))
            {
                return;
            }

            DXMenuItem item;
            item = new DXMenuItem(ResResourceManagement.MENU_PREALLOCATE_AND_ASSIGN_RESOURCE_IDS, OnPreallocateResourceIds);

            if (e.Menu.Items.Count > 0)
            {
                item.BeginGroup = true;
            }

            item.Tag = e;
            e.Menu.Items.Add(item);
        }

        /// <summary>
        /// Adds a context-menu for the grid. Collects the right positon about the mouse call.
        /// </summary>
        /// <param name="sender"><c>OBJECT</c></param>
        /// <param name="e"><c>POPUPMENUSHOWINGEVENTARGS</c></param>
        private void AddShowResourceIdUsageToPopupMenu(object sender, PopupMenuShowingEventArgs e)
        {
            GridView gridView = sender as GridView;
            if (gridView == null)
            {
                return;
            }

            // Only clicks on a row get the usage item; headers and empty space do not.
            if (!e.HitInfo.InRow)
            {
                return;
            }

            if (!Resource.ResourceFileType.Equals(ResourceFileType.Jversion) &&
                !Resource.ResourceFileType.Equals(ResourceFileType.Jversion3))
            {
                return;
            }

            // The ID is read from the row under the mouse, not the focused row. Empty IDs and
            // non-string values get no item.
            var id = gridView.GetRowCellValue(e.HitInfo.RowHandle, gridView.Columns[ResXML.ID]);
            if (string.IsNullOrEmpty(id as string))
            {
                return;
            }

            // The item appears only for IDs found in the object-pool or alarm-service reference
            // caches. The same test colours the ID cell green.
            if (!IsResourceIdReferenced(id))
            {
                return;
            }

            DXMenuItem item = new DXMenuItem(ResResourceManagement.MENU_SHOW_RESOURCE_ID_USAGE, OnShowResourceIdUsage);
            if (e.Menu.Items.Count > 0)
            {
                item.BeginGroup = true;
            }
            // The Tag carries the bare ID; OnShowResourceIdUsage adds the namespace prefix.
            item.Tag = id;

            e.Menu.Items.Add(item);
        }

        /// <summary>
        /// Called when [show resource id usage].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnShowResourceIdUsage(object sender, EventArgs e)
        {
            var dxMenuItem = sender as DXMenuItem;
            if (dxMenuItem == null)
                return;

            var tag = dxMenuItem.Tag;
            if (tag == null)
                return;

            if (!(tag is string))
                return;

            // Builds the same key as IsResourceIdReferenced: namespace NS and ID TEXT_1 give
            // "NS::TEXT_1".
            string resourceId = string.Format("{0}::{1}", Resource.ResourceNamespace, tag as string);

            // Only the object-pool cache is searched here. When the key is not in it, nothing is
            // shown.
            if (ProjectItem.ResourceManager.ResourceIdsReferencedInObjectPool.TryGetValue(resourceId, out List<ObjectPoolItem> objectPolItems))
            {
                JVWorkspaceController.Instance.ShowResourceIdUsage(ProjectItem.Guid, GuidResource, resourceId, objectPolItems);
            }
        }
        #endregion

        /// <summary>
        /// Adds a clear-filters item for the view that raised the menu. The view travels in the
        /// item's Tag to OnClearAllColumnFilters.
        /// </summary>
        private void AddFilterHandlingToPopupMenu(object sender, PopupMenuShowingEventArgs e)
        {
            GridView gridView = sender as GridView;
            if (gridView == null)
            {
                return;
            }

            //Clear all filters
            DXMenuItem dxMenuItemClearAllColumnFilters = new DXMenuItem(ResResourceManagement.MENU_CLEAR_ALL_COLUMN_FILTERS, OnClearAllColumnFilters);
            if (e.Menu.Items.Count > 0)
            {
                dxMenuItemClearAllColumnFilters.BeginGroup = true;
            }
            dxMenuItemClearAllColumnFilters.Tag = gridView;

            e.Menu.Items.Add(dxMenuItemClearAllColumnFilters);
        }

        /// <summary>
        /// Called when [preallocate resource ids].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnPreallocateResourceIds(object sender, EventArgs e)
        {
            var dxMenuItem = sender as DXMenuItem;
            if (dxMenuItem == null)
                return;

            if (!(dxMenuItem.Tag is PopupMenuShowingEventArgs))
                return;

            // The NoChanges command makes ValidatingEditor and OnListChanged record nothing while
            // PreallocateResourceIds changes rows, so the whole preallocation becomes one redo
            // step once it succeeds.
            _resourceUndoRedoCommand = Resource.AddUndoCommand(ResourceAction.NoChanges);

            try
            {
                ProjectItem.ResourceManager.PreallocateResourceIds(Resource.ResourceNamespace, false);
                Resource.AddRedoCommand(_resourceUndoRedoCommand);
                _resourceUndoRedoCommand = null;
            }
            catch (Exception)
            {
                if (_resourceUndoRedoCommand != null)
                {
                    _resourceUndoRedoCommand.CleanupTemporaryData();
                }
                //dont throw here --> since the proper exception is not raised yet
            }
        }

        private void RemoveContextMenuItems(PopupMenuShowingEventArgs e)
        {
            // Walks from the end so removing an item does not shift the indexes still to be
            // visited.
            for (int itemIndex = e.Menu.Items.Count - 1; itemIndex >= 0; itemIndex--)
            {
                // Items that this class adds are appended only after this method runs, so every
                // item here comes from the grid's default menu, which tags its items with their
                // GridStringId.
                GridStringId stringId = (GridStringId)e.Menu.Items[itemIndex].Tag;

                switch (stringId)
                {
                    case GridStringId.MenuColumnGroupBy:
                    case GridStringId.MenuGroupPanelFullCollapse:
                    case GridStringId.MenuGroupPanelFullExpand:
                        // When the removed item started a group, the next item takes over the
                        // separator so the divider stays in place.
                        if (e.Menu.Items[itemIndex].BeginGroup && e.Menu.Items.Count > itemIndex + 1)
                        {
                            e.Menu.Items[itemIndex + 1].BeginGroup = true;
                        }
                        e.Menu.Items.Remove(e.Menu.Items[itemIndex]);
                        break;

                    case GridStringId.MenuColumnBestFit:
                        // Best fit is disabled only on the display name column. The continue
                        // leaves the item unchanged for every other column.
                        if (!ResResourceManagement.DISPLAYNAME.Equals(e.HitInfo.Column.FieldName))
                        {
                            continue;
                        }

                        e.Menu.Items[itemIndex].Enabled = false;
                        break;

                    case GridStringId.MenuColumnBestFitAllColumns:
                        // For Jversion3 files the best-fit-all item is removed as well.
                        if (ResourceFileType.Jversion3.Equals(_resourceFileType))
                        {
                            e.Menu.Items.Remove(e.Menu.Items[itemIndex]);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Called when removing the resource language.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnRemoveLanguage(object sender, EventArgs e)
        {
            var disabledLanguages = new List<string>();
            // English and German are protected for system resources, and the default language is
            // protected for every file. The list is passed to the dialog, which receives these
            // languages as disabled.
            if (ResourceFileType.SystemResources.Equals(Resource.ResourceFileType))
            {
                disabledLanguages.Add(ResResourceManagement.ENGLISH);
                disabledLanguages.Add(ResResourceManagement.GERMAN);
            }

            // The check keeps the default language from being listed twice when it is English or
            // German.
            if (!disabledLanguages.Contains(Resource.DefaultLanguage))
            {
                disabledLanguages.Add(Resource.DefaultLanguage);
            }

            var selectedResourceLanguages = new List<ResourceLanguage>();
            // The dialog fills selectedResourceLanguages with the languages picked for removal.
            var dlg = new DlgResourceLanguageHandling(ProjectItem, selectedResourceLanguages, Resource,
                ResourceLanguageHandlingContext.resourceGridRemove,
                disabledLanguages);

            // The command is opened before the dialog is shown. A cancel discards it through
            // CleanupTemporaryData, and nothing is marked modified.
            ResourceUndoRedoCommand resourceUndoRedoHelper = Resource.AddUndoCommand(ResourceAction.ResourceLanguageRemoved);

            if (!dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                resourceUndoRedoHelper.CleanupTemporaryData();
                return;
            }

            //user confirmed
            try
            {
                // The languages are removed from the project's languages folder. When the project
                // has no languages folder, the command is still committed and the columns are
                // still rebuilt.
                JVLanguagesFolderItem languagesFolderItem = ProjectItem.LanguagesFolderItem;
                if (languagesFolderItem != null)
                {
                    foreach (ResourceLanguage resourceLanguage in selectedResourceLanguages)
                    {
                        languagesFolderItem.RemoveLanguageItem(resourceLanguage);
                    }

                    // The project is marked modified and its view refreshed only when at least one
                    // language was picked, and the view refresh only when that view is visible.
                    if (selectedResourceLanguages.Count > 0)
                    {
                        languagesFolderItem.Project.IsModified = true;
                        languagesFolderItem.ResetLangugeIcons();

                        if (JVWorkspaceController.Instance.IsViewVisible(ViewType.JVProject))
                        {
                            JVWorkspaceController.Instance.GetView(ViewType.JVProject).UpdateView(ViewUpdateHint.ApplicationUpdate);
                        }
                    }
                }

                Resource.AddRedoCommand(resourceUndoRedoHelper);

                //update LanguageNavigator:

                // 1. Update new languages within propertygrid
                UpdatePropertyGridAfterLanguageAction();
            }
            catch (Exception)
            {
                // A failure discards the command but still falls through to SetProjectModified
                // below.
                resourceUndoRedoHelper.CleanupTemporaryData();
            }

            // Passing true rebuilds the columns, so the removed language columns disappear and
            // LanguageCount and the Remove Language button follow.
            SetProjectModified(true);
        }

        /// <summary>
        /// Called when [set as default language].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnSetAsDefaultLanguage(object sender, EventArgs e)
        {
            var dxMenuItem = sender as DXMenuItem;
            if (dxMenuItem == null)
                return;

            if (!(dxMenuItem.Tag is PopupMenuShowingEventArgs popup))
                return;

            ResourceUndoRedoCommand resourceUndoRedoHelper = Resource.AddUndoCommand(ResourceAction.DefaultLanguageChanged);

            try
            {
                // Language columns are named after their language, as SetGridViewColumnOptions
                // relies on, so the clicked column's field name is the language name.
                Resource.DefaultLanguage = popup.HitInfo.Column.FieldName;
                _resourceGridView.InvalidateColumnHeader(null); // to update the bold column

                Resource.AddRedoCommand(resourceUndoRedoHelper);
            }
            catch (Exception ex)
            {
                resourceUndoRedoHelper.CleanupTemporaryData();
                Console.WriteLine(ex);
            }

            // Passing false leaves the column set as it is and only sets the modified flags.
            SetProjectModified(false);
        }

        /// <summary>
        /// Called when [add language].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnAddLanguage(object sender, EventArgs e)
        {
            // The command is opened before the dialog. A cancel or a failure discards it, and a
            // confirmed dialog commits it after the languages have been added.
            ResourceUndoRedoCommand undoCommand = Resource.AddUndoCommand(ResourceAction.ResourceLanguageAdded);

            try
            {
                var selectedResourceLanguages = new List<ResourceLanguage>();
                var dlg = new DlgResourceLanguageHandling(ProjectItem, selectedResourceLanguages, Resource,
                    ResourceLanguageHandlingContext.resourceGridAdd, null);
                if (!dlg.ShowDialog(this).Equals(DialogResult.OK))
                {
                    undoCommand.CleanupTemporaryData();
                    return;
                }

                //user confirmed
                JVLanguagesFolderItem languagesFolderItem = ProjectItem.LanguagesFolderItem;
                if (languagesFolderItem != null)
                {
                    foreach (ResourceLanguage resourceLanguage in selectedResourceLanguages)
                    {
                        // Languages the project already has by name are skipped, so the folder
                        // gets no duplicate items.
                        if (null == ProjectItem.GetProjectLanguageByName(resourceLanguage.Name))
                        {
                            languagesFolderItem.Items.Add(new JVLanguageItem(languagesFolderItem, resourceLanguage));
                        }
                    }

                    if (selectedResourceLanguages.Count > 0)
                    {
                        languagesFolderItem.Project.IsModified = true;
                        if (JVWorkspaceController.Instance.IsViewVisible(ViewType.JVProject))
                        {
                            JVWorkspaceController.Instance.GetView(ViewType.JVProject)
                                .UpdateView(ViewUpdateHint.ApplicationUpdate);
                        }
                    }
                }

                Resource.AddRedoCommand(undoCommand);

                // update LanguageNavigator:
                // 1. Update new languages within propertygrid
                UpdatePropertyGridAfterLanguageAction();
            }
            catch (Exception)
            {
                undoCommand.CleanupTemporaryData();
            }

            // Passing true rebuilds the columns so new language columns appear and are set up with
            // the memo editor.
            SetProjectModified(true);
        }

        private void OnClearAllColumnFilters(object sender, EventArgs e)
        {
            if (sender is not DXMenuItem dXMenuItem)
                return;

            if(dXMenuItem.Tag is GridView view)
            {
                // Clears only the filters of the view that opened the menu.
                view.ActiveFilter.Clear();
            }
        }

        /// <summary>
        /// Removes the selected resource ids of the focused grid view.
        /// </summary>
        private void OnRemoveResourceIds()
        {
            // The command is opened before the runtime IDs and rows are removed, so both changes
            // fall after it.
            _resourceUndoRedoCommand = Resource.AddUndoCommand(ResourceAction.ResourceIdRemoved);
            GridView view = GetFocusedGridView();

            if (HasJverIds)
            {
                // Runtime IDs are released first, while the selected rows can still be read.
                foreach (int rowIndex in view.GetSelectedRows())
                {
                    // The JverId cell is unbound and comes from HandleCustomUnboundColumnData. A
                    // null value means the row has no runtime ID, and nothing is released for it.
                    int? runtimeId = (int?)view.GetRowCellValue(rowIndex, ResXML.JVERID);
                    if (runtimeId is { } id)
                    {
                        JverIds.RemoveRuntimeId(id);
                    }
                }
            }

            // The navigator's built-in Remove deletes the selected rows, which raises ItemDeleted
            // in OnListChanged.
            view.GridControl.EmbeddedNavigator.NavigatableControl.DoAction(NavigatorButtonType.Remove);

            // If _isRowAdding is still set, the removal ended a pending insertion, and the command
            // is discarded instead of committed.
            if (_isRowAdding)
            {
                _isRowAdding = false;
                _resourceUndoRedoCommand.CleanupTemporaryData();
            }
            else
            {
                Resource.AddRedoCommand(_resourceUndoRedoCommand);
            }

            SetProjectModified(false);
        }

        /// <summary>
        ///  Updates the UI of the <c>REMOVELANGUAGE</c> button inside the EmbeddedNavigator of the resource grid
        ///  view's context menu.
        /// </summary>
        private void UpdateUiEmbeddedNavigatorButtonRemoveLanguage()
        {
            // Index 2 is the Remove Language button in the custom button list built by
            // InitializeComponent.
            NavigatorCustomButton navigatorCustomButton = _resourceGrid.EmbeddedNavigator.Buttons.CustomButtons[2];
            if (navigatorCustomButton == null)
            {
                return;
            }

            // Enabled with two or more languages: 2 language columns enable it and 1 disables it.
            navigatorCustomButton.Enabled = LanguageCount > 1;
        }

        /// <summary>
        /// updates propertygrid after language handling
        /// </summary>
        private void UpdatePropertyGridAfterLanguageAction()
        {
            // The property grid is refreshed first. The host sink then gets an empty selection
            // before the resource item is handed to the property grid again.
            JVPropertyGridControl.InstanceOfMainFrameWithSink.RefreshPropertyGrid();

            ArrayList emptyArray = new ArrayList();
            JVWorkspaceController.Instance.ComSink.OnObjectSelectionChanged(Guid.Empty, Guid.Empty, emptyArray.GetEnumerator());

            JVWorkspaceItemBase item = Model.Instance.GetItemFromGuid(GuidResource);
            if (item == null)
            {
                return;
            }

            item.InitPropFilter();
            JVPropertyGridControl propertyGridControl = JVPropertyGridControl.InstanceOfMainFrameWithSink;
            propertyGridControl.PropGridSetObject(item);
            propertyGridControl.PropGridShow(true);
            propertyGridControl.PropGridEnabled(true);
        }

        /// <summary>
        /// Tracks added and deleted rows of a grid view's data source for undo/redo.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ListChangedEventArgs" /> instance containing the event data.</param>
        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            DataView dataView = sender as DataView;

            if (dataView != null)
            {
                // For hardware resources only changes to the resource-ID table are tracked.
                // Changes to the value table, such as the rows added by
                // AddNewRowToResourceGridView, are ignored here.
                if (Resource.IsHardwareResource() && !dataView.Table.TableName.Equals(ResResourceManagement.TABLE_RESOURCEIDS))
                    return;
            }

            // The code expects two ItemAdded notifications per new row. The first opens
            // ResourceIdAdded and sets _isRowAdding; the second commits the command. An
            // ItemDeleted in between discards it.
            switch (e.ListChangedType)
            {
                // second undo step
                case ListChangedType.ItemDeleted:
                    if (_isRowAdding)
                    {
                        _isRowAdding = false;
                        _resourceUndoRedoCommand.CleanupTemporaryData();
                    }
                    break;

                // first undo step
                case ListChangedType.ItemAdded:
                    if (_resourceUndoRedoCommand != null)
                    {
                        if(_resourceUndoRedoCommand.ResourceAction.Equals(ResourceAction.NoChanges))
                        {
                            break;
                        }
                    }
                    if (_isRowAdding)
                    {
                        // For hardware resources the committed ID row gets one value row per
                        // display before the command is committed, so the redo step includes those
                        // rows.
                        if (Resource.IsHardwareResource())
                        {
                            AddNewRowToResourceGridView(e.NewIndex);
                        }

                        Resource.AddRedoCommand(_resourceUndoRedoCommand);

                        _isRowAdding = false;
                    }
                    else
                    {
                        _resourceUndoRedoCommand = Resource.AddUndoCommand(ResourceAction.ResourceIdAdded);
                        _isRowAdding = true;
                    }

                    break;

                // A reset replaces the whole list, so any pending command and insertion state are
                // dropped.
                case ListChangedType.Reset:
                    _resourceUndoRedoCommand = null;
                    _isRowAdding = false;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Called when [row updated].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RowObjectEventArgs" /> instance containing the event data.</param>
        private void HardwareResourceIdGridViewRowUpdated(object sender, RowObjectEventArgs e)
        {
            if (!(sender is DevExpress.XtraGrid.Views.Grid.GridView))
            {
                return;
            }

            // Refreshes the value grid's data after an ID row is committed, and marks the resource
            // modified without rebuilding the columns.
            _resourceGridView.RefreshData();
            SetProjectModified(false);
        }

        /// <summary>
        /// Called when a new row in the resource view has to be added (when a new resource id was added)
        /// </summary>
        /// <param name="dataRowViewIndex"></param>
        private void AddNewRowToResourceGridView(int dataRowViewIndex)
        {
            // Reads the committed ID row by the index that ListChanged reported for the ID grid's
            // view.
            DataRow resourceIdRow = Resource.DataTableResourceIds.Rows[dataRowViewIndex];
            if (resourceIdRow == null)
            {
                return;
            }

            // Creates one value row per display, copying the display's GUID and name and the ID
            // row's ID, type and max length. For example, 3 displays give 3 new value rows for one
            // new ID.
            foreach (DataRow displayRow in Resource.DataTableDisplays.Rows)
            {
                DataRow newRow = Resource.DataTableResources.NewRow();
                newRow[ResResourceManagement.DISPLAYGUID] = displayRow[ResResourceManagement.DISPLAYGUID];
                newRow[ResResourceManagement.DISPLAYNAME] = displayRow[ResResourceManagement.DISPLAYNAME];
                newRow[ResXML.ID] = resourceIdRow[ResXML.ID];
                newRow[ResXML.TYPE] = resourceIdRow[ResXML.TYPE];
                newRow[ResXML.MAXLENGTH] = resourceIdRow[ResXML.MAXLENGTH];
                // Adding to the value table raises ListChanged on the value grid's view;
                // OnListChanged ignores it for hardware resources.
                Resource.DataTableResources.Rows.Add(newRow);
            }
        }

        #region gridview resourceId

        /// <summary>
        /// These handlers mirror those of the value grid and forward to the same shared methods.
        /// </summary>
        private void HardwareResourceIdGridViewValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            ValidatingEditor(sender, e);
        }

        private void HardwareResourceIdGridViewKeyDown(object sender, KeyEventArgs e)
        {
            HandleKeyDownEvent(sender, e);
        }

        private void HardwareResourceIdGridViewCustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            HandleCustomUnboundColumnData(sender, e);
        }

        private void HardwareResourceIdGridViewValidateRow(object sender, ValidateRowEventArgs e)
        {
            ValidateRow(sender, e);
        }

        private void HardwareResourceIdGridViewCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            CellValueChanged(sender, e);
        }

        private void HardwareResourceIdGridViewCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            CellValueChanging(sender, e);
        }

        private void HardwareResourceIdGridViewInvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            InvalidRowException(sender, e);
        }

        private void HardwareResourceIdGridViewShowCustomizationForm(object sender, EventArgs e)
        {
            ShowCustomizationForm(sender);
        }

        /// <summary>
        /// The ID grid's menu keeps only the pruned default items plus the clear-filters item; the
        /// language, preallocation and usage items are not added here.
        /// </summary>
        private void HardwareResourceIdGridViewPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (e.Menu == null)
            {
                return;
            }

            RemoveContextMenuItems(e);
            AddFilterHandlingToPopupMenu(sender, e);
        }

        /// <summary>
        /// The event <c>CustomDrawCell</c> of the HardwareResource Grid.
        /// <para>Refer to <see cref="CustomDrawCells(object,DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs)"/> for an
        /// insight about the formatting</para>
        /// </summary>
        /// 
        /// <param name="sender">The Event's sender.</param>
        /// <param name="e">The Event's args.</param>
        private void HardwareResourceIdGridViewCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            CustomDrawCells(sender, e);
        }

        /// <summary>
        /// Called when [embedded navigator button click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NavigatorButtonClickEventArgs" /> instance containing the event data.</param>
        private void HardwareResourceIdGridEmbeddedNavigatorButtonClick(object sender, NavigatorButtonClickEventArgs e)
        {
            e.Handled = false;
            switch (e.Button.ButtonType)
            {
                case NavigatorButtonType.Custom: // Custom button clicked
                    if (e.Button.Tag.Equals("RefreshReferencedResourceIds"))
                    {
                        RefreshReferencedResourceIds(e);
                    }
                    break;

                // Remove goes through OnRemoveResourceIds, so the runtime IDs of the removed rows
                // are released and the removal is one undo step.
                case NavigatorButtonType.Remove:
                    OnRemoveResourceIds();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Prevents editing the max length of non-text resources.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HardwareResourceIdGridViewShowingEditor(object sender, CancelEventArgs e)
        {
            ShowingEditor(sender, e);
        }

        /// <summary>
        /// Called when [initialize new row].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="InitNewRowEventArgs" /> instance containing the event data.</param>
        private void HardwareResourceIdGridViewInitNewRow(object sender, InitNewRowEventArgs e)
        {
            InitNewRow(sender, e);
        }

        #endregion gridview resourceId

        #region splitcontainer

        /// <summary>
        /// Inhibits the closing event of the splitcontainer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SplitContainerControlSplitGroupPanelCollapsing(object sender,
            SplitGroupPanelCollapsingEventArgs e)
        {
            // For Jversion3 files the panel may be collapsed freely.
            if (_resourceFileType.Equals(ResourceFileType.Jversion3))
            {
                return;
            }

            // For other file types the first collapse request goes through and every later one is
            // cancelled.
            if (_allowExpandSplitterControl == true)
            {
                _allowExpandSplitterControl = false;
                return;
            }

            e.Cancel = true;
        }

        #endregion splitcontainer

        #region zoom control

        /// <summary>
        /// Extends the <c>ValueChanged</c>-Event. Change the font size for all gridviews.
        /// </summary>
        /// <param name="sender"><c>OBJECT</c></param>
        /// <param name="e"><c>EVENTARGS</c></param>
        private void ZoomTrackBarControlEditValueChanged(object sender, EventArgs e)
        {
            // Convert.ToInt32 turns a null EditValue into 0, which gives the default 8.25 points.
            // A bar value of 2 gives 10.25.
            float fontSize = DefaultFontSize + Convert.ToInt32(_zoomTrackBarControl.EditValue);
            _normalFont = new Font(_resourceGridView.Appearance.Row.Font.Name, fontSize, FontStyle.Regular);
            // The bold font is derived again on each change, so the bold default-language header
            // matches the zoom.
            _boldFont = new Font(_normalFont, FontStyle.Bold);

            _resourceGridView.Appearance.HeaderPanel.Font = _normalFont;
            _resourceGridView.Appearance.Row.Font = _normalFont;
            _hardwareResourceIdGridView.Appearance.HeaderPanel.Font = _normalFont;
            _hardwareResourceIdGridView.Appearance.Row.Font = _normalFont;
            _repositoryItemComboBoxResourceType.AppearanceDropDown.Font = _normalFont;
            _repositoryItemComboBoxCharacterset.AppearanceDropDown.Font = _normalFont;
            _repositoryItemTextEdit.Appearance.Font = _normalFont;
        }

        #endregion zoom control

        #region mvc

        /// <summary>
        /// Entry point for the host. OnRemoveLanguage does not read its sender or event args, so
        /// passing null shows the same dialog as the menu item.
        /// </summary>
        public void DeleteLanguage()
        {
            OnRemoveLanguage(null, null);
        }

        /// <summary>
        /// Rebuilds the columns through SetProjectModified(true), which also marks the resource and
        /// the project modified.
        /// </summary>
        public void RefreshResourceGrid()
        {
            SetProjectModified(true);
        }

        /// <summary>
        /// Only repaints. The reference cache is read again while each ID cell is drawn through
        /// IsResourceIdReferenced.
        /// </summary>
        private void ResourceManager_CacheForReferencedResourceIdsChanged(object sender, EventArgs e)
        {
            _hardwareResourceIdGridView.InvalidateRows();
            _resourceGridView.InvalidateRows();
        }

        public void CloseOpenEditor()
        {
            //Prevent closing editors initiated by closing embedded editors
            if (_isClosing)
                return;

            // The same order as a popup close: stop the text timers of the active editor, then
            // post the edit.
            RepositoryItemEditorStopTimer(_resourceGridView.ActiveEditor);
            GridCellEndEdit();
        }

        public string GetResourceNamespace()
        {
            return Resource.ResourceNamespace;
        }

        #endregion mvc

        #region actions (undo/redo, copy/cust/paste, add/remove)

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+Z and Ctrl+Y fall back to normal processing when there is nothing to undo or
            // redo. Copy, cut and paste return true, so the key counts as handled even when
            // nothing was copied.
            switch (keyData)
            {
                case Keys.Control | Keys.Z:
                    if (CanUndoResource())
                    {
                        UndoResource();
                        return true;
                    }
                    return false;

                case Keys.Control | Keys.Y:
                    if (CanRedoResource())
                    {
                        RedoResource();
                        return true;
                    }
                    return false;

                case Keys.Control | Keys.C:
                    CopyToClipboard();
                    return true;

                case Keys.Control | Keys.X:
                    CutToClipboard();
                    return true;

                case Keys.Control | Keys.V:
                    PasteFromClipboard();
                    return true;

                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Determines wether the last action can be undone.
        /// </summary>
        /// <returns><c>TRUE</c> if the toolstrip-menu-action resets to normal, else <c>FALSE</c></returns>
        public bool CanUndoResource() => Resource.CanUndo();

        public void UndoResource()
        {
            // Undo returns a command that is kept only while the grids are rebound and the columns
            // rebuilt, then cleared. The views are rebound to the resource data set before
            // SetProjectModified(true) runs.
            _resourceUndoRedoCommand = Resource.Undo();
            RebindDataSource();
            SetProjectModified(true);

            Model.Instance.UpdateResources(ProjectItem.Guid);

            // to prevent problems due to database pointer changes
            _resourceUndoRedoCommand = null;
        }

        /// <summary>
        /// Determines wether the last action can be redone.
        /// </summary>
        /// <returns><c>TRUE</c> if the toolstrip-menu-action gets greyed, else <c>FALSE</c></returns>
        public bool CanRedoResource() => Resource.CanRedo();

        public void RedoResource()
        {
            // Same sequence as UndoResource: rebind the views, rebuild the columns, tell the
            // model, then clear the command.
            _resourceUndoRedoCommand = Resource.Redo();
            RebindDataSource();
            SetProjectModified(true);

            Model.Instance.UpdateResources(ProjectItem.Guid);

            // to prevent problems due to database pointer changes
            _resourceUndoRedoCommand = null;
        }

        /// <summary>
        /// Entry point for the host. OnAddLanguage does not read its sender or event args.
        /// </summary>
        public void AddLanguage()
        {
            OnAddLanguage(null, null);
        }

        public bool CanCopy() => true;

        public bool CanCut() => true;

        public bool CanPaste() => Clipboard.ContainsText();

        /// <summary>
        /// Same rule as the Remove Language navigator button: two or more language columns.
        /// </summary>
        public bool CanDeleteLanguage() => LanguageCount > 1;

        private void CopyToClipboard()
        {
            GridView view = GetFocusedGridView();
            if (view == null)
            {
                return;
            }

            // Null and DBNull cells copy nothing and leave the clipboard unchanged.
            if (view.FocusedValue == null || view.FocusedValue == DBNull.Value)
            {
                return;
            }

            // The cell's text form is copied; an enum type value, for example, is copied as its
            // name.
            Clipboard.SetText(view.FocusedValue.ToString());
        }

        private void CutToClipboard()
        {
            GridView view = GetFocusedGridView();
            if (view == null)
            {
                return;
            }

            if (view.FocusedValue == null || view.FocusedValue == DBNull.Value)
            {
                return;
            }

            Clipboard.SetText(view.FocusedValue.ToString());

            // ID, type and JverId are copied but not cleared. Max length is among the columns that
            // may be cleared by a cut.
            string columnFieldName = view.FocusedColumn.FieldName;
            if (columnFieldName.Equals(ResXML.ID) || columnFieldName.Equals(ResXML.TYPE) ||
                columnFieldName.Equals(ResXML.JVERID))
            {
                return;
            }

            // The cut has its own undo command around setting the cell to null, so undo brings the
            // value back as one step.
            ResourceUndoRedoCommand resourceUndoRedo =
                Resource.AddUndoCommand(ResourceAction.ItemCutToClipboard);

            view.SetFocusedRowCellValue(view.FocusedColumn, null);

            Resource.AddRedoCommand(resourceUndoRedo);
        }

        private void PasteFromClipboard()
        {
            GridView view = GetFocusedGridView();
            if (view == null)
            {
                return;
            }

            if (!Clipboard.ContainsText())
            {
                return;
            }

            string fieldname = view.FocusedColumn.FieldName;
            // Paste is refused on ID, type, max length and JverId, so it writes only to the
            // remaining columns, such as language columns.
            if (fieldname.Equals(ResXML.ID) || fieldname.Equals(ResXML.TYPE) ||
                fieldname.Equals(ResXML.MAXLENGTH) || fieldname.Equals(ResXML.JVERID))
            {
                return;
            }

            ResourceUndoRedoCommand resourceUndoRedoHelper =
                Resource.AddUndoCommand(ResourceAction.ItemPastedFromClipboard);

            // The Unicode text object from the clipboard is written into the focused cell.
            view.SetFocusedRowCellValue(view.FocusedColumn, Clipboard.GetData(DataFormats.UnicodeText));

            Resource.AddRedoCommand(resourceUndoRedoHelper);
        }

        /// <summary>
        /// Get's the right <see cref="GridView"/> by <see cref="BaseView.IsFocusedView"/>.
        /// </summary>
        /// <returns><see cref="GridView"/></returns>
        private GridView GetFocusedGridView()
        {
            GridView view = null;
            // Returns null when neither view has focus.
            if (null != _resourceGrid && _resourceGridView.IsFocusedView)
            {
                view = _resourceGrid.FocusedView as GridView;
            }
            else if (null != _hardwareResourceIdGrid && _hardwareResourceIdGridView.IsFocusedView)
            {
                view = _hardwareResourceIdGrid.FocusedView as GridView;
            }

            return view;
        }

        #endregion actions (undo/redo, copy/cust/paste, add/remove)

        #region helper

        /// <summary>
        /// Sets the parent handles for both grid views
        /// </summary>
        /// <param name="hwndParent"></param>
        private void SetParentHandle(IntPtr hwndParent)
        {
            // AssignHandle attaches the wrapper to the existing host window without creating a new
            // one. Dispose releases it again.
            NativeWindow win = new NativeWindow();
            win.AssignHandle(hwndParent);

            // Both views share the one wrapper as owner of their customization forms.
            _resourceGridView.CustomizationFormOwner = win;
            _hardwareResourceIdGridView.CustomizationFormOwner = win;
        }

        /// <summary>
        /// Sets the option-properties for all columns.
        /// </summary>
        private void SetGridViewColumnOptions()
        {
            // The JverId columns can be shown or hidden by the user only when HasJverIds is true.
            if (_gridColumnJverIdHardware != null)
            {
                _gridColumnJverIdHardware.OptionsColumn.AllowShowHide = HasJverIds;
            }
            if (_gridColumnJverId != null)
            {
                _gridColumnJverId.OptionsColumn.AllowShowHide = HasJverIds;
            }

            // Columns are looked up by field name, so the ID, TYPE and MAXLENGTH columns must be
            // among those PopulateColumns created.
            _resourceGridView.Columns[ResXML.ID].ColumnEdit = _repositoryItemTextEdit;
            _resourceGridView.Columns[ResXML.TYPE].ColumnEdit = _repositoryItemComboBoxResourceType;
            _resourceGridView.Columns[ResXML.MAXLENGTH].Caption = ResResourceManagement.MAXLENGTH;
            // For Jversion3 the value grid hides the display columns, groups by display name and
            // makes the JverId column read-only. IDs, types and lengths are edited in the ID grid.
            if (ResourceFileType.Jversion3.Equals(Resource.ResourceFileType))
            {
                _resourceGridView.Columns[ResResourceManagement.DISPLAYGUID].Visible = false;
                _resourceGridView.Columns[ResResourceManagement.DISPLAYNAME].Visible = false;
                _resourceGridView.Columns[ResResourceManagement.DISPLAYNAME].GroupIndex = 0;
                _resourceGridView.Columns[ResResourceManagement.DISPLAYNAME].OptionsColumn.ShowInCustomizationForm =
                    false;
                if (_gridColumnJverId != null)
                {
                    _gridColumnJverId.OptionsColumn.AllowEdit = false;
                }
                _hardwareResourceIdGridView.Columns[ResXML.ID].ColumnEdit = _repositoryItemTextEdit;
                _hardwareResourceIdGridView.Columns[ResXML.TYPE].ColumnEdit = _repositoryItemComboBoxResourceType;
                _hardwareResourceIdGridView.Columns[ResXML.MAXLENGTH].Caption = ResResourceManagement.MAXLENGTH;

                // can't be moved to HardwareValueResourceId grid. Now hide columns from first component
                // (ResourceId - RuntimeId - MaxLength - Type)
                for (int i = 0;
                     i < ResourceHandlingConstants.GetFixedColsVisualization(ResourceFileType.Jversion);
                     i++)
                {
                    _hardwareResourceIdGridView.Columns[i].OptionsColumn.AllowShowHide = false;
                }
            }

            // fixed columns (resource id, runtime id, type, maxlength) have fixed columns...
            for (int i = 0; i < this.FixedColsVisualization; i++)
            {
                _resourceGridView.Columns[i].Fixed = FixedStyle.Left;
                _resourceGridView.Columns[i].OptionsColumn.AllowShowHide =
                    false; // prevent them from customization (which is not ordering them)

                // For system resources max length is the only fixed column that stays editable;
                // for Jversion3 no fixed column in the value grid is editable.
                if (ResourceFileType.SystemResources.Equals(Resource.ResourceFileType) &&
                    !ResXML.MAXLENGTH.Equals(_resourceGridView.Columns[i].FieldName))
                {
                    _resourceGridView.Columns[i].OptionsColumn.AllowEdit = false;
                }
                else if (ResourceFileType.Jversion3.Equals(Resource.ResourceFileType))
                {
                    _resourceGridView.Columns[i].OptionsColumn.AllowEdit = false;
                }
            }

            // dynamic added columns (languages) can'T be fixed...
            foreach (DataRow langRow in Resource.DataTableLanguages.Rows)
            {
                // Each language row has a column named after it. Grouping by a language is turned
                // off, and every language cell defaults to the memo editor.
                var langName = langRow.Field<string>(ResXML.NAME);
                _resourceGridView.Columns[langName].OptionsColumn.AllowGroup = DefaultBoolean.False;
                _resourceGridView.Columns[langName].ColumnEdit = _repositoryItemMemoEdit;
                if (ResourceFileType.SystemResources.Equals(Resource.ResourceFileType))
                {
                    // English and German are read-only for system resources, the same languages
                    // OnRemoveLanguage protects.
                    if (ResResourceManagement.ENGLISH.Equals(langName) ||
                        ResResourceManagement.GERMAN.Equals(langName))
                    {
                        _resourceGridView.Columns[langName].OptionsColumn.AllowEdit = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the option-properties for all rows.
        /// </summary>
        private void SetGridViewRowOptions()
        {
            // The value grids of system resources and Jversion3 files get no new-item row and no
            // adding or deleting. For Jversion3 their rows come from the ID grid through
            // AddNewRowToResourceGridView. Other file types keep the designer settings that allow
            // both.
            if (!(ResourceFileType.SystemResources.Equals(Resource.ResourceFileType) ||
                  ResourceFileType.Jversion3.Equals(Resource.ResourceFileType)))
            {
                return;
            }

            _resourceGridView.OptionsBehavior.AllowAddRows = DefaultBoolean.False;
            _resourceGridView.OptionsBehavior.AllowDeleteRows = DefaultBoolean.False;
            _resourceGridView.OptionsView.NewItemRowPosition = NewItemRowPosition.None;
        }

        /// <summary>
        /// Sets the resource id and type of a new row depending on the focused column.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="InitNewRowEventArgs" /> instance containing the event data.</param>
        private void InitNewRow(object sender, InitNewRowEventArgs e)
        {
            ColumnView view = sender as ColumnView;
            if (view == null)
            {
                return;
            }

            // Marks the row as new, so CellValueChanged registers its ID in JverIds instead of
            // renaming an entry.
            _oldResourceId = DBNull.Value;

            GridColumn focusedColumn = view.FocusedColumn;
            // When the user starts in the type column, the editor holds the chosen type and the ID
            // is generated from it; IMAGE gives IMAGE_1 if that ID is free.
            if (focusedColumn.FieldName.Equals(ResXML.TYPE))
            {
                view.SetRowCellValue(e.RowHandle, view.Columns[ResXML.ID], GetNewResourceId(view.EditingValue));
                return;
            }

            // When the user starts typing an ID, only the type is set, to TEXT.
            if (focusedColumn.FieldName.Equals(ResXML.ID))
            {
                view.SetRowCellValue(e.RowHandle, view.Columns[ResXML.TYPE], ResourceType.TEXT);
                return;
            }

            // Otherwise both get defaults; with TEXT_1 and TEXT_2 taken this gives TEXT_3 and type
            // TEXT.
            view.SetRowCellValue(e.RowHandle, view.Columns[ResXML.ID], GetNewResourceId(ResourceType.TEXT));
            view.SetRowCellValue(e.RowHandle, view.Columns[ResXML.TYPE], ResourceType.TEXT);
        }

        /// <summary>
        /// Gets the Resource Id by incrementing the resource increment and checks if its already defined
        /// by the resource manager.
        /// </summary>
        /// <param name="resourceTypeEditingValue"></param>
        /// <returns></returns>
        private string GetNewResourceId(object resourceTypeEditingValue)
        {
            string resourceIdSignature;
            int i = 0;
            // Counts up from 1 until the ID is free in the project. For example, namespace "NS"
            // with NS::TEXT_1 already taken gives "TEXT_2". The returned ID carries no namespace.
            do
            {
                i++;
                resourceIdSignature = string.Format("{0}::{1}_{2}", Resource.ResourceNamespace,
                    resourceTypeEditingValue, i);
            } while (ProjectItem.ResourceManager.ResourceIdExists(resourceIdSignature));

            // The type value is formatted through ToString, so an enum value contributes its name.
            return string.Format("{0}_{1}", resourceTypeEditingValue, i);
        }

        /// <summary>
        /// Combines all save methods under one roof.
        /// </summary>
        /// <param name="populateColumns">
        /// <c>FALSE</c> on application UPDATE, else <c>TRUE</c>.
        /// <para>
        /// Used to cut down the notification policy updates. If <paramref name="populateColumns"/> is
        /// <c>FALSE</c> the columns are not rebuilt.
        /// </para>
        /// </param>
        private void SetProjectModified(bool populateColumns)
        {
            // The resource flag is set on every call. The project flag and the project view update
            // happen only on the first change, so later edits do not refresh the project view
            // again.
            Resource.IsModified = true;
            if (!ProjectItem.IsModified)
            {
                ProjectItem.IsModified = true;
                Model.Instance.UpdateItemView(this, ProjectItem, ViewUpdateHint.ApplicationUpdate);
            }

            if (!populateColumns)
                return;

            // The current layout is saved before the columns are rebuilt and read back afterwards,
            // so widths, order and visibility survive PopulateColumns.
            WriteResourceLayout();

            HandleJverIdColumnsVisibility(false);

            // PopulateColumns recreates the columns from the data source, so added or removed
            // languages show up. BestFitColumns runs before ReadResourceLayout, so stored widths
            // win.
            _resourceGridView.PopulateColumns();
            _resourceGridView.BestFitColumns();

            HandleJverIdColumns();
            HandleJverIdColumnsVisibility(true);

            ReadResourceLayout();
            SetGridViewColumnOptions();
            SetGridViewRowOptions();

            //Check Context Menu for embedded Navigator of ResourceGridview
            UpdateUiEmbeddedNavigatorButtonRemoveLanguage();
        }

        /// <summary>
        /// resourceId Validation
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The <as ref="BaseContainerValidateEditorEventArgs" /> instance containing the event data.</param>
        private void ResourceIdValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            GridView view = sender as GridView;
            if (view == null)
            {
                return;
            }

            // Empty values pass here and are rejected later in ValidateRow. "TEXT_1" passes and
            // "text_1" fails, although the ID columns' text editor turns typed letters to upper
            // case.
            if (_resourceIdRegex.IsMatch(e.Value.ToString()).Equals(false) && !string.IsNullOrEmpty(e.Value.ToString()))
            {
                e.Valid = false;
                e.ErrorText = ResResourceManagement.ALLOWED_CHARACTERS;
            }
            else if (_oldResourceId != null && _oldResourceId != DBNull.Value && !_oldResourceId.Equals(e.Value))
            {
                DataTable table = null;
                // The duplicate lookup uses the table that holds one row per ID: the value table
                // for Jversion and the ID table for Jversion3. Other file types skip it.
                switch (Resource.ResourceFileType)
                {
                    case ResourceFileType.Jversion:
                        table = Resource.DataTableResources;
                        break;

                    case ResourceFileType.Jversion3:
                        table = Resource.DataTableResourceIds;
                        break;
                }

                if (table == null)
                {
                    return;
                }

                // Rows.Find searches the table's primary key for the new value; no match means the
                // ID is free.
                DataRow rows = table.Rows.Find(e.Value);

                if (rows == null)
                {
                    return;
                }

                if (rows.Equals(view.GetFocusedDataRow()) &&
                    !rows[ResXML.ID].Equals(e.Value))
                {
                    return;
                }

                e.Valid = false;
                e.ErrorText = ResResourceManagement.DUPLICATE_KEY;
            }
        }

        /// <summary>
        /// maxlength Validation
        /// </summary>
        /// <param name="e">The <see cref="BaseContainerValidateEditorEventArgs" /> instance containing the event data.</param>
        private void MaxLengthValidatingEditor(BaseContainerValidateEditorEventArgs e)
        {
            // " 40 " is stored as "40", an empty value clears the length, and "0" or "4a" is
            // rejected with an error text.
            Match match = _lengthRegex.Match(e.Value.ToString());
            if (match.Success)
            {
                e.Value = match.Value.Trim();
            }
            else
            {
                e.Valid = false;
                e.ErrorText = ResResourceManagement.ONLY_POSITIV_INTEGERS_ALLOWED;
            }
        }

        /// <summary>
        /// Type validation
        /// </summary>
        /// <param name="e">The <see cref="BaseContainerValidateEditorEventArgs" /> instance containing the event data.</param>
        private void TypeValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            // Type changes are never rejected. The only effect is clearing max length when the new
            // type is not TEXT; a TEXT row with length 20 switched to IMAGE gets an empty length.
            e.Valid = true;

            GridView view = sender as GridView;
            if (view == null)
            {
                return;
            }

            DataRow dataRow = view.GetDataRow(view.FocusedRowHandle);
            if (dataRow == null)
            {
                return;
            }

            string maxLength = dataRow.Field<string>(ResXML.MAXLENGTH);
            if (!ResourceType.TEXT.Equals(e.Value.ConvertTo<ResourceType>()) &&
                !string.IsNullOrEmpty(maxLength))
            {
                // Written on the data row directly, not through the grid.
                dataRow.SetField(ResXML.MAXLENGTH, string.Empty);
            }
        }

        private void ValidateRow(object sender, ValidateRowEventArgs e)
        {
            GridView view = sender as GridView;
            if (view == null)
            {
                return;
            }

            GridColumn resourceId = view.Columns[ResXML.ID];
            GridColumn resourceType = view.Columns[ResXML.TYPE];

            // ToString turns a DBNull cell into an empty string, which the checks below treat as
            // an empty value.
            var editValueResourceId = view.GetRowCellValue(e.RowHandle, resourceId).ToString();
            var editValueResourceType = view.GetRowCellValue(e.RowHandle, resourceType).ToString();

            // An empty ID is reported first. The type is checked only when the ID is set, so the
            // user sees one error at a time.
            if (string.IsNullOrEmpty(editValueResourceId))
            {
                e.Valid = false;
                e.ErrorText = ResResourceManagement.EMPTY_VALUE_NOT_ALLOWED;
                view.SetColumnError(resourceId, ResResourceManagement.EMPTY_VALUE_NOT_ALLOWED);
                return;
            }

            if (!string.IsNullOrEmpty(editValueResourceType))
            {
                return;
            }

            e.Valid = false;
            e.ErrorText = ResResourceManagement.EMPTY_VALUE_NOT_ALLOWED;
            view.SetColumnError(resourceType, ResResourceManagement.EMPTY_VALUE_NOT_ALLOWED);
        }

        // possible other exceptions:
        // non-numeric value for number columns
        // not exists when LookupSourceId is not set
        // invalid value when LookupSourceId is not set
        // source is not value when LookupSourceId is set
        // FormatException
        // ArgumentException occurs when read-only column values are being changed by the end-user.
        private void InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Serves the unbound JverId column of both views. When HasJverIds is false, nothing is
        /// supplied and the cells stay empty.
        /// </summary>
        private void HandleCustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            if (!(sender is GridView))
            {
                return;
            }

            if (!HasJverIds)
            {
                return;
            }

            DataRowView dataRow = e.Row as DataRowView;
            if (dataRow == null)
            {
                return;
            }

            // The row's ID is formatted with Resource.ResourceIdFormatString into the key that
            // JverIds uses; CellValueChanged and OnRemoveResourceIds rely on the same mapping.
            int runtimeId = JverIds.GetRuntimeId(string.Format(Resource.ResourceIdFormatString, dataRow[ResXML.ID]));
            // On read the runtime ID is shown. On write the edited number replaces the old runtime
            // ID in JverIds, so editing this column changes the mapping, not the data row.
            if (e.IsGetData)
            {
                e.Value = runtimeId;
                return;
            }

            JverIds.ChangeRuntimeIdValue(runtimeId, e.Value.ConvertTo<int>());
        }

        /// <summary>
        /// Save old resource, user wants to change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            GridView view = sender as GridView;
            if (view == null)
            {
                return;
            }

            if (!e.Column.FieldName.Equals(ResXML.ID))
            {
                return;
            }

            // Captured before the change is applied, so CellValueChanged can tell a rename from a
            // first ID.
            _oldResourceId = view.GetRowCellValue(e.RowHandle, e.Column);
        }

        /// <summary>
        /// Called when [cell value changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CellValueChangedEventArgs" /> instance containing the event data.</param>
        private void CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Passing false avoids rebuilding the columns on every cell edit.
            SetProjectModified(false);
            if (HasJverIds && e.Column.FieldName.Equals(ResXML.ID)) // add new jverid
            {
                // DBNull.Value, set by InitNewRow, means the row had no ID yet, so the ID is
                // registered. A different earlier value renames the existing entry, and an
                // unchanged value does nothing.
                if (_oldResourceId == DBNull.Value)
                {
                    JverIds.AddResourceId(string.Format(Resource.ResourceIdFormatString, e.Value));
                }
                else if (!_oldResourceId.Equals(e.Value))
                {
                    JverIds.ChangeResourceIdValue(string.Format(Resource.ResourceIdFormatString, _oldResourceId),
                        string.Format(Resource.ResourceIdFormatString, e.Value));
                }
            }

            // Copy image to actual path
            CopyImagesToLocalProject(sender, e);

            Model.Instance.UpdateResources(ProjectItem.Guid);

            // Commits the update command opened by ValidatingEditor. During a row insertion the
            // second ItemAdded in OnListChanged commits instead.
            if (!_isRowAdding && _resourceUndoRedoCommand != null)
            {
                Resource.AddRedoCommand(_resourceUndoRedoCommand);
            }
        }

        /// <summary>
        /// Copies the given image to the local project (path given in WorkingDirectory).
        /// Does not proceed if CopyActionType property of the resource is not activated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyImagesToLocalProject(object sender, CellValueChangedEventArgs e)
        {
            GridView gridView = sender as GridView;

            if (gridView == null)
                return;

            // Only language cells hold image paths.
            if (e.Column.AbsoluteIndex < FixedColsVisualization || e.Column.FieldName.Equals(ResXML.JVERID))
                return;

            DataRow dataRow = gridView.GetDataRow(e.RowHandle);

            // Compares the data row's first column with the names IMAGE and IMAGELIST; other types
            // return here.
            if (!(dataRow[0].Equals(ResourceType.IMAGE.ToString()) || dataRow[0].Equals(ResourceType.IMAGELIST.ToString())))
                return;

            // The host decides whether copying is on and returns the working directory, which is
            // then combined with the project path.
            if (!Model.Instance.ComSink.IsCopyImagesToLocalProjectEnabled(out string cfgWorkingDirectory))
                return;

            cfgWorkingDirectory = Path.Combine(ProjectItem.ProjectPath, cfgWorkingDirectory);

            string newFullPath = new CopyImagesToLocalProject().CopyImagesToLocalPath(cfgWorkingDirectory, e.Value.ToString());

            // Writing through the DataRow instead of the view keeps this handler from running
            // again for the new path.
            dataRow.SetField(e.Column.FieldName, newFullPath);
        }

        // method checks if resourceId is used somewhere else
        private bool IsResourceIdReferenced(object cellValue)
        {
            if (cellValue == null)
            {
                return false;
            }

            // Keys have the form "namespace::ID"; namespace NS and ID TEXT_1 give "NS::TEXT_1".
            string resourceIdSignature = string.Format("{0}::{1}", Resource.ResourceNamespace,
                cellValue);

            bool isReferenced =
                ProjectItem.ResourceManager.ResourceIdsReferencedInObjectPool.ContainsKey(resourceIdSignature);

            // The alarm-service cache may be null; then only the object pool counts.
            if (ProjectItem.ResourceManager.ResourceIdsReferencedInAlarmService != null)
            {
                isReferenced |= ProjectItem.ResourceManager.ResourceIdsReferencedInAlarmService.ContainsKey(resourceIdSignature);
            }

            return isReferenced;
        }

        /// <summary>
        /// Called when [refresh referenced resource ids].
        /// </summary>
        /// <param name="e">The <see cref="NavigatorButtonClickEventArgs" /> instance containing the event data.</param>
        private void RefreshReferencedResourceIds(NavigatorButtonClickEventArgs e)
        {
            // Rebuilds the reference cache, then refreshes the value grid so the green ID
            // highlighting follows the new cache.
            ProjectItem.ResourceManager.RefreshCacheForReferencedResourceIds();
            _resourceGrid.RefreshDataSource();
            e.Handled = true;
        }

        /// <summary>
        /// Highlights references to ResourceIds allover the project and formats the language cells.
        /// <para>Used by <see cref="ResourceGrid"/> and <see cref="HardwareResourceIdGridViewCustomDrawCell"/>.</para>
        /// <para>Referenced resource ids are formatted with <c>Color.LightGreen</c>. A pressed cell is drawn
        /// <c>Color.LimeGreen</c>.</para>
        /// </summary>
        /// <param name="sender">The <c>EVENTS'</c> sender. Expected type of <see cref="GridView"/>.</param>
        /// <param name="e">The <c>EVENTS'</c> EventArgs to work with Column and Color.</param>
        private void CustomDrawCells(object sender, RowCellCustomDrawEventArgs e)
        {
            CustomDrawResourceIdCell(e);
            CustomDrawLanguageCell(sender, e);
        }

        /// <summary>
        /// Highlights references to ResourceIds allover the project.
        /// <para>Referenced resource ids are formatted with <c>Color.LightGreen</c>. A pressed cell is drawn
        /// <c>Color.LimeGreen</c>.</para>
        /// <para>The resource id cell is formatted with <see cref="_normalFont"/>.</para>
        /// </summary>
        /// <param name="e">The <c>EVENTS'</c> EventArgs to work with Column and Color.</param>
        private void CustomDrawResourceIdCell(RowCellCustomDrawEventArgs e)
        {
            if (!e.Column.FieldName.Equals(ResXML.ID))
            {
                return;
            }

            if (IsResourceIdReferenced(e.CellValue))
            {
                e.Appearance.BackColor = Color.LightGreen;

                GridCellInfo gridCellInfo = e.Cell as GridCellInfo;

                if (gridCellInfo != null && gridCellInfo.State.HasFlag(GridRowCellState.Pressed))
                {
                    e.Appearance.BackColor = Color.LimeGreen;
                }
            }
            else
            {
                // Unreferenced ID cells get their appearance reset.
                e.Appearance.Reset();
            }

            // Set on every ID cell, after any reset, so ID cells follow the zoom font.
            e.Appearance.Font = _normalFont;
        }

        /// <summary>
        /// Formats the language cells.
        /// <para>Text values longer than the max length are drawn <c>Color.LightCoral</c>. Characterset values
        /// show their description.</para>
        /// </summary>
        /// <param name="sender">The <c>EVENTS'</c> sender. Expected type of <see cref="GridView"/>.</param>
        /// <param name="e">The <c>EVENTS'</c> EventArgs to work with Column and Color.</param>
        private void CustomDrawLanguageCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (!(sender is GridView))
            {
                return;
            }

            DataRow dataRow = _resourceGridView.GetDataRow(e.RowHandle);
            if (dataRow == null)
            {
                return;
            }

            if (e.CellValue == null)
            {
                return;
            }

            if (e.Column.AbsoluteIndex < FixedColsVisualization || e.Column.FieldName.Equals(ResXML.JVERID))
            {
                return;
            }

            // The row's type decides the formatting. With max length 5, the TEXT value "Hello!" (6
            // characters) is drawn light coral.
            ResourceType columnType = dataRow.Field<string>(ResXML.TYPE).ConvertTo<ResourceType>();
            switch (columnType)
            {
                case ResourceType.TEXT:
                    string maxLengthValue = dataRow.Field<string>(ResXML.MAXLENGTH);
                    if (!string.IsNullOrEmpty(maxLengthValue) && (e.CellValue.ToString().Length > maxLengthValue.ConvertTo<int>()))
                    {
                        e.Appearance.BackColor = Color.LightCoral;
                    }

                    break;

                case ResourceType.CHARACTERSET:
                    // Character-set values are shown by their description. The cell value itself
                    // stays the stored value.
                    e.DisplayText = EnumExtensionsGeneric<ISOFontType>.ToDescription(e.CellValue.ConvertTo<ISOFontType>());
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Prevents editing the max length of non-text resources.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowingEditor(object sender, CancelEventArgs e)
        {
            ShowingEditorMaxLength(sender, e);
        }

        /// <summary>
        /// Cancels the max length editor if the resource type is not text.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowingEditorMaxLength(object sender, CancelEventArgs e)
        {
            GridView view = sender as GridView;
            if (view == null)
            {
                return;
            }

            if (!view.FocusedColumn.FieldName.Equals(ResXML.MAXLENGTH))
            {
                return;
            }

            // The type comes from the focused row. An IMAGE row keeps its max-length cell closed,
            // while a TEXT row can edit it.
            var cellValue = view.GetRowCellValue(view.FocusedRowHandle, view.Columns[ResXML.TYPE]);
            if (!ResourceType.TEXT.Equals(cellValue.ConvertTo<ResourceType>()))
            {
                e.Cancel = true;
            }
        }

        private void RebindDataSource()
        {
            // The handlers are removed from the old views first, so the old views stop feeding
            // OnListChanged once the grids switch.
            if (_resourceGrid.DataSource is DataView)
            {
                (_resourceGrid.DataSource as DataView).ListChanged -= OnListChanged;
            }

            if (_hardwareResourceIdGrid.DataSource is DataView)
            {
                (_hardwareResourceIdGrid.DataSource as DataView).ListChanged -= OnListChanged;
            }

            // Both grids are unbound before the new DataViewManager and views are created.
            _resourceGrid.DataSource = null;
            _hardwareResourceIdGrid.DataSource = null;

            DataViewManager = new DataViewManager(Resource.DataSetResources);
            _resourceGrid.DataSource = DataViewManager.CreateDataView(Resource.DataTableResources);
            (_resourceGrid.DataSource as DataView).ListChanged += OnListChanged;

            // Other file types leave the ID grid unbound, as InitGrid does.
            if (!ResourceFileType.Jversion3.Equals(Resource.ResourceFileType))
            {
                return;
            }

            _hardwareResourceIdGrid.DataSource = DataViewManager.CreateDataView(Resource.DataTableResourceIds);
            (_hardwareResourceIdGrid.DataSource as DataView).ListChanged += OnListChanged;
        }

        /// <summary>
        /// Reads the grid layouts and applies the layout font.
        /// </summary>
        private void ReadResourceLayout()
        {
            // The layout is stored per project item path and resource GUID, so each resource keeps
            // its own column layout.
            _resourceGridView.ReadLayout(ProjectItem.ItemPath, GuidResource);

            // The layout's header font becomes the base font for headers, ID cells and editors.
            _normalFont = _resourceGridView.Appearance.HeaderPanel.Font;
            _boldFont = new Font(_normalFont, FontStyle.Bold);

            _repositoryItemComboBoxResourceType.AppearanceDropDown.Font = _normalFont;
            _repositoryItemTextEdit.Appearance.Font = _normalFont;
            // Setting EditValue raises EditValueChanged, so the zoom handler then rebuilds both
            // fonts from this size. A 10.25-point header sets the bar to 2.
            _zoomTrackBarControl.EditValue = _normalFont.Size - DefaultFontSize;

            if (!ResourceFileType.Jversion3.Equals(Resource.ResourceFileType))
            {
                return;
            }

            _hardwareResourceIdGridView.ReadLayout(ProjectItem.ItemPath, GuidResource);
        }

        /// <summary>
        /// Writes the grid layouts.
        /// </summary>
        private void WriteResourceLayout()
        {
            // Mirrors ReadResourceLayout: the value grid is written in every case, the ID grid
            // only for Jversion3.
            _resourceGridView.WriteLayout(ProjectItem.ItemPath, GuidResource);

            if (!ResourceFileType.Jversion3.Equals(Resource.ResourceFileType))
                return;

            _hardwareResourceIdGridView.WriteLayout(ProjectItem.ItemPath, GuidResource);
        }
        #endregion helper
    }
}
