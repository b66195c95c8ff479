/*
 * Builds a fixed-size placeholder dialog in code: an icon, a notice label and one OK button. The
 * base dialog class gets that button through OKButton and the fixed title through Text. There is
 * no cancel button and no dialog parameter, so closing it changes nothing.
 */
namespace Solnolia.JVDotNetApplications.Dialogs.Base
{
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Solnolia.JVDotNetApplications.Properties;

    /// <summary>
    /// Placeholder shown for the dialog type "Baustelle": the dialog is still under construction.
    /// </summary>
    [ComVisible(false)]
    public class DlgUCBaustelle : DlgUserControlBase
    {
        private Button btnOK;

        public DlgUCBaustelle()
        {
            var picture = new PictureBox
            {
                Image = Resources.baustelle,
                Location = new Point(3, 3),
                Size = new Size(64, 64),
                SizeMode = PictureBoxSizeMode.Zoom
            };
            var lblInfo = new Label
            {
                Location = new Point(70, 3),
                Size = new Size(150, 64),
                Text = "This dialog is under construction.",
                TextAlign = ContentAlignment.MiddleCenter
            };
            // DialogResult.OK makes a click close the hosting modal form with OK. Anchoring to the
            // bottom-right keeps the button in that corner when the dialog is resized.
            btnOK = new Button
            {
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                DialogResult = DialogResult.OK,
                Location = new Point(145, 79),
                Size = new Size(75, 23),
                Text = "OK"
            };
            Controls.AddRange(new Control[] { picture, lblInfo, btnOK });
            // Sized so the button fits: 145 + 75 = 220 wide and 79 + 23 = 102 high, inside 223 ×
            // 105.
            Size = new Size(223, 105);
        }

        public override IButtonControl OKButton
        {
            get { return btnOK; }
        }

        public override string Text
        {
            get { return "Under construction"; }
        }
    }
}
