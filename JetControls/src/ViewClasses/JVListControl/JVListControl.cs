/*
 * Turns a ListView into an owner-drawn grid in which one cell at a time is selected and can be
 * edited in place. A column's editor is whatever Control is stored in that ColumnHeader's Tag.
 * SetColumnControls must run after the columns exist, so that those controls become children and
 * their keys route back here. Mouse down and the arrow keys move the selection through
 * SelectSubItemAtPoint, which records _selectedItem and _selectedSubItem and may add or drop a
 * trailing blank row. Mouse up, Enter or F2 place the editor over the cell through ShowControl,
 * and committed text goes to the sub-item and is announced through OnSelectedSubItemTextChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Solnolia.Controls.ViewClasses.JVListControl
{
    public class JVListControl : System.Windows.Forms.ListView
    {
        #region Properties
        /// <summary>
        /// The cell that has the focus rectangle, and the row that owns it. Both are null until a
        /// cell is first chosen.
        /// </summary>
        System.Windows.Forms.ListViewItem.ListViewSubItem _selectedSubItem = null;
        System.Windows.Forms.ListViewItem _selectedItem = null;
        /// <summary>
        /// The column editor currently shown over a cell. It is null whenever no editor is open,
        /// and KeyDown uses this to decide between navigating and editing.
        /// </summary>
        System.Windows.Forms.Control _visibleControl = null;
        /// <summary>
        /// Holds the GridLines value captured in OnCreateControl, because native grid lines are
        /// then switched off and DrawSubItem paints its own lines when this is set.
        /// </summary>
        bool _drawGridLines;
        /// <summary>
        /// Re-entrancy guard for JVListCtrl_ColumnWidthChanging.
        /// </summary>
        bool _bInNotify;

        bool _allowAutoInsertNewItems = false;
        [DefaultValue(false)]
        [System.ComponentModel.Category("Solnolia")]
        [System.ComponentModel.Description("Allows adding new items when the user navigates over the end of listed items")]
        public bool AllowAutoInsertNewItems
        {
            get { return _allowAutoInsertNewItems; }
            set { _allowAutoInsertNewItems = value; }
        }
        #endregion
        public JVListControl() : base()
        {
            this.InitializeMe();
        }

        /// <summary>
        /// Wires every drawing, mouse, keyboard, sizing and focus handler. It is called from the
        /// constructor, and it always returns true.
        /// </summary>
        public bool InitializeMe()
        {
            this.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.JVListCtrl_DrawItem);
            this.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.JVListCtrl_DrawSubItem);
            this.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.JVListCtrl_DrawColumnHeader);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.JVListCtrl_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.JVListCtrl_MouseUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.JVListCtrl_KeyDown);
            this.SizeChanged += new EventHandler(JVListCtrl_SizeChanged);
            this.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.JVListCtrl_ColumnWidthChanging);
            this.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.JVListCtrl_ColumnClick);
            this.Enter += new EventHandler(JVListCtrl_Enter);
            return true;
        }
        /// <summary>
        /// Writes the cached grid-line setting back to GridLines before base disposal, so the
        /// property reads as it did before OnCreateControl turned it off.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.GridLines = _drawGridLines;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Closes any open editor before scaling, since its bounds were computed from the old cell
        /// geometry.
        /// </summary>
        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            this.HideVisibleControl();
            base.ScaleControl(factor, specified);
        }

        private void JVListCtrl_SizeChanged(object sender, EventArgs e)
        {
            this.ResizeLastColumnToFit();
        }

        /// <summary>
        /// Forces Details view and owner drawing. It also moves the designer's GridLines choice
        /// into _drawGridLines so that the lines are painted by DrawSubItem instead of natively.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.View = System.Windows.Forms.View.Details;
            this._drawGridLines = this.GridLines;
            this.GridLines = false;
            this.OwnerDraw = true;
        }

        private void JVListCtrl_ColumnWidthChanging(object sender, System.Windows.Forms.ColumnWidthChangingEventArgs e)
        {
            //the resizing may cause many resizing events that result in a crash
            if (_bInNotify) return;
            // While the flag is set, any nested call made by the width change below returns at
            // once.
            _bInNotify = true;
            HideVisibleControl();
            ResizeLastColumnToFit();
            _bInNotify = false;
        }

        /// <summary>
        /// Stretches the column shown last, found by DisplayIndex rather than collection order,
        /// over whatever client width the other columns leave. For example, with a client width of
        /// 500 and other columns of 120 and 80, the last column becomes 500 - 200 - 1 = 299.
        /// </summary>
        private void ResizeLastColumnToFit()
        {
            //this also prevents a crash
            if (this.Columns.Count < 1) return;

            //resize the last column to take up any available space
            int iTotalWidthExceptLast = 0;
            System.Windows.Forms.ColumnHeader LastColumn = null;
            foreach (System.Windows.Forms.ColumnHeader _Column in this.Columns)
            {
                if (_Column.DisplayIndex != (this.Columns.Count - 1))
                {
                    iTotalWidthExceptLast += _Column.Width;
                }
                else
                {
                    LastColumn = _Column;
                }
            }
            //-1 because setting the width of last column to too much will make the listview have its own horiz scrollbar
            LastColumn.Width = (this.ClientRectangle.Width - iTotalWidthExceptLast) - 1;
        }

        /// <summary>
        /// The first time the list gets focus with no cell selected, this picks the first cell of
        /// the first row. It redraws that row so the focus rectangle appears.
        /// </summary>
        private void JVListCtrl_Enter(object sender, EventArgs e)
        {
            if (_selectedSubItem == null && this.Items.Count > 0)
            {
                _selectedItem = this.Items[0];
                if (_selectedItem.SubItems.Count > 0)
                {
                    _selectedSubItem = _selectedItem.SubItems[0];
                }
                this.RedrawItems(_selectedItem.Index, _selectedItem.Index, true);
            }
        }

        /// <summary>
        /// Serves two sources. Keys from the list itself navigate, or open the editor, only while
        /// no editor is shown and a cell is selected. Keys from the open editor, forwarded by
        /// ctrl_KeyDown, either cancel with Escape or commit with Enter.
        /// </summary>
        private void JVListCtrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // handle key presses to navigate in the grid
            if (sender == this && _visibleControl == null && _selectedSubItem != null)
            {
                switch (e.KeyCode)
                {
                    case System.Windows.Forms.Keys.Left:

                        this.MoveToNextSubItem(System.Windows.Forms.SearchDirectionHint.Left);
                        break;
                    case System.Windows.Forms.Keys.Right:
                        this.MoveToNextSubItem(System.Windows.Forms.SearchDirectionHint.Right);
                        break;
                    case System.Windows.Forms.Keys.Up:
                        this.MoveToNextSubItem(System.Windows.Forms.SearchDirectionHint.Up);
                        break;
                    case System.Windows.Forms.Keys.Down:
                        this.MoveToNextSubItem(System.Windows.Forms.SearchDirectionHint.Down);
                        break;
                    case System.Windows.Forms.Keys.Enter:
                    case System.Windows.Forms.Keys.F2:
                        // Enter and F2 open the selected column's editor, but only if its header
                        // Tag holds a control.
                        this.ShowControl();
                        break;

                }
            }
            if (sender == _visibleControl)
            {
                //update grid and hide control
                switch (e.KeyCode)
                {
                    case System.Windows.Forms.Keys.Escape:
                        this.HideVisibleControl();
                        break;
                    case System.Windows.Forms.Keys.Enter:
                        // Commit: the editor's text goes into the cell, focus returns to the list
                        // through HideVisibleControl, and then listeners are notified.
                        _selectedSubItem.Text = _visibleControl.Text;
                        HideVisibleControl();
                        this.FireSelectedSubItemsTextChanged();

                        //see if this is the last existing item, if
                        //so then remind the user that another column is possible by adding this item.
                        bool bBlankItem = true;

                        foreach (System.Windows.Forms.ListViewItem.ListViewSubItem _SubItem in this._selectedItem.SubItems)
                        {
                            if (!string.IsNullOrEmpty(_SubItem.Text)) bBlankItem = false;
                        }
                        if (!bBlankItem)
                        {
                            // A blank row is appended after committing into a non-blank last row.
                            // This path does not check AllowAutoInsertNewItems.
                            if (this._selectedItem.Index == this.Items.Count - 1)
                            {
                                this.AddNewRow();
                            }
                        }
                        break;
                }
            }
        }

        public delegate void SelectedSubItemTextChangedEventHandler(object sender, SelectedSubItemTextChangedEventHandlerArg e);
        /// <summary>
        /// Event data for a committed cell edit: the new text, the row index and the sub-item's
        /// position within that row.
        /// </summary>
        public class SelectedSubItemTextChangedEventHandlerArg
        {
            private string _newText;
            public int _itemIndex;
            public int _subItemIndex;
            public string NewText
            {
                get { return _newText; }
                set { _newText = value; }
            }
            public int ItemIndex
            {
                get { return _itemIndex; }
                set { _itemIndex = value; }
            }
            public int SubItemIndex
            {
                get { return _subItemIndex; }
                set { _subItemIndex = value; }
            }
        }
        public event SelectedSubItemTextChangedEventHandler OnSelectedSubItemTextChanged;

        /// <summary>
        /// Raises OnSelectedSubItemTextChanged for the current selection. It does nothing if no
        /// cell is selected or no handler is attached.
        /// </summary>
        private void FireSelectedSubItemsTextChanged()
        {
            if (_selectedSubItem != null)
            {
                if (OnSelectedSubItemTextChanged != null)
                {
                    SelectedSubItemTextChangedEventHandlerArg e = new SelectedSubItemTextChangedEventHandlerArg();
                    e.NewText = _selectedSubItem.Text;
                    e.ItemIndex = this._selectedItem.Index;
                    // The sub-item index is its position in the row's SubItems, which
                    // GetSubItemColumnHeader also maps to the column at that position.
                    e.SubItemIndex = this._selectedItem.SubItems.IndexOf(_selectedSubItem);
                    OnSelectedSubItemTextChanged(this, e);
                }
            }
        }

        public delegate void GetNewDefaultItemValuesEventHandler(object sender, GetNewDefaultItemValuesEventHandlerArg e);
        /// <summary>
        /// Event data whose ArrayNewValues arrives sized to the column count. A handler can fill it
        /// in place or replace it with an array of the same length.
        /// </summary>
        public class GetNewDefaultItemValuesEventHandlerArg
        {
            private string[] _arrNewValues;
            public string[] ArrayNewValues
            {
                get { return _arrNewValues; }
                set { _arrNewValues = value; }
            }
            }
        public event GetNewDefaultItemValuesEventHandler OnGetNewDefaultItemValues;

        /// <summary>
        /// Runs from SelectSubItemAtPoint only when both the new and the previous row are non-null.
        /// With AllowAutoInsertNewItems set, moving onto a last row that holds text appends a blank
        /// row. Leaving the second-to-last row removes a blank last row, unless the selection moves
        /// onto it. For example, with rows 0 to 3 filled and row 4 blank, moving from row 3 to row
        /// 1 removes row 4.
        /// </summary>
        protected void OnSelectedItemChanged(System.Windows.Forms.ListViewItem newItem, System.Windows.Forms.ListViewItem oldItem)
        {
            if (newItem != null && oldItem != null && newItem.Index == oldItem.Index)
            {
                //no change
                return;
            }
            if (this.AllowAutoInsertNewItems)
            {
                //if the selected item is the last one and holds values, add a new row as it needs to allow you to click in it.
                if (newItem != null)
                    if (newItem.Index == this.Items.Count - 1)
                    {
                        bool bNew = true;

                        foreach (System.Windows.Forms.ListViewItem.ListViewSubItem _SubItem in newItem.SubItems)
                        {
                            if (!string.IsNullOrEmpty(_SubItem.Text)) bNew = false;
                        }
                        if (!bNew)
                        {
                            this.AddNewRow();
                        }
                    }

                // remove the last row (auto inserted new row) if we are leaving it without
                // gaving entered values in the new row
                if (oldItem != null)
                {
                    if (oldItem.Index == this.Items.Count - 2)
                    {
                        bool bNew = true;
                        System.Windows.Forms.ListViewItem lastItem = this.Items[this.Items.Count - 1];
                        if (lastItem.Index == newItem.Index)
                        {
                            //dont delete the last auto inserted row if it is selected currently
                            return;
                        }

                        foreach (System.Windows.Forms.ListViewItem.ListViewSubItem _SubItem in lastItem.SubItems)
                        {
                            if (!string.IsNullOrEmpty(_SubItem.Text)) bNew = false;
                        }
                        if (bNew)
                        {
                            this.Items.Remove(lastItem);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Appends one row with a value slot per column. The handler sees the same array that is
        /// used when it is left in place, so filling it in place is enough.
        /// </summary>
        private void AddNewRow()
        {
            //adds empty row and populates defaults based on event setting
            string[] NewItems = new string[this.Columns.Count];
            if (OnGetNewDefaultItemValues != null)
            {
                GetNewDefaultItemValuesEventHandlerArg e = new GetNewDefaultItemValuesEventHandlerArg();
                e.ArrayNewValues = NewItems;
                this.OnGetNewDefaultItemValues(this, e);
                // A replacement array of a different length is ignored. For instance, 2 values for
                // 3 columns falls back to the untouched array.
                if (NewItems.Length == e.ArrayNewValues.Length)
                {
                    NewItems = e.ArrayNewValues;
                }
            }

            System.Windows.Forms.ListViewItem _New = new System.Windows.Forms.ListViewItem(NewItems);
            this.Items.Add(_New);
        }

        /// <summary>
        /// Moves the selection by probing a point 3 pixels beyond the current cell's edge. For a
        /// cell at (100,40) sized 80x17, Right probes (183,40) and Down probes (100,60). If no row
        /// lies under the probe, SelectSubItemAtPoint changes nothing.
        /// </summary>
        private void MoveToNextSubItem(System.Windows.Forms.SearchDirectionHint direction)
        {
            if (_selectedSubItem != null)
            {
                System.Drawing.Rectangle rect = this.GetVisibleBounds(this._selectedItem, this._selectedSubItem);
                System.Drawing.Point pt = rect.Location;

                switch (direction)
                {
                    case System.Windows.Forms.SearchDirectionHint.Up:
                        pt.Y -= 3;
                        break;
                    case System.Windows.Forms.SearchDirectionHint.Down:
                        pt.Y += (rect.Height + 3);
                        break;
                    case System.Windows.Forms.SearchDirectionHint.Right:
                        pt.X += (rect.Width + 3);
                        break;
                    case System.Windows.Forms.SearchDirectionHint.Left:
                        pt.X -= 3;
                        break;
                }
                this.SelectSubItemAtPoint(pt);
            }
        }


        private void JVListCtrl_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            //hide editor when clicked on a column to prevent confusion
            this.HideVisibleControl();
        }
        /// <summary>
        /// Closes the editor without copying its text, and returns keyboard focus to the list.
        /// </summary>
        private void HideVisibleControl()
        {
            if (this._visibleControl != null)
            { this._visibleControl.Hide(); }
            this._visibleControl = null;
            this.Select(); //select the overall control
        }

        /// <summary>
        /// Opens the editor for the selected cell's column, loaded with the cell's text and placed
        /// just inside the cell. For example, a cell at (100,40,80,17) gives a TextBox the bounds
        /// (102,41,76,15), while other controls get (102,40,78,15).
        /// </summary>
        private void ShowControl()
        {
            this.HideVisibleControl();
            //test if there is a control for this column
            if (this._selectedSubItem != null)
            {
                System.Windows.Forms.ColumnHeader sch = GetSubItemColumnHeader(_selectedItem, _selectedSubItem);
                //  get it and show it
                _visibleControl = sch.Tag as System.Windows.Forms.Control;
                if (this._visibleControl != null)
                {

                    System.Drawing.Rectangle R = this.GetVisibleBounds(this._selectedItem, this._selectedSubItem);
                    this._visibleControl.Text = this._selectedSubItem.Text;
                    R.Offset(2, 0);
                    R.Width -= 2;
                    if (this._visibleControl.GetType() == typeof(System.Windows.Forms.TextBox))
                    {
                        R.Offset(0, 1);
                        R.Width -= 2;
                    }
                    if (this._visibleControl.GetType() == typeof(System.Windows.Forms.ComboBox))
                    {
                        System.Windows.Forms.ComboBox cb = (System.Windows.Forms.ComboBox)this._visibleControl;
                        // FindString selects the first item that begins with the cell text. If
                        // none matches, it gives -1, which clears the selection.
                        cb.SelectedIndex = cb.FindString(this._selectedSubItem.Text);
                    }
                    R.Height -= 2;
                    this._visibleControl.Bounds = R;
                    this._visibleControl.Font = this.Font;
                    this._visibleControl.Show();
                    this._visibleControl.Select();
                }

            }
        }

        /// <summary>
        /// Turns each ColumnHeader.Tag control into a hidden child of the list. It routes the
        /// control's keys into JVListCtrl_KeyDown and hooks Leave, and for combo boxes also
        /// DropDownClosed. TextBox and NumericUpDown lose their borders so they sit flush in the
        /// cell.
        /// </summary>
        public void SetColumnControls()
        {
            foreach (System.Windows.Forms.ColumnHeader sch in this.Columns)
            {
                System.Windows.Forms.Control ctrl = sch.Tag as System.Windows.Forms.Control;
                if (ctrl != null)
                {
                    this.Controls.Add(ctrl);
                    ctrl.Hide();
                    ctrl.Font = this.Font;
                    ctrl.Parent = this;
                    ctrl.KeyDown += new System.Windows.Forms.KeyEventHandler(ctrl_KeyDown);
                    ctrl.Leave += new EventHandler(ctrl_Leave);
                    System.Windows.Forms.TextBox tb = ctrl as System.Windows.Forms.TextBox;
                    if (tb != null)
                    {
                        tb.BorderStyle = System.Windows.Forms.BorderStyle.None;
                    }

                    System.Windows.Forms.ComboBox cb = ctrl as System.Windows.Forms.ComboBox;
                    if (cb != null)
                    {
                        cb.DropDownClosed += new EventHandler(cb_DropDownClosed);
                    }

                    System.Windows.Forms.NumericUpDown nme = ctrl as System.Windows.Forms.NumericUpDown;
                    if (nme != null)
                    {
                        nme.BorderStyle = System.Windows.Forms.BorderStyle.None;
                    }
                }
            }
            ResizeLastColumnToFit();
        }

        private void ctrl_Leave(object sender, EventArgs e)
        {
            // Leaving the editor hides it without copying its text. Only Enter, or closing a combo
            // drop-down, writes to the cell. Focus is left with the control the user moved to.
            if (this._visibleControl != null)
            { this._visibleControl.Hide(); }
            this._visibleControl = null;
        }

        private void ctrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // pass key events from these active controls to the handler routine in this controls
            this.JVListCtrl_KeyDown(sender, e);
        }

        /// <summary>
        /// Closing the drop-down commits the chosen item to the cell and raises the change event.
        /// The editor itself stays open.
        /// </summary>
        private void cb_DropDownClosed(object sender, EventArgs e)
        {
            // copy selected text to subitem
            System.Windows.Forms.ComboBox cb = sender as System.Windows.Forms.ComboBox;
            if (cb != null && _selectedSubItem != null)
            {
                if (cb.SelectedItem == null)
                {
                    // nothing chosen, the cell keeps its text
                    return;
                }
                else
                {
                    _selectedSubItem.Text = cb.SelectedItem.ToString();
                }
                this.FireSelectedSubItemsTextChanged();
            }
        }

        /// <summary>
        /// Together with MouseDown, a single click both selects a cell and opens its column's
        /// editor.
        /// </summary>
        private void JVListCtrl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            //On mouse up after (presumed) move the select the subitem under the mouse cursor
            this.ShowControl();
        }
        private void JVListCtrl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // select the subitem under the mouse cursor
            this.SelectSubItemAtPoint(e.X, e.Y);

        }
        /// <summary>
        /// Pairs columns with sub-items by position in collection order, not display order. It
        /// throws IndexOutOfRangeException when no position matches.
        /// </summary>
        internal System.Windows.Forms.ColumnHeader GetSubItemColumnHeader(System.Windows.Forms.ListViewItem parentItem, System.Windows.Forms.ListViewItem.ListViewSubItem subItem)
        {
            //get the column associated with a given subitem
            int i = 0;
            foreach (System.Windows.Forms.ColumnHeader sch in this.Columns)
            {
                if (parentItem.SubItems[i] == subItem)
                {
                    return sch;
                }
                i += 1;
            }
            throw new IndexOutOfRangeException("column not found");
        }

        //special method to deal with cached column widths and which column can scroll across listview
        internal System.Drawing.Rectangle GetVisibleBounds(System.Windows.Forms.ListViewItem parentItem, System.Windows.Forms.ListViewItem.ListViewSubItem subItem)
        {
            if (subItem == null)
            {
                throw new ArgumentNullException("SubItem");
            }
            if (parentItem == null)
            {
                throw new ArgumentNullException("ParentItem");
            }

            //the ideal would be to derive the hitbox directly from the subitems bounds property. Unfortunately it will always
            //report bounds for the first column (as if it were being told that column width is 0 by the operating system)
            //temporary code to make it work.
            System.Drawing.Rectangle result = subItem.Bounds;
            // Only the first sub-item needs correcting. Its width becomes that of column 0, and
            // when columns can be reordered it is shifted right by the widths of every column
            // displayed before it.
            System.Windows.Forms.ListViewItem.ListViewSubItem firstsubitem = parentItem.SubItems[0];
            if (subItem == firstsubitem)
            {
                System.Windows.Forms.ColumnHeader firstcolumn = this.Columns[0];
                if (this.AllowColumnReorder)
                {
                    int i = firstcolumn.DisplayIndex;
                    foreach (System.Windows.Forms.ColumnHeader sch in this.Columns)
                    {
                        //count the widths of all columns that fall before it
                        if (sch.DisplayIndex < i) result.Offset(sch.Width, 0);
                    }
                }
                result.Width = firstcolumn.Width;
            }

            return result;
        }
        private void SelectSubItemAtPoint(System.Drawing.Point point)
        {
            SelectSubItemAtPoint(point.X, point.Y);
        }
        /// <summary>
        /// Does nothing unless a row lies under the point. Otherwise it records the new row and
        /// cell, redraws the rows whose focus rectangle changed, and then lets
        /// OnSelectedItemChanged add or remove the trailing blank row.
        /// </summary>
        private void SelectSubItemAtPoint(int X, int Y)
        {
            if (this.GetItemAt(X, Y) != null)
            {
                System.Windows.Forms.ListViewItem.ListViewSubItem ssi = this._selectedSubItem;
                System.Windows.Forms.ListViewItem si = this._selectedItem;
                _selectedSubItem = null;
                _selectedItem = this.GetItemAt(X, Y);
                if (this._selectedItem != null)
                {
                    _selectedSubItem = this._selectedItem.GetSubItemAt(X, Y);
                }
                else
                {
                    this.RedrawItems(si.Index, si.Index, true);
                }
                if (ssi != _selectedSubItem)
                {
                    if (si == null)
                    {
                        this.RedrawItems(this._selectedItem.Index, this._selectedItem.Index, true);
                    }
                    else
                    {
                        // Despite the names, iMinIndex holds the larger index and iMaxIndex the
                        // smaller. For example, moving from row 5 to row 2 redraws rows 2 through
                        // 5. If the old row is no longer in the list, its index is -1, and only
                        // the new row is redrawn.
                        int iMinIndex = Math.Max(si.Index, this._selectedItem.Index);
                        int iMaxIndex = Math.Min(si.Index, this._selectedItem.Index);
                        if (iMaxIndex < 0) iMaxIndex = iMinIndex;
                        this.RedrawItems(iMaxIndex, iMinIndex, true); //smallest first, swap if needed
                    }
                }
                if (this._selectedItem != null && si != null)
                {
                    this.OnSelectedItemChanged(this._selectedItem, si);
                }
            }
        }

        /// <summary>
        /// In Details view this draws nothing, because DrawSubItem paints each cell in full.
        /// </summary>
        private void JVListCtrl_DrawItem(object sender, System.Windows.Forms.DrawListViewItemEventArgs e)
        {
            //we rely on the OwnerDraw to do the other drawing.
            if (this.View != System.Windows.Forms.View.Details)
            {
                e.DrawText();
            }
        }

        /// <summary>
        /// Paints a cell. It clears the background, adds the focus rectangle when the cell is
        /// selected, draws silver grid lines on the bottom and right edges if _drawGridLines is
        /// set, and then draws the text aligned like its column and trimmed with an ellipsis.
        /// </summary>
        private void JVListCtrl_DrawSubItem(object sender, System.Windows.Forms.DrawListViewSubItemEventArgs e)
        {
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            switch (e.Header.TextAlign)
            {
                case System.Windows.Forms.HorizontalAlignment.Right:
                    format.Alignment = System.Drawing.StringAlignment.Far;
                    break;
                case System.Windows.Forms.HorizontalAlignment.Center:
                    format.Alignment = System.Drawing.StringAlignment.Center;
                    break;
            }
            format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            format.FormatFlags = (System.Drawing.StringFormatFlags.LineLimit);

            //get visible bounds for column
            System.Drawing.Rectangle rect = this.GetVisibleBounds(e.Item, e.SubItem);

            //draw highlighted cell background
            if (e.SubItem == _selectedSubItem && _selectedSubItem != null)
            {
                e.Graphics.FillRectangle(new SolidBrush(this.BackColor), rect);
                e.DrawFocusRectangle(rect);
            }
            else
            {
                //paint cell background clear colour to erase any images
                e.Graphics.FillRectangle(new SolidBrush(this.BackColor), rect);
            }

            if (this._drawGridLines)
            {
                System.Drawing.Rectangle rectBorder = rect;
                rectBorder.Inflate(-1, -1);
                System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Silver);
                e.Graphics.DrawLine(p, rectBorder.Left - 1, rectBorder.Bottom, rectBorder.Right, rectBorder.Bottom);
                e.Graphics.DrawLine(p, rectBorder.Right, rectBorder.Top - 1, rectBorder.Right, rectBorder.Bottom);
            }
            //draw text
            e.Graphics.DrawString(
                                            e.SubItem.Text,
                                            this.Font,
                                            new SolidBrush(System.Drawing.SystemColors.ControlText),
                                            rect,
                                            format);
        }

        /// <summary>
        /// Header text is centred vertically, kept to one line and trimmed with an ellipsis, and
        /// follows the column's horizontal alignment.
        /// </summary>
        private void JVListCtrl_DrawColumnHeader(object sender, System.Windows.Forms.DrawListViewColumnHeaderEventArgs e)
        {
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            format.LineAlignment = System.Drawing.StringAlignment.Center;
            format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
            format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;

            switch (e.Header.TextAlign)
            {
                case System.Windows.Forms.HorizontalAlignment.Right:
                    format.Alignment = System.Drawing.StringAlignment.Far;
                    break;
                case System.Windows.Forms.HorizontalAlignment.Center:
                    format.Alignment = System.Drawing.StringAlignment.Center;
                    break;
            }

            //default draws blank headers make a new one
            e.DrawBackground();
            e.Graphics.DrawString(e.Header.Text, e.Font, System.Drawing.Brushes.Black, e.Bounds, format);
        }


    }
}
