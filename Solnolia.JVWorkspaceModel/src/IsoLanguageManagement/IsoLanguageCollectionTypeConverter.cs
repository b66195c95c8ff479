/*
 * Lets a property grid show an IsoLanguageCollection as one line of text. String is declared as a
 * target, but only a collection value going to string is joined; every other case goes to the base
 * TypeConverter. Languages named English and German give "English; German", and an empty
 * collection gives an empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Solnolia.JVWorkspaceModel.IsoLanguageManagement
{
    /// <summary>
    /// Shows a language collection as its names joined by "; ".
    /// </summary>
    public class IsoLanguageCollectionTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var collection = value as IsoLanguageCollection;
            if (destinationType == typeof(string) && collection != null)
                return string.Join("; ", collection.Select(language => language.Name));

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
