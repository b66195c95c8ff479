/*
 * Captures a property's value against its descriptor so two captured states can be compared. For
 * font and grid-font rows, the constructor asks the property's font editor to split the value into
 * a Font and a JetColor. Equals and GetHashCode then use that pair in place of the raw value. For
 * other rows, Equals compares the value plus the row's Category, Description, Dispid and Name.
 * UpdateValue replaces only the raw value, so a captured font and color stay as they were at
 * construction.
 */
using System.Drawing;
using Solnolia.Common.Contracts.Color;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties.PropertyBag;
using Solnolia.Controls.UserControls.PropertyGrid.JetUITyeEditor;

namespace Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer
{
    public class JVPropertyChangeTracker
    {
        private readonly PropertySpecDescriptor _propDesc;
        private object _value;
        private readonly Font _font; //used for fonts
        private readonly JetColor _color; //used for fonts

        public JVPropertyChangeTracker(PropertySpecDescriptor propDesc, object value)
        {
            _propDesc = propDesc;
            _font = null;
            _color = null;

            //seperate handling for fonts
            _value = value;
            if (propDesc.PropertySpec.Row.Type == PropertyType.TYPE_FONT || propDesc.PropertySpec.Row.Type == PropertyType.TYPE_GRID_FONT)
            {
                // If the editor is not a JetFontUITypeEditor, the cast yields null, the call is
                // skipped, and _font and _color stay null.
                var fontEditor = propDesc.GetEditor(typeof(System.Drawing.Design.UITypeEditor)) as JetFontUITypeEditor;
                fontEditor?.GetFontAndColorFromObjectProperties(propDesc.PropertySpec.Category,propDesc.PropertyBag, value, out _font, out _color);
            }
        }

        public void UpdateValue(object newValue)
        {
            _value = newValue;
        }

        public override int GetHashCode()
        {
            // Starts at 1 so a null value without a font still hashes to 1. When a font was
            // captured, the raw value is ignored: the hash is font hash XOR color hash, or just
            // the font hash if there is no color.
            int hashCode = 1;
            if (_value != null && _font == null)
                hashCode = _value.GetHashCode();

            if (_font != null)
                hashCode ^= _font.GetHashCode();

            if (_color != null)
                hashCode ^= _color.GetHashCode();

            return hashCode;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(obj, this))
                return true;

            if (obj is not JVPropertyChangeTracker tracker)
                return false;

            //special comparing for fonts
            if ((tracker._propDesc.PropertySpec.Row.Type == PropertyType.TYPE_FONT) && (this._propDesc.PropertySpec.Row.Type == PropertyType.TYPE_FONT))
            {
                // Reached only when both trackers are TYPE_FONT. A missing font or color on either
                // side makes them unequal, even when both are missing.
                if (_font == null || tracker._font == null)
                    return false;
                if(_color == null || tracker._color == null)
                    return false;

                if (!_font.Equals(tracker._font))
                    return false;
                if (!_color.Equals(tracker._color))
                    return false;


                //fonts are equal
                return true;
            }

            //special comparing for grid fonts
            if ((tracker._propDesc.PropertySpec.Row.Type == PropertyType.TYPE_GRID_FONT) && (this._propDesc.PropertySpec.Row.Type == PropertyType.TYPE_GRID_FONT))
            {
                // Same rule as for TYPE_FONT. A TYPE_FONT tracker compared with a TYPE_GRID_FONT
                // one matches neither branch and falls through to the raw-value comparison below.
                if (_font == null || tracker._font == null)
                    return false;
                if (_color == null || tracker._color == null)
                    return false;

                if (!_font.Equals(tracker._font))
                    return false;
                if (!_color.Equals(tracker._color))
                    return false;

                //grid fonts are equal
                return true;
            }

            //all other datatypes
            if (!Equals(_value, tracker._value))
                return false;

            // The raw values have just been compared with the static object.Equals, so two null
            // values count as equal. The row metadata must also match, and Category is assumed
            // non-null here.
            if (!_propDesc.PropertySpec.Row.Category.Equals(tracker._propDesc.PropertySpec.Row.Category))
                return false;

            // A null Description matches only another null; a non-null one must be equal as a
            // string.
            if (_propDesc.PropertySpec.Row.Description == null && tracker._propDesc.PropertySpec.Row.Description != null)
                return false;
            if (_propDesc.PropertySpec.Row.Description != null)
                if(!_propDesc.PropertySpec.Row.Description.Equals(tracker._propDesc.PropertySpec.Row.Description))
                    return false;

            if (!_propDesc.PropertySpec.Row.Dispid.Equals(tracker._propDesc.PropertySpec.Row.Dispid))
                return false;

            // Name follows the same null rule as Description.
            if (_propDesc.PropertySpec.Row.Name == null && tracker._propDesc.PropertySpec.Row.Name != null)
                return false;
            if (_propDesc.PropertySpec.Row.Name != null)
                if(!_propDesc.PropertySpec.Row.Name.Equals(tracker._propDesc.PropertySpec.Row.Name))
                    return false;

            return true;
        }
    }
}
