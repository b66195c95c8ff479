using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.Configuration;

namespace Solnolia.Controls.Dialogs.DlgEditPoints
{
    /// <summary>
    /// Modal form around EditPointListUserControl; Points holds the edited list after OK.
    /// </summary>
    public class DlgEditPoints : StorableForm
    {
        private readonly EditPointListUserControl _editor = new EditPointListUserControl();

        public DlgEditPoints(BindingList<PointD> points, bool hasVectorDisplay)
        {
            var buttonOK = new Button { Text = "&OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(216, 326) };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(297, 326) };
            _editor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _editor.Location = new Point(12, 12);
            _editor.Size = new Size(360, 305);
            Controls.Add(_editor);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(384, 361);
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "Edit Points";

            _editor.IsVectorPlatform = hasVectorDisplay;
            _editor.Points = points;
        }

        public BindingList<PointD> Points
        {
            get { return _editor.Points; }
        }
    }
}
