/*
 * A WinForms user control for editing lists of character ranges grouped by numbered code plane.
 * Init builds one DataTable per plane, each pre-filled with 255 blank rows of two nullable ushort
 * columns ("From", "To"), copies the given ranges into them and lists the plane numbers in a combo
 * box. Choosing a number binds that plane's table to the grid, and a RowChanging handler marks
 * rows that are half-filled or reversed. GetCodePlaneOfCharRanges reads every table back and keeps
 * only complete, ordered ranges. Init must run first, because it creates the data set that the
 * other members read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.DataTypes.JetViewSystem.ExtendedInputAttribute;

namespace Solnolia.Controls.UserControls.CodePlaneOfCharacterRanges
{
    /// <summary>
    /// Provides controls to define the allowed Characters.
    /// </summary>
    public class UCCodePlaneOfCharacterRange : UserControl
    {
        #region Construction and Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="UCCodePlaneOfCharacterRange"/> class.
        /// </summary>
        public UCCodePlaneOfCharacterRange()
        {
            // This call is required by the WinForms designer.
            InitializeComponent();

            _comboBoxCodePlanes.SelectedIndexChanged += new EventHandler(ComboBoxCodePlanesSelectedIndexChanged);
            _gridControlCharRange.KeyPress += new KeyPressEventHandler(GridControlCharRangeKeyPress);
        }
        #endregion

        #region Methods
        private void GridControlCharRangeKeyPress(object sender, KeyPressEventArgs e)
        {
            if (sender != _gridControlCharRange) return;
            // The Enter key arrives as the character '\r' (13), which equals Keys.Return when
            // cast.
            if ((Keys)e.KeyChar != Keys.Return) return;

            // Marking the key as handled stops the grid from processing Enter itself.
            e.Handled = true;
            
            // Ending the edit first commits the cell value being typed into the DataTable before
            // any popup closes.
            _gridControlCharRange.EmbeddedNavigator.NavigatableControl.DoAction(NavigatorButtonType.EndEdit);

            // When the control is hosted in a popup container, Enter also closes the popup of the
            // editor that owns it.
            if (Parent is PopupContainerControl && 
                ((PopupContainerControl)Parent).OwnerEdit != null)
            {
                ((PopupContainerControl)Parent).OwnerEdit.ClosePopup();
            }
        }

        /// <summary>
        /// Returns the user input as a list of <see cref="CodePlaneOfCharacterRange"/>. 
        /// </summary>
        /// <returns></returns>
        public List<CodePlaneOfCharacterRange> GetCodePlaneOfCharRanges()
        {
            var result = new List<CodePlaneOfCharacterRange>();
            for (var i = 0; i < _dataSetOfRanges.Tables.Count; i++)
            {
                // A table's index in the data set is its code plane number.
                var newRange = new CodePlaneOfCharacterRange { Number = i };
                foreach (DataRow charRow in _dataSetOfRanges.Tables[i].Rows)
                {
                    // The pre-filled blank rows, and rows with only one bound, are skipped here.
                    if (charRow[0] == DBNull.Value || charRow[1] == DBNull.Value) continue;

                    var charRange = new CharacterRange
                    {
                        FirstCharacter = JVConvert.ToUShort(charRow[0]),
                        LastCharacter = JVConvert.ToUShort(charRow[1])
                    };
                    
                    // Reversed rows, such as From 90 and To 65, are dropped even though the grid
                    // shows them with a row error.
                    if (charRange.FirstCharacter > charRange.LastCharacter) continue;
                    newRange.CharacterRanges.Add(charRange);
                }

                // Planes without any valid range are left out, so the result can be empty.
                if (newRange.CharacterRanges.Count > 0) result.Add(newRange);
            }
            return result;
        }

        /// <summary>
        /// Initializes the user interface with the provided data.
        /// </summary>
        /// <param name="codePlaneOfCharRange"></param>
        /// <remarks>The passed list isn't changed. Changes that are made by the user can be obtained by
        /// calling the method <see cref="GetCodePlaneOfCharRanges()"/>.</remarks>
        public void Init(List<CodePlaneOfCharacterRange> codePlaneOfCharRange)
        {
            // A new data set is built on each call, so earlier edits in the grid are discarded.
            _dataSetOfRanges = new DataSet();

            // An unsorted list keeps each item's position equal to its plane number, and
            // DropDownList stops the user from typing values.
            _comboBoxCodePlanes.Sorted = false;
            _comboBoxCodePlanes.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboBoxCodePlanes.SuspendLayout();
            _comboBoxCodePlanes.Items.Clear();

            // This creates MaxEntries - 1 planes numbered from 0, with one combo item for each.
            for (var i = 0; i < CodePlaneOfCharacterRange.MaxEntries - 1; i++)
            {
                _dataSetOfRanges.Tables.Add(CreateTableOfCharacterRanges(i));
                _comboBoxCodePlanes.Items.Add(i);
            }

            foreach (var codeRange in codePlaneOfCharRange)
            {
                // Input planes whose number has no matching table are ignored.
                if (codeRange.Number < 0 || codeRange.Number >= _dataSetOfRanges.Tables.Count) continue;

                var table = _dataSetOfRanges.Tables[codeRange.Number];
                for (var i = 0; i < codeRange.CharacterRanges.Count; i++)
                {
                    var charRange = codeRange.CharacterRanges[i];
                    // The ranges are written by position into the pre-filled rows. Each write
                    // passes through the RowChanging validation.
                    table.Rows[i][0] = charRange.FirstCharacter;
                    table.Rows[i][1] = charRange.LastCharacter;
                }

                // Accepting the changes makes the loaded values the table's unchanged baseline
                // state.
                _dataSetOfRanges.AcceptChanges();
            }

            _comboBoxCodePlanes.ResumeLayout();
            // Setting the index raises SelectedIndexChanged, which binds plane 0's table to the
            // grid.
            _comboBoxCodePlanes.SelectedIndex = 0;
        }

        private DataTable CreateTableOfCharacterRanges(int index)
        {
            var result = new DataTable("CharacterRange" + index.ToString(CultureInfo.InvariantCulture));
            result.Columns.Add(CreateRangeColumn("From"));
            result.Columns.Add(CreateRangeColumn("To"));
            
            // The grid does not allow adding or deleting rows, so each plane offers exactly these
            // 255 editable rows. Loading with acceptChanges true leaves them in the unchanged
            // state.
            for (var i = 0; i < 255; i++)
                result.LoadDataRow(new object[] { DBNull.Value, DBNull.Value }, true);

            result.RowChanging += new DataRowChangeEventHandler(CharRangeRowChanging);
            return result;
        }

        private DataColumn CreateRangeColumn(string name)
        {
            // An empty cell is stored as DBNull and means "no bound".
            return new DataColumn(name)
            {
                AllowDBNull = true,
                ColumnName = name,
                DefaultValue = DBNull.Value,
                DataType = typeof(ushort)
            };
        }

        /// <summary>
        /// The handler only sets a RowError and never rejects the change. Invalid input therefore
        /// stays in the table, marked for the user, and GetCodePlaneOfCharRanges filters it out.
        /// </summary>
        private void CharRangeRowChanging(object sender, DataRowChangeEventArgs e)
        {
            // Clearing old errors first lets a corrected row lose its mark.
            e.Row.ClearErrors();

            // A row with both cells empty is an unused row and counts as valid.
            if (e.Row[0] == DBNull.Value && e.Row[1] == DBNull.Value) return;

            if (e.Row[0] == DBNull.Value && e.Row[1] != DBNull.Value)
            {
                e.Row.RowError = Resource.UCCodePlaneOfCharacterRange_charRange_RowChanging_Please_define_a_value_for__From_;
                return;
            }

            if (e.Row[0] != DBNull.Value && e.Row[1] == DBNull.Value)
            {
                e.Row.RowError = Resource.UCCodePlaneOfCharacterRange_charRange_RowChanging_Please_define_a_value_for__To_;
                return;
            }

            var start = JVConvert.ToUShort(e.Row[0]);
            var end = JVConvert.ToUShort(e.Row[1]);

            // For example, From 65 and To 90 passes, and equal bounds are allowed.
            if (start <= end) return;

            e.Row.RowError = Resource.UCCodePlaneOfCharacterRange_charRange_RowChanging__From__should_stay_smaller_or_equal__To_;
        }

        private void ComboBoxCodePlanesSelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender != _comboBoxCodePlanes) return;
            if (_comboBoxCodePlanes.SelectedItem == null) return;

            // The items are the int plane numbers that Init added.
            var index = Convert.ToSByte(_comboBoxCodePlanes.SelectedItem);
            if (index < 0 || index >= _dataSetOfRanges.Tables.Count) return;

            // Each plane's table stays in the data set, so edits survive switching between planes.
            _gridControlCharRange.DataSource = _dataSetOfRanges.Tables[index];
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Designer Created Code
        /// <summary>
        /// Holds one range table per code plane, indexed by plane number. Init replaces it.
        /// </summary>
        private DataSet _dataSetOfRanges;
        private IContainer components;
        private Label _labelCodePlane;
        private ComboBox _comboBoxCodePlanes;
        private GridView _gridViewCharRange;
        private GridControl _gridControlCharRange;
        private Label label1;

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            _labelCodePlane = new Label();
            _comboBoxCodePlanes = new ComboBox();
            _gridViewCharRange = new GridView();
            _gridControlCharRange = new GridControl();
            label1 = new Label();
            ((ISupportInitialize)_gridViewCharRange).BeginInit();
            ((ISupportInitialize)_gridControlCharRange).BeginInit();
            SuspendLayout();
            // 
            // _labelCodePlane
            // 
            _labelCodePlane.AutoSize = true;
            _labelCodePlane.Location = new System.Drawing.Point(3, 6);
            _labelCodePlane.Name = "_labelCodePlane";
            _labelCodePlane.Size = new System.Drawing.Size(65, 13);
            _labelCodePlane.TabIndex = 0;
            _labelCodePlane.Text = "Code Plane:";
            // 
            // _comboBoxCodePlanes
            // 
            _comboBoxCodePlanes.FormattingEnabled = true;
            _comboBoxCodePlanes.Location = new System.Drawing.Point(73, 3);
            _comboBoxCodePlanes.Name = "_comboBoxCodePlanes";
            _comboBoxCodePlanes.Size = new System.Drawing.Size(58, 21);
            _comboBoxCodePlanes.TabIndex = 1;
            // 
            // _gridViewCharRange
            // 
            _gridViewCharRange.GridControl = _gridControlCharRange;
            _gridViewCharRange.Name = "_gridViewCharRange";
            _gridViewCharRange.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            _gridViewCharRange.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            _gridViewCharRange.OptionsCustomization.AllowColumnMoving = false;
            _gridViewCharRange.OptionsCustomization.AllowFilter = false;
            _gridViewCharRange.OptionsCustomization.AllowGroup = false;
            _gridViewCharRange.OptionsCustomization.AllowQuickHideColumns = false;
            _gridViewCharRange.OptionsCustomization.AllowSort = false;
            _gridViewCharRange.OptionsFilter.AllowColumnMRUFilterList = false;
            _gridViewCharRange.OptionsFilter.AllowFilterEditor = false;
            _gridViewCharRange.OptionsFilter.AllowFilterIncrementalSearch = false;
            _gridViewCharRange.OptionsFilter.AllowMRUFilterList = false;
            _gridViewCharRange.OptionsFilter.AllowMultiSelectInCheckedFilterPopup = false;
            _gridViewCharRange.OptionsFilter.FilterEditorUseMenuForOperandsAndOperators = false;
            _gridViewCharRange.OptionsFilter.ShowAllTableValuesInCheckedFilterPopup = false;
            _gridViewCharRange.OptionsFind.AllowFindPanel = false;
            _gridViewCharRange.OptionsLayout.Columns.AddNewColumns = false;
            _gridViewCharRange.OptionsLayout.Columns.RemoveOldColumns = false;
            _gridViewCharRange.OptionsMenu.EnableColumnMenu = false;
            _gridViewCharRange.OptionsMenu.EnableFooterMenu = false;
            _gridViewCharRange.OptionsMenu.EnableGroupPanelMenu = false;
            _gridViewCharRange.OptionsMenu.ShowAddNewSummaryItem = DevExpress.Utils.DefaultBoolean.False;
            _gridViewCharRange.OptionsMenu.ShowAutoFilterRowItem = false;
            _gridViewCharRange.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            _gridViewCharRange.OptionsMenu.ShowGroupSortSummaryItems = false;
            _gridViewCharRange.OptionsMenu.ShowSplitItem = false;
            _gridViewCharRange.OptionsNavigation.AutoFocusNewRow = true;
            _gridViewCharRange.OptionsSelection.EnableAppearanceFocusedCell = false;
            _gridViewCharRange.OptionsSelection.EnableAppearanceFocusedRow = false;
            _gridViewCharRange.OptionsView.AllowHtmlDrawGroups = false;
            _gridViewCharRange.OptionsView.EnableAppearanceEvenRow = true;
            _gridViewCharRange.OptionsView.RowAutoHeight = true;
            _gridViewCharRange.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            _gridViewCharRange.OptionsView.ShowGroupPanel = false;
            // 
            // _gridControlCharRange
            // 
            _gridControlCharRange.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // 
            // _gridControlCharRange.EmbeddedNavigator
            // 
            _gridControlCharRange.EmbeddedNavigator.Buttons.Append.Visible = false;
            _gridControlCharRange.EmbeddedNavigator.Buttons.Edit.Visible = false;
            _gridControlCharRange.EmbeddedNavigator.Buttons.Remove.Visible = false;
            _gridControlCharRange.EmbeddedNavigator.TextStringFormat = "";
            _gridControlCharRange.Location = new System.Drawing.Point(6, 45);
            _gridControlCharRange.MainView = _gridViewCharRange;
            _gridControlCharRange.Name = "_gridControlCharRange";
            _gridControlCharRange.Size = new System.Drawing.Size(181, 170);
            _gridControlCharRange.TabIndex = 2;
            _gridControlCharRange.UseEmbeddedNavigator = true;
            _gridControlCharRange.ViewCollection.AddRange(new BaseView[] { _gridViewCharRange });
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 29);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(96, 13);
            label1.TabIndex = 3;
            label1.Text = "Character Ranges:";
            // 
            // UCCodePlaneOfCharacterRange
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_gridControlCharRange);
            Controls.Add(label1);
            Controls.Add(_comboBoxCodePlanes);
            Controls.Add(_labelCodePlane);
            Name = "UCCodePlaneOfCharacterRange";
            Size = new System.Drawing.Size(193, 218);
            ((ISupportInitialize)_gridViewCharRange).EndInit();
            ((ISupportInitialize)_gridControlCharRange).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
