/*
 * Holds the rows for a property grid together with the CategoryBuffer whose IDs they refer to;
 * only rows with a registered category are accepted.
 */
using System;
using System.Collections.Generic;
using Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.CategoryBuffer;

namespace Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.RowBuffer
{
    public class RowBuffer
    {
        public CategoryBuffer.CategoryBuffer CategoryBuffer { get; private set; }
        public List<Row> Rows { get; private set; }

        public RowBuffer()
        {
            Rows = new List<Row>();
            CategoryBuffer = new CategoryBuffer.CategoryBuffer();
        }

        /// <summary>
        /// Passing false keeps the categories, so their IDs stay valid for rows added afterwards.
        /// </summary>
        public void Clear(bool clearCategoryBuffer)
        {
            Rows.Clear();

            if (clearCategoryBuffer)
            {
                CategoryBuffer.Clear();
            }
        }

        public bool AddRow(Row row)
        {
            // add it to our Row list
            if (CategoryBuffer.GetCategoryName(row.Category, out string categoryName))
            {
                Rows.Add(row);
                return true;
            }
            return false;
        }

        public Row FindRowWithName(string name)
        {
            // Returns the first row whose name matches exactly and case-sensitively, or null when
            // none does or the name is blank.
            return string.IsNullOrWhiteSpace(name) ? null : Rows.Find(row => name.Equals(row.Name));
        }
    }
}
