/*
 * Shows a grouped, read-only grid of referencable objects, each with a preview picture, and lets
 * the user pick one by double-click or Enter. The pick is stored in Result and the owning popup is
 * closed. Init binds the first table of the supplied DataSet, adds an unbound preview column and
 * restores the saved grid layout. Preview images are filled lazily: a placeholder is cached, and a
 * rendered metafile is fetched through an asynchronous delegate, stored in the cache on the UI
 * thread, and a layout refresh makes the grid ask again. Focus changes drop cache entries so those
 * rows are rendered again with a different background.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.DevExpressExtensions.XtraGrid;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;

namespace Solnolia.Controls.UserControls.PointerReferencesProperties
{
    /// <summary>
    /// COM-visible with no generated class interface, so COM clients reach it only through the
    /// ProgId and Guid given here.
    /// </summary>
    [Guid("A2564B93-1CB9-4B4E-8843-B00A98EA0B44")]
    [ProgId("JetControls.UCPointerReferencesProperties")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class UCReferencableObjectsProperty : UserControl
    {
        /// <summary>
        /// Pairs the data-source row index with the image bytes, or null, so the completion
        /// callback knows which cache entry to fill.
        /// </summary>
        private delegate KeyValuePair<int, object> GetImageDataDelegate(CustomColumnDataEventArgs e);

        public UCReferencableObjectsProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call once before showing. The preview column is added before ReadLayout so a stored
        /// layout can cover it. The filter options are set after ReadLayout so a restored layout
        /// cannot switch them back on, because the layout stores all options.
        /// </summary>
        public void Init(DataSet dataSet, ObjectPool objectPool, ObjectPoolItem currentValue)
        {
            _objectPool = objectPool;

            Result = currentValue;

            DataViewManager dataViewManager = new DataViewManager(dataSet);
            _gridControl.DataSource = dataViewManager.CreateDataView(dataSet.Tables[0]);

            RepositoryItemPictureEdit pictureEdit = new RepositoryItemPictureEdit
            {
                SizeMode = PictureSizeMode.Squeeze,
                NullText = string.Empty,
                CustomHeight = 60
            };
            pictureEdit.NullText = ResUserControls.UCReferencableObjectsProperty_Init_NO_IMAGE;
            _gridControl.RepositoryItems.Add(pictureEdit);

            GridColumn previewColumn = new GridColumn
            {
                FieldName = ResUserControls.colHeaderObjectPreview,
                Name = ResUserControls.colHeaderObjectPreview,
                UnboundType = UnboundColumnType.Object,
                ColumnEdit = pictureEdit,
                Visible = true
            };
            _gridView.Columns.Add(previewColumn);
            // Groups rows by object type. With AutoExpandAllGroups set, every group opens
            // expanded.
            _gridView.Columns[ResUserControls.colHeaderObjectType].GroupIndex = 0;
            ReadLayout();

            // Do not allow the filtering of this column
            previewColumn.OptionsFilter.AllowAutoFilter = false;
            previewColumn.OptionsFilter.AllowFilter = false;

            _gridControl.Update();
        }

        #region Properties

        /// <summary>
        /// Starts as the value passed to Init. It becomes null when the user picks the row whose id
        /// is "NULL".
        /// </summary>
        public ObjectPoolItem Result { get; private set; }

        /// <summary>
        /// Preview cache keyed by data-source row index, not row handle, so entries stay valid
        /// after sorting or grouping. A null value means the image is still loading or there is
        /// none.
        /// </summary>
        private readonly Dictionary<int, object> _unboundValues = new Dictionary<int, object>();
        private int _lastFocusedRowHandle = -1;

        /// <summary>
        /// Fixed key that selects this grid's section in the shared layout file for both reading
        /// and writing.
        /// </summary>
        private Guid UCReferencableObjectsPropertyGuid => Guid.Parse("EB10C96C-F818-40F1-A009-118918E7AFEC");

        #endregion

        #region Event Handler

        /// <summary>
        /// The hit test ignores double-clicks on headers, the find panel or empty space. Only
        /// clicks inside a row pick a value.
        /// </summary>
        private void GridViewDoubleClick(object sender, EventArgs e)
        {
            Point pointToClient = _gridView.GridControl.PointToClient(MousePosition);
            GridHitInfo gridHitInfo = _gridView.CalcHitInfo(pointToClient);
            if (!gridHitInfo.InRow && !gridHitInfo.InRowCell)
            {
                return;
            }

            ClosePopupAndStoreResult(gridHitInfo.RowHandle);
        }

        private void WriteLayout()
        {
            _gridView.WriteLayout(JVEnvironment.ApplikationLayoutFullFileName, UCReferencableObjectsPropertyGuid);
        }

        private void ReadLayout()
        {
            _gridView.ReadLayout(JVEnvironment.ApplikationLayoutFullFileName, UCReferencableObjectsPropertyGuid);
        }

        private void GridViewPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (e.Menu == null)
            {
                return;
            }

            RemoveContextMenuItems(e);
        }

        private void RemoveContextMenuItems(PopupMenuShowingEventArgs e)
        {
            // Walks backwards so that removing an item does not shift the indices of items not yet
            // visited. Every item's Tag is cast to GridStringId.
            for (int i = e.Menu.Items.Count - 1; i >= 0; i--)
            {
                DXMenuItem item = e.Menu.Items[i];
                GridStringId menuItemId = (GridStringId)item.Tag;
                switch (menuItemId)
                {
                    case GridStringId.MenuFooterSum:
                    case GridStringId.MenuFooterMin:
                    case GridStringId.MenuFooterMax:
                    case GridStringId.MenuFooterCount:
                    case GridStringId.MenuFilterRowShow:
                    case GridStringId.MenuFilterRowHide:
                    case GridStringId.MenuRowFilterEditor:
                        e.Menu.Items.Remove(e.Menu.Items[i]);
                        break;
                }
            }
        }

        /// <summary>
        /// Scans the filter list from the top and removes the localized "blanks" entry. It stops at
        /// the first entry that is not a FilterItem and is not a "-" separator. The loop breaks
        /// right after Remove so the collection is not enumerated further once it has changed.
        /// </summary>
        private void GridViewShowFilterPopupListBox(object sender, FilterPopupListBoxEventArgs e)
        {
            string blankItemText = GridLocalizer.Active.GetLocalizedString(GridStringId.FilterBlanksValue);
            foreach (var item in e.ComboBox.Items)
            {
                FilterItem filterItem = item as FilterItem;

                if (filterItem != null)
                {
                    if (filterItem.Text == blankItemText)
                    {
                        e.ComboBox.Items.Remove(item);
                        break;
                    }
                }
                else
                {
                    if (item.ToString() != "-")
                    {
                        break;
                    }
                }
            }
        }

        private void GridViewCustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            if (e.Column.FieldName != ResUserControls.colHeaderObjectPreview)
            {
                return;
            }

            // Set requests never come, because the view is set to Editable = false.
            if (!e.IsGetData)
            {
                //Not handled because CanEdit = false
                return;
            }

            object imageObj = GetPreviewImage(e);
            e.Value = imageObj;
        }

        /// <summary>
        /// On the first request for a row, a null placeholder is stored and the load starts. The
        /// grid shows the picture editor's "no image" text until ImageDataLoaded replaces the
        /// entry. Later requests return the cached value and start no new load.
        /// </summary>
        private object GetPreviewImage(CustomColumnDataEventArgs e)
        {
            if (_unboundValues.ContainsKey(e.ListSourceRowIndex))
            {
                // if buffer already has an element: return it.
                return _unboundValues[e.ListSourceRowIndex];
            }

            // if buffer has no element for this index: get element as soon as possible and save it to buffer
            _unboundValues.Add(e.ListSourceRowIndex, null);
            GetImageDataAsync(e);

            return _unboundValues[e.ListSourceRowIndex];
        }

        private void GetImageDataAsync(CustomColumnDataEventArgs e)
        {
            GetImageDataDelegate method = GetImageData;
            method.BeginInvoke(e, ImageDataLoaded, null);
        }

        /// <summary>
        /// Runs through BeginInvoke on a pool thread, but the body is marshalled back to the UI
        /// thread by Invoke, because it reads grid state. A row whose id is the string "NULL" gets
        /// no image.
        /// </summary>
        private KeyValuePair<int, object> GetImageData(CustomColumnDataEventArgs e)
        {
            if (InvokeRequired)
            {
                return (KeyValuePair<int, object>)Invoke(new Func<CustomColumnDataEventArgs, KeyValuePair<int, object>>(GetImageData), new object[] { e });
            }


            DataRowView dataRowView = e.Row as DataRowView;
            object objectId = dataRowView?[ResUserControls.colHeaderObjectId];
            if (objectId != null && objectId.Equals("NULL"))
            {
                return new KeyValuePair<int, object>(e.ListSourceRowIndex, null);
            }

            uint objectIdUint = Convert.ToUInt32(objectId);
            ObjectPoolItem objectPoolItem = _objectPool.GetObjectPoolItemById(objectIdUint);

            int rowHandle = _gridView.GetRowHandle(e.ListSourceRowIndex);
            // Picks the background to render the metafile with. Focused row: FocusedRow color. Row
            // handle 0, 2, 4…: OddRow color (white). Row handle 3: EvenRow color (gainsboro).
            Color backgroundColor = _gridView.Appearance.EvenRow.BackColor;
            if (_gridView.FocusedRowHandle == _gridView.GetRowHandle(e.ListSourceRowIndex))
            {
                backgroundColor = _gridView.Appearance.FocusedRow.BackColor;
            }
            else if (rowHandle % 2 == 0)
            {
                backgroundColor = _gridView.Appearance.OddRow.BackColor;
            }

            IntPtr metafileHandle;
            Model.Instance.GetMetafileHandleForObject(objectPoolItem, backgroundColor, out metafileHandle);
            if (metafileHandle == IntPtr.Zero)
            {
                return new KeyValuePair<int, object>(e.ListSourceRowIndex, null);
            }
            // The first call with a null buffer returns the required size, and the second copies
            // the bytes. The metafile handle is deleted on both the failure path and the success
            // path.
            int dataLength = GetEnhMetaFileBits(metafileHandle.ToInt32(), 0, null);
            byte[] data = new byte[dataLength];
            if (GetEnhMetaFileBits(metafileHandle.ToInt32(), dataLength, data) <= 0)
            {
                DeleteEnhMetaFile(metafileHandle.ToInt32());
                return new KeyValuePair<int, object>(e.ListSourceRowIndex, null);
            }
            DeleteEnhMetaFile(metafileHandle.ToInt32());

            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(data, 0, dataLength);
                return new KeyValuePair<int, object>(e.ListSourceRowIndex, stream.GetBuffer());
            }
        }

        [DllImport("gdi32")]
        public static extern bool DeleteEnhMetaFile(int hEmf);

        [DllImport("gdi32")]
        public static extern int GetEnhMetaFileBits(int hEmf, int cbBuffer, byte[] lpbBuffer);

        /// <summary>
        /// Runs on a pool thread when GetImageData finishes. The cache write goes through Invoke,
        /// so the dictionary is only changed on the UI thread. LayoutChanged then makes the grid
        /// request the cell again and hit the cache.
        /// </summary>
        private void ImageDataLoaded(IAsyncResult asyncResult)
        {
            if (asyncResult is AsyncResult remotingResult && remotingResult.AsyncDelegate is GetImageDataDelegate getImageDataDelegate)
            {
                KeyValuePair<int, object> result = getImageDataDelegate.EndInvoke(asyncResult);
                _gridControl.Invoke((MethodInvoker)(() => _unboundValues[result.Key] = result.Value));
            }

            UpdateGrid();
        }

        private void UpdateGrid()
        {
            if (!_gridControl.InvokeRequired)
            {
                _gridView.LayoutChanged();
            }
            else
            {
                _gridControl.Invoke((MethodInvoker)(() => _gridView.LayoutChanged()));
            }
        }

        /// <summary>
        /// Only the auto-filter row gets a height of -1. Data rows keep the height computed from
        /// RowAutoHeight and the picture editor.
        /// </summary>
        private void GridViewCalcRowHeight(object sender, RowHeightEventArgs e)
        {
            if (_gridView.IsFilterRow(e.RowHandle))
            {
                e.RowHeight = -1;
            }
        }

        /// <summary>
        /// The layout is saved even when the row is rejected. It returns false for filter and group
        /// rows, which carry no object id. Otherwise it returns true after setting Result and
        /// closing the popup, if there is one.
        /// </summary>
        private bool ClosePopupAndStoreResult(int rowHandle)
        {
            WriteLayout();
            if (_gridView.IsFilterRow(rowHandle) ||
                _gridView.IsGroupRow(rowHandle))
            {
                return false;
            }

            var idStr = _gridView.GetRowCellValue(rowHandle, ResUserControls.colHeaderObjectId).ToString();
            Result = idStr == "NULL" ? null : _objectPool.GetObjectPoolItemById(Convert.ToUInt32(idStr));

            PopupContainerControl popupContainerControl = Parent as PopupContainerControl;
            if (popupContainerControl?.OwnerEdit != null)
            {
                popupContainerControl.OwnerEdit.ClosePopup();
            }
            return true;
        }

        /// <summary>
        /// Enter returns the pick result directly, so base processing is skipped. A rejected row
        /// (false) leaves the key unhandled. Escape only saves the layout and then passes the key
        /// on.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Enter:
                    if (_gridView.IsValidRowHandle(_gridView.FocusedRowHandle))
                    {
                        return ClosePopupAndStoreResult(_gridView.FocusedRowHandle);
                    }
                    break;

                case Keys.Escape:
                    WriteLayout();
                    break;

                default:
                    break;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Drops the cached preview of the previously recorded row, so it renders again with a
        /// non-focused background. If the newly focused row already has a cached preview, that row
        /// is recorded and its entry is dropped too, so it renders again with the focus color.
        /// _lastFocusedRowHandle changes only in that case.
        /// </summary>
        private void GridViewFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // remove cache for last focused row
            if (_unboundValues.ContainsKey(_gridView.GetDataSourceRowIndex(_lastFocusedRowHandle)))
            {
                _unboundValues.Remove(_gridView.GetDataSourceRowIndex(_lastFocusedRowHandle));
            }

            if (!_unboundValues.ContainsKey(_gridView.GetDataSourceRowIndex(e.FocusedRowHandle)))
            {
                return;
            }

            _lastFocusedRowHandle = e.FocusedRowHandle;
            // remove cache for new focused row
            _unboundValues.Remove(_gridView.GetDataSourceRowIndex(_lastFocusedRowHandle));
        }

        #endregion

        #region Designer Code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The view is read-only and non-editable, and grouping by the user is disabled. The layout
        /// options store everything, which is why Init reapplies the filter settings after reading
        /// the layout.
        /// </summary>
        private void InitializeComponent()
        {
            _gridControl = new JVGridControl();
            _gridView = new Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView();
            ((ISupportInitialize)_gridControl).BeginInit();
            ((ISupportInitialize)_gridView).BeginInit();
            SuspendLayout();
            // 
            // _gridControl
            // 
            _gridControl.Dock = DockStyle.Fill;
            _gridControl.Location = new System.Drawing.Point(0, 0);
            _gridControl.MainView = _gridView;
            _gridControl.Name = "_gridControl";
            _gridControl.Size = new System.Drawing.Size(410, 399);
            _gridControl.TabIndex = 0;
            _gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            _gridView});
            // 
            // _gridView
            // 
            _gridView.Appearance.EvenRow.BackColor = System.Drawing.Color.Gainsboro;
            _gridView.Appearance.EvenRow.Options.UseBackColor = true;
            _gridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.CornflowerBlue;
            _gridView.Appearance.FocusedRow.Options.UseBackColor = true;
            _gridView.Appearance.OddRow.BackColor = System.Drawing.Color.White;
            _gridView.Appearance.OddRow.Options.UseBackColor = true;
            _gridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.CornflowerBlue;
            _gridView.Appearance.SelectedRow.Options.UseBackColor = true;
            _gridView.CustomizationFormOwner = null;
            _gridView.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            _gridView.GridControl = _gridControl;
            _gridView.Name = "_gridView";
            _gridView.OptionsBehavior.AllowAddRows = DefaultBoolean.False;
            _gridView.OptionsBehavior.AllowDeleteRows = DefaultBoolean.False;
            _gridView.OptionsBehavior.AllowFixedGroups = DefaultBoolean.True;
            _gridView.OptionsBehavior.AllowIncrementalSearch = true;
            _gridView.OptionsBehavior.AutoExpandAllGroups = true;
            _gridView.OptionsBehavior.AutoSelectAllInEditor = false;
            _gridView.OptionsBehavior.Editable = false;
            _gridView.OptionsBehavior.ReadOnly = true;
            _gridView.OptionsCustomization.AllowGroup = false;
            _gridView.OptionsCustomization.AllowQuickHideColumns = false;
            _gridView.OptionsFind.AlwaysVisible = true;
            _gridView.OptionsLayout.Columns.AddNewColumns = false;
            _gridView.OptionsLayout.Columns.RemoveOldColumns = false;
            _gridView.OptionsLayout.Columns.StoreAllOptions = true;
            _gridView.OptionsLayout.Columns.StoreAppearance = true;
            _gridView.OptionsLayout.StoreAllOptions = true;
            _gridView.OptionsLayout.StoreAppearance = true;
            _gridView.OptionsLayout.StoreFormatRules = true;
            _gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            _gridView.OptionsView.EnableAppearanceEvenRow = true;
            _gridView.OptionsView.EnableAppearanceOddRow = true;
            _gridView.OptionsView.RowAutoHeight = true;
            _gridView.OptionsView.ShowAutoFilterRow = true;
            _gridView.PopupMenuShowing += GridViewPopupMenuShowing;
            _gridView.CalcRowHeight += GridViewCalcRowHeight;
            _gridView.FocusedRowChanged += GridViewFocusedRowChanged;
            _gridView.ShowFilterPopupListBox += GridViewShowFilterPopupListBox;
            _gridView.CustomUnboundColumnData += GridViewCustomUnboundColumnData;
            _gridView.DoubleClick += GridViewDoubleClick;
            // 
            // UCReferencableObjectsProperty
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            Controls.Add(_gridControl);
            MinimumSize = new System.Drawing.Size(410, 300);
            Name = "UCReferencableObjectsProperty";
            Size = new System.Drawing.Size(410, 399);
            ((ISupportInitialize)_gridControl).EndInit();
            ((ISupportInitialize)_gridView).EndInit();
            ResumeLayout(false);

        }

        #endregion

        #region Used VCF Controls

        /// <summary>
        /// Set in Init and used to turn the id strings from the grid into ObjectPoolItem instances.
        /// </summary>
        private ObjectPool _objectPool;
        private System.ComponentModel.IContainer components;
        private JVGridControl _gridControl;
        private Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView _gridView;
        #endregion
    }
}
