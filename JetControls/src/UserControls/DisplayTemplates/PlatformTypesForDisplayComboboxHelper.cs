/*
 * Refreshes a platform combo box and its two labels for a chosen display template. The box lists,
 * sorted, the names of platform templates whose type the display supports, optionally only ISO
 * ones. The box is left untouched when its current selection is still supported, or when the
 * computed list matches its items in the same order. Otherwise it is refilled and an item is
 * selected. With no display it is cleared and disabled.
 */
namespace Solnolia.Controls.UserControls.DisplayTemplates
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.JetViewSystem.Display;
    using Solnolia.Common.JetViewSystem.Platforms;

    public class PlatformTypesForDisplayComboboxHelper
    {
        public static void RefreshPlatforms(JVDisplayTemplate display,
            ComboBox comboBoxPlatforms,
            Label labelPlatforms,
            Label labelSelectedDisplay,
            bool onlyIsoPlatforms)
        {
            if (display == null)
            {
                comboBoxPlatforms.Items.Clear();
                comboBoxPlatforms.Enabled = false;
                labelPlatforms.Enabled = false;
                labelSelectedDisplay.Text = "<none selected>";
            }
            else
            {
                labelSelectedDisplay.Text = display.Name;
                labelPlatforms.Enabled = true;

                // Copied into a list so that Contains can serve the membership checks below.
                var supportedPlatforms = new List<PlatformType>(display.SupportedPlatformTypes);

                if (comboBoxPlatforms.SelectedItem != null)
                {
                    // Looks up by the selected item; if that finds no
                    // supported platform the list is rebuilt.
                    var currentPlatform = JVPlatformMgr.FindPlatformTemplateByName(comboBoxPlatforms.SelectedItem.ToString());
                    if (currentPlatform != null && supportedPlatforms.Contains(currentPlatform.PlatformType))
                    {
                        return;
                    }
                }

                var platformArray = new List<string>();
                foreach (var platform in JVPlatformMgr.Templates)
                {
                    // The ISO filter runs before the support check; with onlyIsoPlatforms false,
                    // each template is checked for support only.
                    if (onlyIsoPlatforms && !PlatformIdentification.IsISOPlatform(platform.PlatformType, true))
                    {
                        continue;
                    }

                    if (supportedPlatforms.Contains(platform.PlatformType))
                    {
                        platformArray.Add(platform.Name);
                    }
                }
                platformArray.Sort();
                // Items are compared by position, so the same names in a different order still
                // cause a rebuild; returning here keeps the current selection and the box's
                // enabled state as they were.
                if (platformArray.Count == comboBoxPlatforms.Items.Count)
                {
                    bool identical = true;
                    for (int i = 0; i < platformArray.Count; i++)
                    {
                        if (platformArray[i] != comboBoxPlatforms.Items[i].ToString())
                        {
                            identical = false;
                            break;
                        }
                    }

                    if (identical)
                    {
                        return;
                    }
                }

                // -1 marks that no listed template has the display's default platform type, in
                // which case index 0 is used instead.
                int selectionIndex = -1;
                comboBoxPlatforms.Items.Clear();
                foreach (var platform in platformArray)
                {
                    comboBoxPlatforms.Items.Add(platform);
                    var pt = JVPlatformMgr.FindPlatformTemplateByName(platform);
                    // If several listed templates share the default type, the loop keeps
                    // overwriting the index, so the last one in sorted order is selected.
                    if (pt != null && pt.PlatformType == display.DefaultPlatform)
                    {
                        selectionIndex = comboBoxPlatforms.Items.Count - 1;
                    }
                }
                // A single choice leaves the box disabled but still selected; for example, one
                // supported platform shows that name greyed out.
                comboBoxPlatforms.Enabled = comboBoxPlatforms.Items.Count > 1;

                if (selectionIndex < 0)
                {
                    selectionIndex = 0;
                }

                if (comboBoxPlatforms.Items.Count > 0)
                {
                    comboBoxPlatforms.SelectedIndex = selectionIndex;
                }
            }
        }
    }
}
