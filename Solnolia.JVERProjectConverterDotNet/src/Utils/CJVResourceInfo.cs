using System;
using System.Globalization;

namespace Solnolia.JVERProjectConverterDotNet.Utils
{
    /// <summary>
    /// One resource reference of an old mask object. The value of a property in the object's
    /// Resources sheet is "ResourceID;KeyProperty;KeyPropertyID", e.g. "LOGO;Image;0x113d2"; a value
    /// without the key parts is a text or image resource (key property ID 0,
    /// <see cref="JVResourceKeyPropertyID.keyTextImage"/>).
    /// </summary>
    internal class CJVResourceInfo
    {
        internal CJVResourceInfo()
        {
            ResourceID = string.Empty;
            KeyProperty = string.Empty;
        }

        internal CJVResourceInfo(string strPropertyValue)
            : this()
        {
            string[] parts = (strPropertyValue ?? string.Empty).Split(';');
            ResourceID = parts[0].Trim();
            if (parts.Length > 1)
            {
                KeyProperty = parts[1].Trim();
            }
            if (parts.Length > 2)
            {
                string strID = parts[2].Trim();
                int iID;
                if (strID.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    int.TryParse(strID.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out iID);
                }
                else
                {
                    int.TryParse(strID, NumberStyles.Integer, CultureInfo.InvariantCulture, out iID);
                }
                KeyPropertyID = iID;
            }
        }

        internal string ResourceID { get; set; }

        internal string KeyProperty { get; set; }

        internal int KeyPropertyID { get; set; }
    }
}
