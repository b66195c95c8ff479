/*
 * Turns a bound collection into a WPF border thickness that is either a one-unit bottom line or
 * nothing, depending on whether the collection has items; a non-zero converter parameter swaps the
 * two cases.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.Converter
{
   public class CollectionCountToThicknessConverter : IValueConverter
   {

      #region Implementation of IValueConverter

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // The parameter is read as an integer, and any non-zero value selects reversed mode.
         var reverse = JVConvert.toInt(parameter) != 0;
         var count = 0;
         // A null or non-enumerable value gives a count of 0, so it is treated like an empty
         // collection.
         var enumerable = value as IEnumerable;
         if (enumerable != null)
         {
            foreach (var o in enumerable)
            {
               count++;
            }
         }
         if (reverse)
         {
            // In reversed mode a non-empty collection (for example 3 items) gets the bottom line,
            // and an empty one gets none.
            return count > 0 ? new Thickness(0, 0, 0, 1) : new Thickness(0, 0, 0, 0);
         }
         // In normal mode only an empty or null collection gets the bottom line.
         return count < 1 ? new Thickness(0, 0, 0, 1) : new Thickness(0, 0, 0, 0);
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // The converter is one-way, so writing back leaves the bound source unchanged.
         return DependencyProperty.UnsetValue;
      }

      #endregion
   }
}
