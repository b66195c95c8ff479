/*
 * Moves the single selected row of a grid view one step up or down by exchanging its contents with
 * its neighbour, then moves focus to follow it. Swap changes the data source directly: a
 * BindingList<T> swaps its two elements, a DataView swaps the two rows' field values, and any
 * other source is left unchanged.
 */
using DevExpress.XtraGrid.Views.Base;
using System.ComponentModel;
using System.Data;

namespace Solnolia.Controls.UserControls.CustomProperty
{
    static class ListHelper<T>
    {
        internal static void MoveUp(ColumnView gridView)
        {
            int[] selectedRows = gridView.GetSelectedRows();

            // With no rows or several rows selected, nothing happens.
            if (selectedRows.Length != 1)
            {
                return;
            }

            // Row 0 has no row above it.
            if (selectedRows[0] == 0)
            {
                return;
            }

            Swap(selectedRows[0], selectedRows[0] - 1, gridView);
            gridView.MovePrev();
        }

        internal static void MoveDown(ColumnView gridView)
        {
            int[] selectedRows = gridView.GetSelectedRows();

            if (selectedRows.Length != 1)
            {
                return;
            }

            // The last data row has no row below it; with 5 rows, row 4 stays put.
            if (selectedRows[0] == gridView.DataRowCount - 1)
            {
                return;
            }

            Swap(selectedRows[0], selectedRows[0] + 1, gridView);
            gridView.MoveNext();
        }

        internal static void Swap(int first, int second, ColumnView gridView)
        {
            if (gridView.DataSource is BindingList<T>)
            {
                BindingList<T> bindingList = gridView.DataSource as BindingList<T>;

                T value = bindingList[first];
                bindingList[first] = bindingList[second];
                bindingList[second] = value;
                return;
            }

            if (gridView.DataSource is DataView)
            {
                DataRow dr1 = gridView.GetDataRow(first);
                DataRow dr2 = gridView.GetDataRow(second);

                // Holds the first row's values before the second row's values overwrite them.
                object[] oo = dr1.ItemArray;
                dr1.ItemArray = dr2.ItemArray;
                dr2.ItemArray = oo;
            }
        }
    }
}
