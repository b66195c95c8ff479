/*
 * Maps NotificationTriggerComparer values to operator symbols or English phrases for display; any
 * other value goes to the base TypeConverter.
 */
using NotificationPolicy_Contracts.Models;
using System;
using System.ComponentModel;
using System.Globalization;

namespace NotificationPolicy_Contracts.Converter
{
    public class TriggerComparerToViewConverter : TypeConverter
    {
        /// <summary>
        /// Accepts every source type, yet without a ConvertFrom override the base TypeConverter
        /// does any actual conversion.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is NotificationTriggerComparer comp)
            {
                switch (comp)
                {
                    // Undefined and Equal are aliases of Unknown and EqualTo, so they land in
                    // these same cases.
                    case NotificationTriggerComparer.Unknown: return "Choose a relational operator for comparison";
                    case NotificationTriggerComparer.EqualTo: return "==";
                    case NotificationTriggerComparer.NotEqualTo: return "!=";
                    case NotificationTriggerComparer.LessThan: return "<";
                    case NotificationTriggerComparer.LessOrEqual: return "<=";
                    case NotificationTriggerComparer.GreaterThan: return ">";
                    case NotificationTriggerComparer.GreaterOrEqual: return ">=";
                    case NotificationTriggerComparer.Between: return "Between both thresholds";
                    case NotificationTriggerComparer.Bitpattern: return "Bitpattern";
                    // Only integers cast into the enum outside the declared values reach this
                    // throw.
                    default: throw new ArgumentOutOfRangeException();
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
