/*
 * Describes one image column for the output list: a caption, the item property to bind, and the
 * converter that turns that value into the image. When a definition is of this kind, the list view
 * builds an image cell from these values.
 */
using System.Windows.Data;
using OutputWindow_Contracts.Models;

namespace OutputWindow_Impl.Models
{
    public class OutputListImageColumnDefinition : IOutputListImageColumnDefinition
    {
        /// <summary>
        /// The width defaults to NaN. The view copies it to the grid column, which then sizes to
        /// its content.
        /// </summary>
        public OutputListImageColumnDefinition(string caption, string propertyName, IValueConverter converter,
            double width = double.NaN)
        {
            Caption = caption;
            PropertyName = propertyName;
            Converter = converter;
            Width = width;
        }

        public string Caption { get; }

        public double Width { get; }

        // This is the propertyname that is used to lookup the image in IOutputListItem
        public string PropertyName { get; }

        public IValueConverter Converter { get; }
    }
}
