/*
 * Maps an output category to the resource path of its SVG icon, for use as a one-way binding
 * converter. The result is a path string, not an image object. A value that is not a category
 * gives an empty string, while Undefined or any unlisted category throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using OutputWindow_Contracts.Enums;

namespace OutputWindow_Impl.Converter
{
    public class OutputListItemCategoryToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Stays empty when the value is not a category, for example null, so the binding
            // receives an empty string.
            string uri = string.Empty;
            if (value is OutputListCategory category)
            {
                switch (category)
                {
                    case OutputListCategory.Info:
                        uri = @"/OutputWindow_Impl;component/Images/Info.svg";
                        break;
                    case OutputListCategory.Warning:
                        uri = @"/OutputWindow_Impl;component/Images/Warning.svg";
                        break;
                    case OutputListCategory.Error:
                        uri = @"/OutputWindow_Impl;component/Images/Error.svg";
                        break;
                    // Undefined and any unlisted enum value throw rather than fall back to an
                    // empty path.
                    case OutputListCategory.Undefined:
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            return uri;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back always throws, so only one-way bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}
