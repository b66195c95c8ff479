/*
 * Turns a ComboBox into a picker for alarm service values such as tags, variables, resources and
 * alarm dynamics. InitCombobox stores the project and the allowed option flags in the combo box's
 * Tag, adds command entries and dynamic values, and hooks two handlers. Choosing the variable or
 * resource entry opens a selection dialog when the drop-down closes. Leaving the box parses any
 * free text into a ValueItem and checks it against the stored flags. Accepted values go through
 * BeginInvoke to SetComboboxValue, which adds the value if no item with the same text exists and
 * then selects it.
 */
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.Controls.Properties;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs.AlarmService
{
    [ComVisible(false)]
    internal static class SelectValue
    {
        /// <summary>
        /// Per-box state kept in Control.Tag. The static handlers use it to find the project and
        /// allowed options of whichever box raised the event.
        /// </summary>
        private class SelectValueData
        {
            internal JVProjectItem Project { get; set; }

            internal SelectValueOptions Options { get; set; }
        }

        /// <summary>
        /// Returns null when no project is found, when IsSTXJVERPlatform rejects the platform, when
        /// the dialog is cancelled, or when it returns an empty path. A null project falls back to
        /// the active project.
        /// </summary>
        private static VariableValue ShowSelectVariableDlg(VariableValue oldVar, JVProjectItem project)
        {
            if (project == null)
            {
                project = Model.Instance.GetActiveProject();
                if (project == null)
                    return null;
            }

            if (!PlatformIdentification.IsSTXJVERPlatform(project.Platform))
            {
                return null;
            }

            // The old variable's value, if any, becomes the dialog's starting path; otherwise the
            // dialog opens with an empty path.
            var path = "";
            if (oldVar != null && oldVar.Value != null)
            {
                path = oldVar.Value.ToString();
            }
            var dlg = new DlgSelectSTXVariable(project, path, 71);
            if (dlg.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(dlg.ReturnValue))
            {
                return VariableValue.Create(dlg.ReturnValue, project);
            }
            return null;
        }

        /// <summary>
        /// objectPool must not be null, because its project GUID is read straight away. That GUID
        /// both opens the resource dialog and looks up the project for the new unchecked
        /// ResourceValue.
        /// </summary>
        internal static ResourceValue ShowSelectResourceDlg(ResourceValue oldResource, ObjectPool objectPool)
        {
            var guid = objectPool.GetProjectGuid();

            var dlg = new DlgSelectResource(guid);
            if (DialogResult.OK.Equals(dlg.ShowDialog()))
            {
                return ResourceValue.CreateUnchecked(dlg.ResourceId, Model.Instance.GetProjectFromGuid(guid));
            }
            return null;
        }

        /// <summary>
        /// A control whose Tag holds no SelectValueData, such as one never passed to InitCombobox,
        /// yields a null project.
        /// </summary>
        private static JVProjectItem GetProject(Control control)
        {
            if (control == null)
            {
                return null;
            }
            return control.Tag is not SelectValueData valueData ? null : valueData.Project;
        }

        /// <summary>
        /// None here makes ControlHasOption reject every value type, and the not-allowed message
        /// then lists no types.
        /// </summary>
        private static SelectValueOptions GetOptions(Control control)
        {
            if (control == null)
            {
                return SelectValueOptions.None;
            }
            return control.Tag is not SelectValueData valueData ? SelectValueOptions.None : valueData.Options;
        }

        /// <summary>
        /// Call this once per box. A second call appends the entries again and subscribes the
        /// handlers again, so each event would run twice. None throws, as does a null project when
        /// Tag or Variable is requested.
        /// </summary>
        internal static void InitCombobox(ComboBox comboBox, JVProjectItem project, SelectValueOptions options = SelectValueOptions.All)
        {
            if (options == SelectValueOptions.None)
            {
                throw new ArgumentNullException(nameof(options), @"Combobox Options");
            }

            if (comboBox == null)
            {
                throw new ArgumentNullException(nameof(comboBox), @"Combobox object");
            }

            if (options.HasFlag(SelectValueOptions.Tag) || options.HasFlag(SelectValueOptions.Variable))
            {
                if (project == null)
                {
                    throw new ArgumentNullException(@"if ComboBoxOptions.Tag or ComboBoxOptions.Variable is included, Project cannot be NULL!");
                }
            }

            comboBox.Tag = new SelectValueData()
            {
                Project = project,
                Options = options
            };

            // Entries are added in a fixed order: tag, variable, resource, then dynamics. The
            // variable and resource texts are later matched by string in ComboBoxDropDownClosed.
            if (options.HasFlag(SelectValueOptions.Tag))
            {
                comboBox.Items.Add(Resources.SelectValue_SelectCommServiceTag);
            }

            if (options.HasFlag(SelectValueOptions.Variable))
            {
                comboBox.Items.Add(Resources.SelectValue_SelectCommServiceVariable);
            }

            if (options.HasFlag(SelectValueOptions.Resource))
            {
                comboBox.Items.Add(Resources.SelectValue_SelectResource);
            }

            if (options.HasFlag(SelectValueOptions.AlarmValues))
            {
                // Each ActiveEventDynamic member is turned into a DynamicValue, and the remaining
                // values are added as items.
                Enum.GetValues(typeof(ActiveEventDynamic))
                    .Cast<ActiveEventDynamic>()
                    .Select(DynamicValue.CreateActiveEventDynamic)
                    .SkipDefault()
                    .Execute(value => comboBox.Items.Add(value));
            }

            comboBox.DropDownClosed += ComboBoxDropDownClosed;
            comboBox.Leave += ComboBoxLeave;
        }

        /// <summary>
        /// Runs when focus leaves the box. A selected ValueItem or blank text is kept as it is;
        /// otherwise the typed text is parsed using the stored project. Text that ValueItem.Create
        /// can't parse is left untouched. An allowed value is selected later through BeginInvoke,
        /// after Leave has finished. A disallowed value produces a message and clears the box.
        /// </summary>
        private static void ComboBoxLeave(object sender, EventArgs e)
        {
            if (sender is not ComboBox combobox)
            {
                return;
            }

            if (combobox.SelectedItem is ValueItem)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(combobox.Text))
            {
                return;
            }

            var project = GetProject(combobox);
            var newValue = ValueItem.Create(combobox.Text, project);

            if (newValue == null)
            {
                return;
            }

            if (ControlHasOption(combobox, newValue))
            {
                combobox.BeginInvoke(new Action<ComboBox, ValueItem>(SetComboboxValue), combobox, newValue);
            }
            else
            {
                ShowMessageBoxValueTypeNotAllowed(combobox, newValue);
                combobox.SelectedItem = null;
                combobox.Text = null;
            }
        }

        /// <summary>
        /// Example: with options Tag | Variable and a typed number, the message lists the
        /// descriptions of Tag and Variable, each indented four spaces. Because All is itself an
        /// enum member, a box set to All also lists All's description alongside each single flag.
        /// </summary>
        private static void ShowMessageBoxValueTypeNotAllowed(Control combobox, ValueItem newValue)
        {
            var str = new StringBuilder();
            str.Append(newValue.DisplayName);
            str.AppendLine(@" values are not allowed");
            str.AppendLine(@"Allowed valuetypes are:");

            var options = GetOptions(combobox);

            foreach (var item in Enum.GetValues(typeof(SelectValueOptions))
                .OfType<SelectValueOptions>()
                .Where(enumVal => enumVal != SelectValueOptions.None)
                .Where(enumVal => options.HasFlag(enumVal))
                .Select(enumVal => enumVal.ToDescription()))
            {
                str.Append(@"    ");
                str.AppendLine(item);
            }

            MessageBox.Show(str.ToString(), @"Attention!");
        }

        /// <summary>
        /// Maps each ValueItem subtype to the flag that allows it, and returns true on the first
        /// match. A null control or null value gives false.
        /// </summary>
        private static bool ControlHasOption(Control combobox, ValueItem newValue)
        {
            if (combobox == null)
            {
                return false;
            }

            if (newValue == null)
            {
                return false;
            }

            var options = GetOptions(combobox);

            if (newValue is TagValue && options.HasFlag(SelectValueOptions.Tag))
            {
                return true;
            }

            if (newValue is VariableValue && options.HasFlag(SelectValueOptions.Variable))
            {
                return true;
            }

            if (newValue is ResourceValue && options.HasFlag(SelectValueOptions.Resource))
            {
                return true;
            }

            if (newValue is NumericValue && options.HasFlag(SelectValueOptions.Numeric))
            {
                return true;
            }

            if (newValue is DynamicValue && options.HasFlag(SelectValueOptions.AlarmValues))
            {
                return true;
            }

            return (newValue is StringValue) && options.HasFlag(SelectValueOptions.String);
        }

        /// <summary>
        /// Only the variable and resource entries open a dialog. Any other selection, such as the
        /// tag entry or a dynamic value, leaves newVal null and only writes a trace line.
        /// </summary>
        private static void ComboBoxDropDownClosed(object sender, EventArgs e)
        {
            if (sender is not ComboBox cbx)
            {
                return;
            }

            if (cbx.SelectedItem == null)
            {
                return;
            }

            ValueItem newVal = null;
            if (Resources.SelectValue_SelectCommServiceVariable.Equals(cbx.SelectedItem.ToString()))
            {
                newVal = ShowSelectVariableDlg(cbx.SelectedItem as VariableValue, GetProject(cbx));
            }
            else if (Resources.SelectValue_SelectResource.Equals(cbx.SelectedItem.ToString()))
            {
                newVal = ShowSelectResourceDlg(cbx.SelectedItem as ResourceValue,
                    Model.Instance.GetObjectPool(GetProject(cbx)));
            }

            if (newVal == null)
            {
                Trace.WriteLine(@"No value was selected in the dialog!");
                return;
            }
            // The selection is queued, so it is applied after the drop-down handling completes.
            cbx.BeginInvoke(new Action<ComboBox, ValueItem>(SetComboboxValue), new object[] { cbx, newVal });
        }

        /// <summary>
        /// Duplicates are judged by ToString text, so a value whose text matches an existing item
        /// is not added again. SelectedItem is then set to the passed object either way.
        /// </summary>
        internal static void SetComboboxValue(ComboBox combobox, ValueItem value)
        {
            if (combobox == null)
            {
                return;
            }

            if (value == null)
            {
                return;
            }

            if (!combobox.Items.OfType<object>().Any(item => item.ToString().Equals(value.ToString())))
            {
                combobox.Items.Add(value);
            }

            combobox.SelectedItem = value;
        }
    }
}
