/*
 * Lists items of any type in a details list view and lets the user pick one, with optional add and
 * edit callbacks. Before the form loads, the caller sets Items and RetrieveColumnData, which turns
 * each item into one value per column. Columns, SelectedItem, the callbacks and a null-object row
 * are optional. OnLoad builds the columns and rows and stretches the last column; after that, the
 * selection handler keeps SelectedItem in step with the chosen row, whose Tag holds the item.
 * Cells whose value is a Color are filled with that color and owner drawn with its RGB text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Color;
using Solnolia.Controls.Configuration;

namespace Solnolia.Controls.Dialogs
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class SelectFromList<TItem> : StorableForm
    {
        public SelectFromList()
        {
            InitializeComponent();

            // This handler is the only place where SelectedItem changes in response to the user
            // after load.
            listViewItems.ItemSelectionChanged += ListViewItemsItemSelectionChanged;
        }

        public ColumnHeader[] Columns { get; set; }

        public IEnumerable<TItem> Items { get; set; }

        public Func<TItem, IEnumerable<object>> RetrieveColumnData { get; set; }

        public TItem SelectedItem { get; set; }

        public Func<TItem> AddNewFunction { get; set; }

        public Action<TItem> EditItemFunction { get; set; }

        public bool ShowAddNewButton { get; set; }

        /// <summary>
        /// Optional Parameter: Can be used for an entry that is shown above items in first column: add specific values for each 
        /// column as strings
        /// </summary>
        public Func<IEnumerable<object>> RetrieveNullObjectColumnData { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Columns must exist before rows are added and widths fitted, since FitColumnsWidth
            // measures the columns present at that moment.
            CreateColumns();
            CreateItems();
            FitColumnsWidth();
            buttonAddNew.Visible = ShowAddNewButton;
        }

        private void CreateColumns()
        {
            // Without Columns, the designer's ObjectID and Name headers remain.
            if (Columns != null)
            {
                listViewItems.Columns.Clear();
                listViewItems.Columns.AddRange(Columns);
            }
        }

        private void CreateItems()
        {
            // Items and RetrieveColumnData are required; missing either throws when the form
            // loads.
            if (Items == null)
            {
                throw new NullReferenceException("Items");
            }
            if (RetrieveColumnData == null)
            {
                throw new NullReferenceException("RetrieveColumnData");
            }

            // Clearing first lets the add-new path call this method again to rebuild all rows.
            listViewItems.Items.Clear();
            listViewItems.Items.AddRange(Items.Select(CreateListItem).ToArray());

            // The extra row has a null Tag, so selecting it sets SelectedItem to the default of
            // TItem. Only its first cell keeps its value in Tag, so only that cell can be coloured
            // and drawn as a color.
            if (RetrieveNullObjectColumnData != null)
            {
                ListViewItem nullObjectItem = new ListViewItem {Tag = null, UseItemStyleForSubItems = false};
                bool isFirstValue = true;
                foreach (var columnData in RetrieveNullObjectColumnData())
                {
                    if (isFirstValue)
                    {
                        nullObjectItem.SubItems[0].Name = columnData.ToString();
                        nullObjectItem.SubItems[0].Text = columnData.ToString();
                        nullObjectItem.SubItems[0].Font = listViewItems.Font;
                        nullObjectItem.SubItems[0].Tag = columnData;
                        SetSubItemColors(nullObjectItem.SubItems[0]);
                        isFirstValue = false;
                    }
                    else
                    {
                        var subItem = new ListViewItem.ListViewSubItem(nullObjectItem, columnData.ToString())
                        {
                            Name = columnData.ToString(),
                            Font = listViewItems.Font,
                            Tag = null
                        };
                        SetSubItemColors(subItem);
                        nullObjectItem.SubItems.Add(subItem);
                    }
                }
                listViewItems.Items.Add(nullObjectItem);
            }
        }

        private ListViewItem CreateListItem(TItem item)
        {
            // A row starts selected only when its item is the same reference as SelectedItem.
            // UseItemStyleForSubItems is off so that each cell's own font and colors take effect.
            ListViewItem listViewItem = new ListViewItem
                                            {Tag = item, Selected = ReferenceEquals(item, SelectedItem), UseItemStyleForSubItems = false};
            bool isFirstValue = true;
            foreach (var columnData in RetrieveColumnData(item))
            {
                // The first value goes into the row's built-in first cell, and each later value
                // becomes a new cell, in the order RetrieveColumnData yields them.
                if (isFirstValue)
                {
                    listViewItem.SubItems[0].Name = columnData.ToString();
                    listViewItem.SubItems[0].Text = columnData.ToString();
                    listViewItem.SubItems[0].Font = listViewItems.Font;
                    listViewItem.SubItems[0].Tag = columnData;
                    SetSubItemColors(listViewItem.SubItems[0]);
                    isFirstValue = false;
                }
                else
                {
                    var subItem = new ListViewItem.ListViewSubItem(listViewItem, columnData.ToString())
                                      {Name = columnData.ToString(), Font = listViewItems.Font, Tag = columnData};
                    SetSubItemColors(subItem);
                    listViewItem.SubItems.Add(subItem);
                }
            }
            return listViewItem;
        }

        private void SetSubItemColors(ListViewItem.ListViewSubItem subItem)
        {
            if (subItem.Tag is Color)
            {
                Color backColor = (Color) subItem.Tag;
                Color foreColor = listViewItems.ForeColor;
                // Text in the same color as the cell would be invisible, so it turns white; for
                // example, a black list fore color on a Color.Black cell gives white text.
                if (foreColor.Equals(backColor))
                {
                    foreColor = Color.White;
                }
                subItem.ForeColor = foreColor;
                subItem.BackColor = backColor;
            }
            else
            {
                subItem.ForeColor = listViewItems.ForeColor;
                subItem.BackColor = listViewItems.BackColor;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitColumnsWidth();
        }

        private void FitColumnsWidth()
        {
            // The last column only ever grows. With columns of 100 and 250 and a client width of
            // 358, the last column becomes 258; a list narrower than its columns keeps the widths
            // unchanged.
            var totalColumnWidth = listViewItems.Columns.Cast<ColumnHeader>().Sum(column => column.Width);
            if (listViewItems.ClientSize.Width > totalColumnWidth)
            {
                listViewItems.Columns.Cast<ColumnHeader>().Last().Width +=
                    listViewItems.ClientSize.Width - totalColumnWidth;
            }
        }

        private void ListViewItemsItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // only check selected items
            if (e.IsSelected)
            {
                // Deselecting a row leaves SelectedItem as it was, and the null-object row maps to
                // default(TItem).
                SelectedItem = e.Item.Tag == null ? default(TItem) : (TItem) e.Item.Tag;
            }
        }

        private void ListViewItemsDrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Color cells are painted by JetColor; every other cell asks for default drawing.
            if (e.SubItem.Tag is Color)
            {
                JetColor.DrawColorWithRgbText(e.Graphics, e.Bounds, e.SubItem.BackColor, e.SubItem.ForeColor, e.SubItem.Font);
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        private void ListViewItemsDrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // With OwnerDraw on, rows and headers are drawn only through these handlers, so they
            // request default drawing.
            e.DrawDefault = true;
        }

        private void ListViewItemsDrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        private void ButtonAddNewClick(object sender, EventArgs e)
        {
            if (AddNewFunction != null)
            {
                var createdItem = AddNewFunction();
                // A default result means nothing was created. The rebuilt list shows the new item
                // only if enumerating Items again yields it.
                if (!Equals(createdItem, default(TItem)))
                {
                    CreateItems();

                    var selectedItems = listViewItems.SelectedItems;

                    foreach (ListViewItem item in selectedItems)
                    {
                        item.Selected = false;
                    }
                    
                    // The new row is looked up by text, matching createdItem.ToString() against
                    // the start of each row's first-column text. Selecting the row it finds
                    // updates SelectedItem through the selection handler.
                    var newSelectItem = listViewItems.FindItemWithText(createdItem.ToString());
                    if (newSelectItem != null)
                    {
                        newSelectItem.Selected = true;
                    }
                }
            }
        }

        private void ListViewItemsDoubleClick(object sender, EventArgs e)
        {
            var selectedItems = listViewItems.SelectedItems;

            if (EditItemFunction == null || selectedItems.Count <= 0)
                return;
            
            var selectedItem = SelectedItem;
            // The null-object row or an unset selection yields default(TItem), which is never
            // passed to the edit callback.
            if (Equals(selectedItem, default(TItem)))
                return;
        
            EditItemFunction(selectedItem);
        }
    }
}
