/*
 * Keeps an ordered list of category names and hands out 1-based IDs by position, so the first
 * category added has ID 1. Row.Category refers to categories by these IDs, and names compare
 * ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.CategoryBuffer
{
    public class CategoryBuffer
    {
        public List<Category> ListCategory { get; private set; }

        public CategoryBuffer()
        {
            ListCategory = new List<Category>();
        }

        public void Clear()
        {
            ListCategory.Clear();
        }

        public int AddCategory(string sName)
        {
            // check if Category already exists
            if(GetCategoryIndexNonZeroBased(sName) > 0)
            {
                return -1;
            }
               
            // this is a new category, so add it
            ListCategory.Add(new Category(sName));
            return ListCategory.Count;
        }

        /// <summary>
        /// Category Index of the found category starting from ListCategory[0] == 1. Returns -1 if nothing could be found
        /// </summary>
        public int GetCategoryIndexNonZeroBased(string name)
        {
            // A null or blank name is never found, so AddCategory adds such a name each time it is
            // called.
            if (string.IsNullOrWhiteSpace(name))
                return -1;

            int result = ListCategory.FindIndex(cat => string.Compare(cat.Name, name, StringComparison.OrdinalIgnoreCase) == 0);
            return result >= 0 ? result + 1 : -1;
        }

        public bool GetCategoryName(int lCategoryID, out string sName)
        {
            // IDs of 0 and below, including the -1 a new Row starts with, fail and give an empty
            // name.
            if (lCategoryID > 0 && lCategoryID <= ListCategory.Count)
            { 
                sName = ListCategory[lCategoryID - 1].Name;
                return true;
            }
                
            sName = string.Empty;
            return false;
        }

    }
}
