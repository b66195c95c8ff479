/*
 * Holds the name of one property category, fixed when the category is created.
 */
namespace Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.CategoryBuffer
{
    public class Category
    {
        public Category(string sName)
        {
            Name = sName;
        }

        public string Name { get; private set; }
    }
}
