/*
 * Edits code plane character ranges as a round trip through the callback sink. OnLoad reads the
 * sink's dialog parameter, parses it into a list of CodePlaneOfCharacterRange and initialises the
 * editor with it. A click on OK serialises whatever the editor now holds and writes it back
 * through SetDlgParam. Cancel writes nothing, so the sink keeps its old parameter. m_CallbackSink
 * must be set before the control loads.
 */
namespace Solnolia.JVDotNetApplications.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Solnolia.Common.DataTypes.JetViewSystem.ExtendedInputAttribute;
    using Solnolia.Controls.UserControls.CodePlaneOfCharacterRanges;
    using Solnolia.JVDotNetApplications.Dialogs.Base;

    /// <summary>
    /// Edits the characters an input accepts: character ranges per code plane. The dialog
    /// parameter is the code plane XML (CodePlaneOfCharacterRange); OK hands the edited XML back.
    /// </summary>
    [ComVisible(false)]
    public class DlgExtendedInputAttributeValidationMap : DlgUserControlBase
    {
        private UCCodePlaneOfCharacterRange _editor;
        private Button btnOK;
        private Button btnCancel;

        public DlgExtendedInputAttributeValidationMap()
        {
            // Anchored on all four sides, so the editor takes up all extra space when the dialog
            // grows while the buttons stay in the bottom-right corner.
            _editor = new UCCodePlaneOfCharacterRange
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Location = new Point(3, 3),
                Size = new Size(294, 262)
            };
            btnOK = new Button
            {
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                DialogResult = DialogResult.OK,
                Location = new Point(141, 271),
                Size = new Size(75, 23),
                Text = "OK"
            };
            // The result is written only from this handler, so only OK changes the sink's
            // parameter.
            btnOK.Click += BtnOKClick;
            btnCancel = new Button
            {
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                DialogResult = DialogResult.Cancel,
                Location = new Point(222, 271),
                Size = new Size(75, 23),
                Text = "Cancel"
            };
            Controls.AddRange(new Control[] { _editor, btnOK, btnCancel });
            // The minimum size stops the editor from shrinking below a usable area.
            MinimumSize = new Size(300, 200);
            Size = new Size(300, 297);
        }

        public override IButtonControl OKButton
        {
            get { return btnOK; }
        }

        public override IButtonControl CancelButton
        {
            get { return btnCancel; }
        }

        public override string Text
        {
            get { return "Valid characters"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Throws before base.OnLoad, so the Load event is never raised for a dialog without a
            // sink.
            if (m_CallbackSink == null)
            {
                throw new ApplicationException("DlgExtendedInputAttributeValidationMap: Cannot open dialog with no Sink");
            }

            string param = m_CallbackSink.GetDlgParam();
            // A null or empty parameter becomes an empty list instead of being parsed, so a new
            // input starts with no ranges.
            _editor.Init(string.IsNullOrEmpty(param) ? new List<CodePlaneOfCharacterRange>() : CodePlaneOfCharacterRange.ParseXml(param));

            // Called last, so any Load handler already sees the filled editor.
            base.OnLoad(e);
        }

        private void BtnOKClick(object sender, EventArgs e)
        {
            // Serialises the editor's current ranges, not the ones loaded in OnLoad.
            m_CallbackSink.SetDlgParam(CodePlaneOfCharacterRange.ToXmlString(_editor.GetCodePlaneOfCharRanges()));
        }
    }
}
