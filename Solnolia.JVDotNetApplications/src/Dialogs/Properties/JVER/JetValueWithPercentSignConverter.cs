/*
 * Lets a property grid show an integer as a percentage and parse it back. Both directions delegate
 * the number itself to Int32Converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.JVER
{
    /// <summary>
    /// Shows an integer percentage with a percent sign ("100 %") and reads it back with or
    /// without the sign.
    /// </summary>
    public class JetValueWithPercentSignConverter : Int32Converter
    {
        private const string PercentSign = "%";

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                // Removes every percent sign and trims before parsing. "100 %" becomes "100" and
                // "%50" becomes "50"; text that is still not a number fails in the base converter.
                return base.ConvertFrom(context, culture, text.Replace(PercentSign, string.Empty).Trim());
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is int)
            {
                // Only int-to-string gets the suffix: 100 becomes "100" in the base converter,
                // then "100 %".
                return base.ConvertTo(context, culture, value, destinationType) + " " + PercentSign;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
