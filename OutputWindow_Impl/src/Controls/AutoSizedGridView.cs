/*
 * Makes auto-width columns re-measure each time a row is prepared, so their width follows the
 * content of rows added later.
 */
using System.Windows.Controls;

namespace OutputWindow_Impl.Controls
{
    public class AutoSizedGridView : GridView
    {
        protected override void PrepareItem(ListViewItem item)
        {
            foreach (var col in Columns)
            {
                if (double.IsNaN(col.Width))
                {
                    // Pinning the column to its current width and then back to NaN forces the auto
                    // width to be recomputed.
                    col.Width = col.ActualWidth;
                    col.Width = double.NaN;
                }
            }

            base.PrepareItem(item);
        }
    }
}
