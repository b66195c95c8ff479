using System;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Controls.Configuration;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter
{
    /// <summary>
    /// Asks for the single parameter of a command through ParameterControl and builds
    /// Command(value).
    /// </summary>
    public class SelectParamDlg : StorableForm
    {
        private readonly Button _buttonOK = new Button { Text = "&OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
        private readonly Button _buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

        public SelectParamDlg()
        {
            Controls.Add(_buttonOK);
            Controls.Add(_buttonCancel);
            AcceptButton = _buttonOK;
            CancelButton = _buttonCancel;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
        }

        /// <summary>
        /// A control implementing IParameter; it is placed on the form when it loads.
        /// </summary>
        public IParameter ParameterControl { get; set; }

        /// <summary>
        /// The value of the command line being edited, used while the control has none.
        /// </summary>
        public object LastValue { get; set; }

        /// <summary>
        /// The command line being edited; its name is kept for the result.
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// The first parameter of a command line without spaces and quotes, or an empty string.
        /// </summary>
        public static string ParseFirstParam(string command)
        {
            string[] parameters = MacroParameterDialogBase.SplitParameters(command ?? string.Empty);
            return parameters.Length > 0 ? parameters[0] : string.Empty;
        }

        public object GetCommand()
        {
            string command = Command ?? string.Empty;
            int open = command.IndexOf('(');
            string name = (open >= 0 ? command.Substring(0, open) : command).Trim();
            object value = ParameterControl != null && ParameterControl.Value != null ? ParameterControl.Value : LastValue;
            return name + "(" + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) + ")";
        }

        protected override void OnLoad(EventArgs e)
        {
            var control = ParameterControl as Control;
            Size size = ParameterControl != null ? ParameterControl.PreferedSize : new Size(200, 27);
            if (control != null)
            {
                if (ParameterControl.Value == null)
                {
                    ParameterControl.Value = LastValue;
                }
                control.Location = new Point(12, 12);
                control.Size = size;
                control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                Controls.Add(control);
                Text = ParameterControl.ParameterName;
            }
            ClientSize = new Size(Math.Max(size.Width + 24, 190), size.Height + 58);
            _buttonOK.Location = new Point(ClientSize.Width - 174, size.Height + 23);
            _buttonCancel.Location = new Point(ClientSize.Width - 93, size.Height + 23);
            base.OnLoad(e);
        }
    }
}
