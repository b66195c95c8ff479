/*
 * Editable grid holding the parameters of a function call in four columns: source type, parameter
 * name or value, type, and attribute. Rows are added from parsed FunctionParamType objects, from a
 * header's parameter type list, or as a placeholder row for the user, and each one is written
 * through FillRowWithData. When a cell changes, OnCellValueChanged replaces the name and type
 * cells with clones of lazily built templates, so the choices a row offers depend on its other
 * cells. GetParametersAsString reads every row back into FunctionParamType objects and hands them
 * to ExecuteFunctionParser to build the final string.
 */
namespace Solnolia.Controls.UserControls.DllFunctionCall
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Solnolia.Common.DataTypes.Resources;
    using Solnolia.Common.DataTypes.DllFunctionHeader;

    /// <summary>
    /// Parameter grid for execulte function
    /// </summary>
    [ComVisible(false)]
    public sealed class JVParamGrid : DataGridView
    {
        /// <summary>Index of parameter name column</summary>
        private readonly int _paramNameColumnIndex = -1;
        /// <summary>Index of parameter type column</summary>
        private readonly int _paramTypeColumnIndex = -1;
        /// <summary>Index of parameter attribute column</summary>
        private readonly int _paramAttributeColumnIndex = -1;
        /// <summary>Index of source type column</summary>
        private readonly int _sourceTypeColumnIndex = -1;
        /// <summary>Column header for source type</summary>
        private const string ColumnHeaderSourcetype = "Source Type";
        /// <summary>Column header for parameter name</summary>
        private const string ColumnHeaderParametername = "Parameter Name";
        /// <summary>Column header for param attribute</summary>
        private const string ColumnHeaderParamAttr = "Attribute";
        /// <summary>Column header for param type</summary>
        private const string ColumnHeaderParamType = "Type";
        /// <summary>Column header for source type</summary>
        private DataGridViewComboBoxColumn _sourceTypeColumnHeaderTemplate;
        /// <summary>Column header for param attribute</summary>
        private DataGridViewComboBoxColumn _paramAttrColumnHeaderTemplate;
        /// <summary>Column header for param name</summary>
        private DataGridViewColumn _paramNameColumnHeaderTemplate;
        /// <summary>Column header for param type</summary>
        private DataGridViewColumn _paramTypeColumnHeaderTemplate;
        /// <summary>Cell template param attribute in</summary>
        private DataGridViewComboBoxCell _paramAttributeInCellTemplate;
        /// <summary>Cell template param attribute out</summary>
        private DataGridViewComboBoxCell _paramAttributeOutCellTemplate;
        /// <summary>Cell template local variables</summary>
        private DataGridViewComboBoxCell _localVarCellTemplate;
        /// <summary>Cell template param name text</summary>
        private DataGridViewTextBoxCell _paramNameCellTemplate;
        /// <summary>Source type selection</summary>
        private static readonly string[] SourcetypeSelection = new[] { DllFunctionSourceType.SourcetypeFixedval, DllFunctionSourceType.SourcetypeLocalvar };
        /// <summary>Local variable of the current function</summary>
        public List<string> LocalVariables
        {
          get;
          set;
        }
        /// <summary>
        /// constructor
        /// </summary>
        public JVParamGrid()
        {
            BackgroundColor = SystemColors.Window;
            this.ReadOnly = false;
            AllowUserToOrderColumns = true;
            AllowUserToResizeColumns = false;
            AllowUserToResizeRows = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            this.AllowDrop = true;
            ShowCellToolTips = true;
            MultiSelect = false;
            RowHeadersVisible = true;
            RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;  //makes this disable
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            // Row headers use bold text for the row numbers painted in OnRowPostPaint, and rows
            // cannot be resized.
            RowTemplate = new DataGridViewRow();
            RowTemplate.HeaderCell.Style.Font = new Font(Control.DefaultFont, FontStyle.Bold);
            RowTemplate.Resizable = DataGridViewTriState.False;
            RowTemplate.ReadOnly = false;

            // Creation order fixes the indexes: source type 0, name 1, type 2, attribute 3.
            // Creating the type column also builds the IN type template it uses as its cell
            // template.
            _sourceTypeColumnIndex = CreateSourceTypeColumn();
            _paramNameColumnIndex = CreateParamNameColumn();
            _paramTypeColumnIndex = CreateParamTypeColumn();
            _paramAttributeColumnIndex = CreateParamAttributeColumn();

            // Grid data errors, such as a combo cell holding a value that is not in its list, are
            // only written to the trace; attaching a handler keeps the default error dialog from
            // appearing.
            DataError += JVParamGrid_DataError;
        }

        /// <summary>
        /// on data error event
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        // ReSharper disable once InconsistentNaming
        private void JVParamGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Trace.WriteLine(e.Exception.ToString());
            Trace.WriteLine("Column: " + e.ColumnIndex.ToString(CultureInfo.InvariantCulture) + "Row: " + e.RowIndex.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// craeate param name column
        /// </summary>
        /// <returns>index of column</returns>
        private int CreateParamNameColumn()
        {
            _paramNameColumnHeaderTemplate = new DataGridViewColumn();
            _paramNameColumnHeaderTemplate.Name = ColumnHeaderParametername;
            _paramNameColumnHeaderTemplate.HeaderText = ColumnHeaderParametername;
            _paramNameColumnHeaderTemplate.Visible = true;
            _paramNameColumnHeaderTemplate.Resizable = DataGridViewTriState.False;
            // Fill gives the name column whatever width is left over after the other columns,
            // which size to their displayed cells.
            _paramNameColumnHeaderTemplate.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _paramNameColumnHeaderTemplate.ReadOnly = false;
            _paramNameColumnHeaderTemplate.SortMode = DataGridViewColumnSortMode.NotSortable;

            _paramNameCellTemplate = new DataGridViewTextBoxCell();
            _paramNameColumnHeaderTemplate.CellTemplate = _paramNameCellTemplate;
            _paramNameColumnHeaderTemplate.HeaderCell.Style.Font = new Font(Control.DefaultFont, FontStyle.Bold);

            return Columns.Add(_paramNameColumnHeaderTemplate);
        }

        /// <summary>
        /// create param type column
        /// </summary>
        /// <returns>index of column</returns>
        private int CreateParamTypeColumn()
        {
            _paramTypeColumnHeaderTemplate = new DataGridViewColumn();

            // The IN type template must exist before it is assigned as this column's cell template
            // below.
            CreateParamAttributeInCellTemplate();
            
            _paramTypeColumnHeaderTemplate.Name = ColumnHeaderParamType;
            _paramTypeColumnHeaderTemplate.HeaderText = ColumnHeaderParamType;
            _paramTypeColumnHeaderTemplate.Visible = true;
            _paramTypeColumnHeaderTemplate.Resizable = DataGridViewTriState.False;
            _paramTypeColumnHeaderTemplate.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            _paramTypeColumnHeaderTemplate.ReadOnly = false;
            _paramTypeColumnHeaderTemplate.SortMode = DataGridViewColumnSortMode.NotSortable;
            
            // New rows therefore start with the IN type list; OnCellValueChanged replaces the cell
            // once the row's attribute is known.
            _paramTypeColumnHeaderTemplate.CellTemplate = _paramAttributeInCellTemplate;
            _paramTypeColumnHeaderTemplate.HeaderCell.Style.Font = new Font(Control.DefaultFont, FontStyle.Bold);

            return Columns.Add(_paramTypeColumnHeaderTemplate);
        }

        /// <summary>
        /// craeate sourcetype column
        /// </summary>
        /// <returns>index of column</returns>
        private int CreateSourceTypeColumn()
        {
            _sourceTypeColumnHeaderTemplate = new DataGridViewComboBoxColumn();
            _sourceTypeColumnHeaderTemplate.DataSource = SourcetypeSelection;
            _sourceTypeColumnHeaderTemplate.HeaderText = ColumnHeaderSourcetype;
            _sourceTypeColumnHeaderTemplate.MaxDropDownItems = 3;
            _sourceTypeColumnHeaderTemplate.FlatStyle = FlatStyle.System;
            _sourceTypeColumnHeaderTemplate.HeaderCell.Style.Font = new Font(Control.DefaultFont, FontStyle.Bold);
            _sourceTypeColumnHeaderTemplate.Name = ColumnHeaderSourcetype;
            _sourceTypeColumnHeaderTemplate.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            _sourceTypeColumnHeaderTemplate.ReadOnly = false;
            _sourceTypeColumnHeaderTemplate.Resizable = DataGridViewTriState.False;
            _sourceTypeColumnHeaderTemplate.Visible = true;
            _sourceTypeColumnHeaderTemplate.DisplayStyleForCurrentCellOnly = false;
            _sourceTypeColumnHeaderTemplate.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Nothing draws the combo cells of every row as plain text without a drop-down button,
            // because the style is not limited to the current cell.
            _sourceTypeColumnHeaderTemplate.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            return Columns.Add(_sourceTypeColumnHeaderTemplate);
        }

        /// <summary>
        /// craeate parm attribute column
        /// </summary>
        /// <returns>index of column</returns>
        private int CreateParamAttributeColumn()
        {
            _paramAttrColumnHeaderTemplate = new DataGridViewComboBoxColumn();
            // Elsewhere in this class the values written into this column are the literals IN and
            // OUT; a combo cell shows a value only if it is in this list.
            _paramAttrColumnHeaderTemplate.DataSource = ParameterAttributeDefinitions.ParamattributeSelection;
            _paramAttrColumnHeaderTemplate.HeaderText = ColumnHeaderParamAttr;
            _paramAttrColumnHeaderTemplate.MaxDropDownItems = 3;
            _paramAttrColumnHeaderTemplate.FlatStyle = FlatStyle.System;
            _paramAttrColumnHeaderTemplate.HeaderCell.Style.Font = new Font(Control.DefaultFont, FontStyle.Bold);
            _paramAttrColumnHeaderTemplate.Name = ColumnHeaderParamAttr;
            _paramAttrColumnHeaderTemplate.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            _paramAttrColumnHeaderTemplate.ReadOnly = false;
            _paramAttrColumnHeaderTemplate.Resizable = DataGridViewTriState.False;
            _paramAttrColumnHeaderTemplate.Visible = true;
            _paramAttrColumnHeaderTemplate.DisplayStyleForCurrentCellOnly = false;
            _paramAttrColumnHeaderTemplate.SortMode = DataGridViewColumnSortMode.NotSortable;
            _paramAttrColumnHeaderTemplate.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            return Columns.Add(_paramAttrColumnHeaderTemplate);
        }


        /// <summary>
        /// Create row number text
        /// </summary>
        /// <param name="e">row post paint event args</param>
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);

            // Each number is padded to the width of the row count: with RowCount 120 the width is
            // 3, so row index 4 is drawn as "  5", which keeps the numbers right-aligned.
            string rowIdx = (e.RowIndex + 1).ToString(CultureInfo.InvariantCulture).PadLeft(RowCount.ToString(CultureInfo.InvariantCulture).Length);
            SizeF sizef = e.Graphics.MeasureString(rowIdx, this.Font);

            // Adjust the width of the header to fit the text if necessary
            if (RowHeadersWidth < (int)(sizef.Width + 20f))
            {
                // The 20 added units cover the 15-unit left offset used when drawing, plus a
                // margin. The width only ever grows here, so it stays wide after rows are removed.
                RowHeadersWidth = (int)(sizef.Width + 20f);
            }

            // Draw the row number vertically centered in the row
            e.Graphics.DrawString(
                rowIdx, Font, SystemBrushes.ControlText,
                e.RowBounds.Location.X + 15,
                e.RowBounds.Location.Y + (e.RowBounds.Height - sizef.Height) / 2);
        }

        /// <summary>
        /// remove the selected parameter rows
        /// </summary>
        public void RemoveSelectedParam()
        {
            // MultiSelect is off and selection is by full row, so the user can select at most one
            // row and the loop removes at most one.
            if (SelectedRows.Count > 0)
            {
                foreach (DataGridViewRow row in SelectedRows)
                {
                    if (row != null)
                    {
                        Rows.Remove(row);
                    }
                }
            }
        }

        /// <summary>
        /// clears all parameter
        /// </summary>
        public void ClearParams()
        {
            Rows.Clear();
        }

        /// <summary>
        /// move a parameter to the new line index
        /// </summary>
        /// <param name="oldRowIndex">old command LineNumer</param>
        /// <param name="newRowIndex">new command LineNumer</param>
        private void MoveParam(int oldRowIndex, int newRowIndex)
        {
            // Private; in this class it is reached only through MoveSelectedParam, which passes
            // the selected row and an offset from it.
            if (oldRowIndex < 0 || oldRowIndex >= Rows.Count)
            {
                return;
            }
            // Equal indexes are a no-op; a target before the first or past the last row is
            // ignored.
            if (newRowIndex == oldRowIndex)
            {
                return;
            }

            // The target index is the position the row takes after the move, so moving row 1 to 3
            // leaves it at 3.
            if (newRowIndex < 0 || newRowIndex >= Rows.Count)
            {
                return;
            }

            // The row is removed first and then inserted at newRowIndex, so it ends at that index.
            // For example, with rows A,B,C,D, moving 2 to 0 removes C (A,B,D) and then inserts it
            // at 0, giving C,A,B,D.
            DataGridViewRow row = Rows[oldRowIndex];
            Rows.Remove(row);
            Rows.Insert(newRowIndex, row);
        }

        /// <summary>
        /// add param to table
        /// </summary>
        /// <param name="insertAtSelectedPos">insert the new parameter to the selected line position or at the end</param>
        /// <returns>index of new added row</returns>   
        public int AddNewParam(bool insertAtSelectedPos)
        {
            int newRow;
            // Rows.Insert(index, 1) puts one new row at the selected row's index, pushing the
            // selected row and those below it down by one, so the new row takes that index.
            if (insertAtSelectedPos && SelectedRows.Count > 0 && SelectedRows[0] != null)
            {
                newRow = SelectedRows[0].Index;
                Rows.Insert(SelectedRows[0].Index, 1);
            }
            else
            {
                // Rows.Add appends a row and returns its index.
                newRow = Rows.Add();
            }

            // The range check guards the index before filling. The new row gets a placeholder
            // name, INT type, IN attribute and the fixed-value source type.
            if (newRow >= 0 && newRow < Rows.GetRowCount(DataGridViewElementStates.Visible))
            {
                FillRowWithData(Rows[newRow], "<Parameter name>", "INT", "IN", DllFunctionSourceType.SourcetypeFixedval);
                Rows[newRow].Cells[ColumnHeaderParametername].Selected = true;
            }
            return newRow;
        }

        /// <summary>
        /// move the current parameter
        /// </summary>
        /// <param name="rowsDown">rows to move down</param>
        public void MoveSelectedParam(int rowsDown)
        {
            // rowsDown may be negative to move up. MoveParam ignores targets out of range, so
            // moving the first row by -1 or the last row by +1 does nothing.
            if (SelectedRows.Count > 0 && SelectedRows[0] != null)
            {
                MoveParam(SelectedRows[0].Index, SelectedRows[0].Index + rowsDown);
            }
        }

        /// <summary>
        /// add parameter
        /// </summary>
        /// <param name="paramTypes">list of parameter</param>
        public void AddParams(List<FunctionParamType> paramTypes)
        {
            // Each parameter is appended after any existing rows. Direction is upper-cased so it
            // matches the IN and OUT literals used elsewhere in this class.
            foreach (FunctionParamType param in paramTypes)
            {
                var row = Rows[Rows.Add()];
                // The parser already stored the value without its quotes or local prefix.
                var val = param.ValueOrName;
                FillRowWithData(row, val, param.ParamType, param.Direction.ToUpper(), param.SourceType);
            }
        }

        /// <summary>
        /// fill row woth data
        /// </summary>
        /// <param name="row">row to fill</param>
        /// <param name="paramName">param name</param>
        /// <param name="paramType">param type</param>
        /// <param name="paramAttr">param attributes</param>
        /// <param name="sourceType">source type</param>
        private void FillRowWithData(DataGridViewRow row, string paramName, string paramType, string paramAttr, string sourceType)
        {
            // If any value is null, the row is left as it is and no error is reported.
            if (row != null && paramAttr != null && paramType != null && sourceType != null && paramName != null)
            {
                // Source type is written first because its change handler replaces the name cell
                // with a fresh, empty clone, which would drop a name written earlier. The
                // attribute goes before the type, so the type cell is rebuilt for that attribute
                // before the type value is written into it.
                row.Cells[ColumnHeaderSourcetype].Value = sourceType.Trim();
                row.Cells[ColumnHeaderParametername].Value = paramName.Trim();
                row.Cells[ColumnHeaderParamAttr].Value = paramAttr.Trim();
                row.Cells[ColumnHeaderParamType].Value = paramType.Trim();
            }
        }

        /// <summary>
        /// Add default param data from Dll header param type
        /// </summary>
        /// <param name="function">dll function def</param>
        /// <returns>true if ok</returns>
        public bool AddHeaderParamList(DllFunctionDef function)
        {
            // A null function or type array returns false and adds no rows. Otherwise one row is
            // added for each type string, even one CreateDefaultParamData does not recognise; such
            // a row stays empty and true is still returned.
            if (function == null || function.ParameterTypeArray == null)
            {
                return false;
            }
            foreach (string p in function.ParameterTypeArray)
            {
                var row = Rows[Rows.Add()];
                string paramName, paramType, paramAttr, sourceType;
                if (CreateDefaultParamData(p, out paramName, out paramType, out paramAttr, out sourceType))
                {
                    FillRowWithData(row, paramName, paramType, paramAttr, sourceType);
                }
            }
            return true;
        }

        /// <summary>
        /// create the default parameter data for given param type
        /// </summary>
        /// <param name="p">param type String</param>
        /// <param name="paramName">out param -> param name</param>
        /// <param name="paramType">out param -> type</param>
        /// <param name="paramAttr">out param -> attributes</param>
        /// <param name="sourceType">out param -> source type</param>
        /// <returns>true if ok</returns>
        private bool CreateDefaultParamData(string p, out string paramName, out string paramType, out string paramAttr, out string sourceType)
        {
            // All four outputs start empty, so a false return still leaves each of them defined.
            paramType = string.Empty;
            paramAttr = string.Empty;
            sourceType = string.Empty;
            paramName = string.Empty;

            // The type string is matched upper-cased and exactly, first against the IN list and
            // then against the OUT list, so a type found in both is treated as IN. IN types
            // default to a fixed value and the name is left empty.
            int i = Array.IndexOf(ParameterTypeDefinitions.ParamtypeSelectionIn, p.ToUpper());
            if (i >= 0)
            {
                paramType = ParameterTypeDefinitions.ParamtypeSelectionIn[i];
                paramAttr = "IN";
                sourceType = DllFunctionSourceType.SourcetypeFixedval;
                return true;
            }

            i = Array.IndexOf(ParameterTypeDefinitions.ParamtypeSelectionOut, p.ToUpper());
            if (i >= 0)
            {
                // OUT types default to a local variable as their source, since the value is
                // written back rather than supplied.
                paramAttr = "OUT";
                paramType = ParameterTypeDefinitions.ParamtypeSelectionOut[i];
                sourceType = DllFunctionSourceType.SourcetypeLocalvar;
                return true;
            }

            return false;
        }

        /// <summary>
        /// on table value changed
        /// </summary>
        /// <param name="e">event agrs</param>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            // Both blocks below run for a change in any column. Writing a cell value from here
            // raises this handler again for that cell before the outer call finishes.
            DataGridViewRow row = Rows[e.RowIndex];

            //sourcetype changed
            if (e.ColumnIndex == _sourceTypeColumnIndex && row.Cells[_sourceTypeColumnIndex].Value != null)
            {
                string sourceType = row.Cells[_sourceTypeColumnIndex].Value.ToString();

                // A fixed value can only be an input: the attribute is forced to IN and locked.
                // Writing it re-enters this handler, which rebuilds the type cell for IN.
                if (sourceType.Equals(DllFunctionSourceType.SourcetypeFixedval, StringComparison.OrdinalIgnoreCase))
                {
                    row.Cells[_paramAttributeColumnIndex].Value = "IN";
                    row.Cells[_paramAttributeColumnIndex].ReadOnly = true;
                    
                    //value column should be readonly
                    row.Cells[_paramNameColumnIndex] = (DataGridViewCell)_paramNameCellTemplate.Clone(); 
                }
                else
                {
                    //allow change the direction
                    row.Cells[_paramAttributeColumnIndex].ReadOnly = false;

                    //if source type is local var then show list
                    if (sourceType.Equals(DllFunctionSourceType.SourcetypeLocalvar, StringComparison.OrdinalIgnoreCase))
                    {
                        // With local variables available, the name cell becomes a drop-down of
                        // them; with an empty list, a plain text cell lets any name be typed.
                        // Either way the cell is a fresh clone, so the previous name or value is
                        // dropped. Any other source type only unlocks the attribute and keeps the
                        // current name cell.
                        if (LocalVariables.Count > 0)
                        {
                            if (_localVarCellTemplate == null)
                            {
                                CreateLocalVarCellTemplate();
                            }
                            if (_localVarCellTemplate != null)
                            {
                                row.Cells[_paramNameColumnIndex] = (DataGridViewCell) _localVarCellTemplate.Clone();
                            }
                        }
                        else
                        {
                            row.Cells[_paramNameColumnIndex] = (DataGridViewCell)_paramNameCellTemplate.Clone(); //allow a free definition of local variable names
                        }
                    }
                }
            }

            //attribute value or param type changed
            if (row.Cells[_paramAttributeColumnIndex].Value != null)
            {
                // The type cell is replaced by a clone whose list matches the direction, so the
                // rebuild also happens when only the name or source type changed.
                string attr = row.Cells[_paramAttributeColumnIndex].Value.ToString();
                string ptypeVal = null;
                if (row.Cells[_paramTypeColumnIndex].Value != null)
                {
                    ptypeVal = row.Cells[_paramTypeColumnIndex].Value.ToString();   
                }

                if (attr.Equals("IN", StringComparison.OrdinalIgnoreCase))
                {
                    if (_paramAttributeInCellTemplate == null)
                    {
                        CreateParamAttributeInCellTemplate();
                    }
                    if (_paramAttributeInCellTemplate != null)
                    {
                        var cell = (DataGridViewCell) _paramAttributeInCellTemplate.Clone();
                        // The old type carries into the new cell only if it is in the IN list. For
                        // example, a type found only in the OUT list leaves the cell empty after
                        // switching to IN, and GetParametersAsString then reports that row.
                        int idx = Array.IndexOf(ParameterTypeDefinitions.ParamtypeSelectionIn, ptypeVal);
                        if (idx >= 0)
                        {
                            cell.Value = ptypeVal;
                        }
                        row.Cells[_paramTypeColumnIndex] = cell;
                    }
                }
                else
                {
                    // Any attribute other than IN, whether OUT or an unknown string, gets the OUT
                    // type list.
                    if (_paramAttributeOutCellTemplate == null)
                    {
                        CreateParamAttributeOutCellTemplate();
                    }
                    if (_paramAttributeOutCellTemplate != null)
                    {
                        DataGridViewCell cell = (DataGridViewCell)_paramAttributeOutCellTemplate.Clone();
                        int idx = Array.IndexOf(ParameterTypeDefinitions.ParamtypeSelectionOut, ptypeVal);
                        if (idx >= 0)
                        {
                            cell.Value = ptypeVal;
                        }
                        row.Cells[_paramTypeColumnIndex] = cell;
                    }
                }
            }
            // The base call raises CellValueChanged for outside handlers only after the cells have
            // been adjusted.
            base.OnCellValueChanged(e);
        }

        /// <summary>
        /// create local variable celltemplate
        /// </summary>
        private void CreateLocalVarCellTemplate()
        {
            if (_localVarCellTemplate == null)
            {
                // The null check ensures the template is built once; the same holds for both type
                // templates below.
                _localVarCellTemplate = new DataGridViewComboBoxCell();
                _localVarCellTemplate.DataSource = LocalVariables;
                _localVarCellTemplate.FlatStyle = FlatStyle.System;
                _localVarCellTemplate.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                _localVarCellTemplate.DisplayStyleForCurrentCellOnly = false;
            }
        }

        /// <summary>
        /// create attribute in cell template
        /// </summary>
        private void CreateParamAttributeInCellTemplate()
        {
            if (_paramAttributeInCellTemplate == null)
            {
                _paramAttributeInCellTemplate = new DataGridViewComboBoxCell();
                // Cells cloned from this template offer the IN types as choices, and the Type
                // column also uses it for new rows.
                _paramAttributeInCellTemplate.DataSource = ParameterTypeDefinitions.ParamtypeSelectionIn;
                _paramAttributeInCellTemplate.FlatStyle = FlatStyle.System;
                _paramAttributeInCellTemplate.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                _paramAttributeInCellTemplate.DisplayStyleForCurrentCellOnly = false;
            }
        }

        /// <summary>
        /// create param attribute out cell template
        /// </summary>
        private void CreateParamAttributeOutCellTemplate()
        {
            if (_paramAttributeOutCellTemplate == null)
            {
                _paramAttributeOutCellTemplate = new DataGridViewComboBoxCell();
                // Cells cloned from this template offer the OUT types; OnCellValueChanged uses it
                // for every attribute other than IN.
                _paramAttributeOutCellTemplate.DataSource = ParameterTypeDefinitions.ParamtypeSelectionOut;
                _paramAttributeOutCellTemplate.FlatStyle = FlatStyle.System;
                _paramAttributeOutCellTemplate.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                _paramAttributeOutCellTemplate.DisplayStyleForCurrentCellOnly = false;
            }
        }

        /// <summary>
        /// get the parameter definition as string
        /// </summary>
        /// <param name="parametersAsString">paramaters as string from grid</param>
        /// <returns>true if no problems</returns>
        public bool GetParametersAsString(out string parametersAsString)
        {
            // Problems in a row do not stop the scan. A row with any null cell gets its own error
            // box and is skipped, while a row with an empty string only clears the result flag and
            // is still passed to the parser.
            var parameterOk = true;
            var functionList = new List<FunctionParamType>();

            foreach (DataGridViewRow row in Rows)
            {
                if (row == null || row.Cells[ColumnHeaderParametername].Value == null || row.Cells[ColumnHeaderSourcetype].Value == null || row.Cells[ColumnHeaderParamAttr].Value == null || row.Cells[ColumnHeaderParamType].Value == null)
                {
                    MessageBox.Show(string.Format("Not all values are set for variable in row {0}", row == null ? "?" : row.Index.ToString(CultureInfo.InvariantCulture)), ResMacros.EXECUTEFUNCTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    parameterOk = false;
                    continue;
                }
                // Cell values are taken through ToString, so the strings are passed on exactly as
                // the cells hold them, without trimming.
                var paramValOrName = row.Cells[ColumnHeaderParametername].Value.ToString();
                var sourceType = row.Cells[ColumnHeaderSourcetype].Value.ToString();
                var paramAttr = row.Cells[ColumnHeaderParamAttr].Value.ToString();
                var paramType = row.Cells[ColumnHeaderParamType].Value.ToString();

                if (String.IsNullOrEmpty(paramValOrName) || String.IsNullOrEmpty(paramAttr) || 
                    String.IsNullOrEmpty(paramType) || String.IsNullOrEmpty(sourceType))
                {
                    parameterOk = false;
                }
                var myFunction = new FunctionParamType
                {
                    ValueOrName = paramValOrName,
                    ParamType = paramType,
                    SourceType = sourceType,
                    Direction = paramAttr
                };

                functionList.Add(myFunction);
            }

            int cnt;
            // parametersAsString is assigned even when some rows were rejected; it is built from
            // the rows that reached the list, and cnt is a count the parser returns alongside it.
            parametersAsString = ExecuteFunctionParser.ParamsAsString(functionList, out cnt);
            // A nonzero count only shows a warning, with the count formatted into the message when
            // it is above 1; it does not change the return value.
            if (cnt > 0)
            {
                if (cnt > 1)
                {
                    MessageBox.Show(string.Format(Resource.JVParamGrid_GetParametersAsString_Found_many_hexadecimal_values, cnt), ResMacros.EXECUTEFUNCTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(Resource.JVParamGrid_GetParametersAsString_Found_a_hexadecimal_value, ResMacros.EXECUTEFUNCTION, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return parameterOk;
        }
    }
}
