using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Fills and reads the optional display parameter of a macro command. On multi-display
    /// platforms the command may name the display ("MainDisplay" or "ExtendedDisplay", quoted as a
    /// literal) or take it from an event parameter or extern variable (bare name). The empty
    /// entry leaves the parameter out, so the command runs on its own display.
    /// </summary>
    internal static class DisplayComboboxHelper
    {
        private static readonly string[] DisplayNames = { "MainDisplay", "ExtendedDisplay" };

        public static void Load(ComboBox comboBox, string displayParameter, string eventParameterOrExternVariables, JVProjectItem project)
        {
            comboBox.Items.Clear();
            comboBox.Enabled = IsMultiDisplay(project);
            if (!comboBox.Enabled)
            {
                return;
            }

            comboBox.Items.Add(string.Empty);
            comboBox.Items.AddRange(DisplayNames);
            foreach (string variable in eventParameterOrExternVariables.FromStringToList())
            {
                if (!comboBox.Items.Contains(variable))
                {
                    comboBox.Items.Add(variable);
                }
            }

            string current = (displayParameter ?? string.Empty).Trim(' ', '"', '(', ')');
            if (!comboBox.Items.Contains(current))
            {
                comboBox.Items.Add(current);
            }
            comboBox.SelectedItem = current;
        }

        /// <summary>
        /// The parameter text to append to the command, or an empty string when there is none.
        /// </summary>
        public static string Save(ComboBox comboBox, JVProjectItem project)
        {
            string selected = comboBox.SelectedItem as string;
            if (!IsMultiDisplay(project) || string.IsNullOrEmpty(selected))
            {
                return string.Empty;
            }
            return System.Array.IndexOf(DisplayNames, selected) >= 0 ? "\"" + selected + "\"" : selected;
        }

        private static bool IsMultiDisplay(JVProjectItem project)
        {
            return project != null && PlatformIdentification.IsMultiDisplayPlatform(project.PlatformType);
        }
    }
}
