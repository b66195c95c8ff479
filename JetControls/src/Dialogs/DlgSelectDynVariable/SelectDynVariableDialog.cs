using System.Drawing;
using System.Windows.Forms;
using Solnolia.Controls.Configuration;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.DlgSelectDynVariable
{
    /// <summary>
    /// Modal form around SelectDynVariableUserControl; ReturnValue is the chosen "id - name".
    /// </summary>
    public class SelectDynVariableDialog : StorableForm
    {
        private readonly SelectDynVariableUserControl _control;

        public SelectDynVariableDialog(JVProjectItem project, JVFileItem mask, string currentValue)
        {
            _control = new SelectDynVariableUserControl(project, mask, currentValue, false)
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Location = new Point(12, 12),
                Size = new Size(260, 260)
            };
            var buttonOK = new Button { Text = "&OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(116, 281) };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(197, 281) };
            Controls.Add(_control);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(284, 316);
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "Select Variable";
        }

        public string ReturnValue
        {
            get { return _control.RetDialogParam; }
        }
    }
}
