/*
 * Summarizes a table of properties as text and as a bit mask. ToString lists the names of the
 * properties worth showing, separated by "; ". A JetExpandablePropertyTableDisplayAttribute on a
 * property can hide it, depending on whether its current value equals the attribute's value.
 * fromBool packs each property's value, converted to bool, into one bit of an integer in the order
 * of Properties. Both read current values from propValues by each spec's UniqueID.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Components.ComponentModel;
using System.Collections.Specialized;

namespace Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties
{
    public class ExpandableDisplayPropertyTable : PropertyTable
    {
        public override string ToString()
        {
            bool areValuesDefault = true;
            string valueString = string.Empty;

            foreach (PropertySpec prop in this.Properties)
            {
                // Only the first display attribute found on a property is used; a property without
                // one is always listed.
                JetExpandablePropertyTableDisplayAttribute displayAttr = null;

                foreach (System.Attribute att in prop.Attributes)
                {
                    displayAttr = att as JetExpandablePropertyTableDisplayAttribute;
                    if (displayAttr != null)
                        break;
                }

                // A value that is null is compared with object.Equals when a display attribute applies.
                object propValue = this.propValues[prop.UniqueID];

                if (displayAttr != null)
                {
                    // DIFFER_FROM lists the property only when its value differs from the
                    // attribute's Value, and EQUALS only when it equals it. The continue
                    // statements move on to the next property, not just out of the switch.
                    switch (displayAttr.DisplayOption)
                    {
                        case JetExpandablePropertyTableDisplayAttribute.DisplayOptionType.DIFFER_FROM:
                            if (object.Equals(propValue, displayAttr.Value))
                            {
                                continue;
                            }
                            break;
                        case JetExpandablePropertyTableDisplayAttribute.DisplayOptionType.EQUALS:
                            if (!(object.Equals(propValue, displayAttr.Value)))
                            {
                                continue;
                            }
                            break;
                    }
                }

                // Any display option other than these two lets the property through.
                areValuesDefault = false;
                valueString += string.Format("{0}; ", prop.Name);
            }

            // Example: "Color; Size; " becomes "Color; Size" once the whitespace and then the
            // trailing ';' are trimmed.
            valueString = valueString.Trim().Trim(';');

            // Also reached when there are no properties at all.
            if (areValuesDefault)
                valueString = "<nothing set>";

            return valueString;
        }

        public int fromBool
        {
            get
            {
                BitVector32 bits = new BitVector32(0);
                // Masks run 1, 2, 4 and so on, so the first property sets bit 0; for three
                // properties true, false, true, Data is 5.
                int mask = BitVector32.CreateMask();

                foreach (PropertySpec prop in Properties)
                {
                    bits[mask] = JVConvert.toBool(propValues[prop.UniqueID]);
                    mask = BitVector32.CreateMask(mask);
                }

                return bits.Data;
            }
        }
    }
}
