using System.Windows;
using OutputWindow_Contracts.Models;

namespace OutputWindow_Impl.Models
{
    public class OutputListTextColumnDefinition : IOutputListTextColumnDefinition
    {
        /// <summary>
        /// NaN width lets the grid size the column to its content.
        /// </summary>
        public OutputListTextColumnDefinition(string caption, string propertyName, double width = double.NaN)
        {
            Caption = caption;
            Width = width;
            PropertyName = propertyName;
        }

        public string Caption { get; }

        public double Width { get; }

        // This is the propertyname that is used to lookup the value in IOutputListItem
        public string PropertyName { get; }
    }
}
