using System.Drawing;
using System.Windows.Forms;
using Solnolia.Controls.Configuration;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.DynColorChangeLimits
{
    /// <summary>
    /// Modal form around DynColorChangeLimitsControl; ReturnValue is the edited limit list.
    /// </summary>
    public class DynColorChangeLimitsDialog : StorableForm
    {
        private readonly DynColorChangeLimitsControl _control;

        public DynColorChangeLimitsDialog(JVProjectItem project, JVFileItem mask, string currentValue)
        {
            _control = new DynColorChangeLimitsControl(project, mask, currentValue)
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Location = new Point(12, 12),
                Size = new Size(410, 255)
            };
            var buttonOK = new Button { Text = "&OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(266, 276) };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(347, 276) };
            Controls.Add(_control);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(434, 311);
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "Color Change Limits";
        }

        public string ReturnValue
        {
            get { return _control.ReturnValue; }
        }
    }
}
