/*
 * Converts the custom colors kept as strings in the application settings to and from integers.
 * LoadCustomColors returns null when the setting is unset, and otherwise one int per stored
 * string. SaveCustomColors replaces the setting with invariant-culture strings of the given
 * values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Solnolia.Controls.Properties;

namespace Solnolia.Controls.Dialogs
{
    public class UserCustomColors
    {
        public static int[] LoadCustomColors()
        {
            if (Settings.Default.CustomColors != null)
            {
                int[] customColors = new int[Settings.Default.CustomColors.Count];
                int i = 0;

                foreach (string customColor in Settings.Default.CustomColors)
                {
                    // Each stored string must parse as an int; a malformed entry throws.
                    customColors[i] = Convert.ToInt32(customColor);
                    i++;
                }
                return customColors;
            }
            return null;
        }

        public static void SaveCustomColors(IEnumerable<int> nCustomColors)
        {
            var customColors = new System.Collections.Specialized.StringCollection();

            foreach (int customColor in nCustomColors)
            {
                customColors.Add(customColor.ToString(CultureInfo.InvariantCulture));
            }

            Settings.Default.CustomColors = customColors;
        }
    }
}
