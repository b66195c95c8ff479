using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.Controls.Dialogs
{
    /// <summary>
    /// Asks which dynamic a variable dropped on a screen object should get, out of the dynamics
    /// possible for that object; the default one is preselected.
    /// </summary>
    public class DlgAddVariableToComponent : Form
    {
        private readonly ListBox _listBoxDynamics = new ListBox { Location = new Point(12, 30), Size = new Size(260, 130) };

        public DlgAddVariableToComponent(VariableDnDHelper variableDnDHelper)
        {
            Controls.Add(new Label { Text = "Add the variable as:", Location = new Point(12, 12), AutoSize = true });
            Controls.Add(_listBoxDynamics);
            var buttonOK = new Button { Text = "&OK", DialogResult = DialogResult.OK, Location = new Point(116, 170) };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(197, 170) };
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(284, 205);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "Add Variable";

            foreach (DynamicType dynamic in variableDnDHelper.PossibleDynamics)
            {
                _listBoxDynamics.Items.Add(dynamic);
            }
            _listBoxDynamics.SelectedItem = variableDnDHelper.DefaultDynamic;
            _listBoxDynamics.DoubleClick += (s, e) => { if (_listBoxDynamics.SelectedItem != null) DialogResult = DialogResult.OK; };
        }

        /// <summary>
        /// None when nothing is selected.
        /// </summary>
        public DynamicType Selection
        {
            get { return _listBoxDynamics.SelectedItem is DynamicType dynamic ? dynamic : DynamicType.None; }
        }
    }
}
