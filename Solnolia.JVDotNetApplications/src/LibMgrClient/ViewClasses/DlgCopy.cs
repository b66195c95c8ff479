/*
 * Is a modal conflict dialog. The caller sets Target and Component, shows the form and then reads
 * Result. Each action button maps to a single or an all-remaining CopyAction, depending on the
 * check box.
 */
namespace Solnolia.JVDotNetApplications.LibMgrClient.ViewClasses
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;

    /// <summary>
    /// Asks what to do when a copied component's name already exists in the target: keep both,
    /// replace or skip, for this component or for all remaining ones.
    /// </summary>
    [ComVisible(false)]
    internal sealed class DlgCopy : Form
    {
        private Label _lblQuestion;
        private CheckBox _cbApplyToAll;
        private Button _btnKeepBoth;
        private Button _btnReplace;
        private Button _btnSkip;
        private Button _btnCancel;

        public JVLibComposite Target { get; set; }

        public JVLibComponent Component { get; set; }

        public CopyAction Result { get; private set; }

        public DlgCopy()
        {
            // Cancel is the default, so closing with Cancel, Escape or the window's close box
            // reports CopyAction.Cancel.
            Result = CopyAction.Cancel;
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The ?. operators keep a missing Component or Target from throwing; the name just
            // shows as empty.
            _lblQuestion.Text = string.Format("'{0}' already exists in '{1}'.{2}What do you want to do?",
                Component?.Name, Target?.Name, Environment.NewLine);
        }

        private void Choose(CopyAction single, CopyAction all)
        {
            // For example, Replace with the box checked gives ReplaceAll, and with it unchecked
            // gives ReplaceSingle.
            Result = _cbApplyToAll.Checked ? all : single;
            // Setting DialogResult closes the modal form.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Keep both is the accept button, so Enter chooses it. Cancel is the cancel button.
        /// </summary>
        private void InitializeComponent()
        {
            _lblQuestion = new Label();
            _cbApplyToAll = new CheckBox();
            _btnKeepBoth = new Button();
            _btnReplace = new Button();
            _btnSkip = new Button();
            _btnCancel = new Button();
            SuspendLayout();

            _lblQuestion.Location = new Point(12, 12);
            _lblQuestion.Size = new Size(400, 40);

            _cbApplyToAll.Location = new Point(12, 58);
            _cbApplyToAll.Size = new Size(400, 20);
            _cbApplyToAll.Text = "Do this for all remaining conflicts";

            _btnKeepBoth.Location = new Point(12, 88);
            _btnKeepBoth.Size = new Size(95, 23);
            _btnKeepBoth.Text = "Keep both";
            _btnKeepBoth.Click += (s, e) => Choose(CopyAction.SaveBothSingle, CopyAction.SaveBothAll);

            _btnReplace.Location = new Point(113, 88);
            _btnReplace.Size = new Size(95, 23);
            _btnReplace.Text = "Replace";
            _btnReplace.Click += (s, e) => Choose(CopyAction.ReplaceSingle, CopyAction.ReplaceAll);

            _btnSkip.Location = new Point(214, 88);
            _btnSkip.Size = new Size(95, 23);
            _btnSkip.Text = "Skip";
            _btnSkip.Click += (s, e) => Choose(CopyAction.DiscardSingle, CopyAction.DiscardAll);

            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.Location = new Point(315, 88);
            _btnCancel.Size = new Size(95, 23);
            _btnCancel.Text = "Cancel";

            AcceptButton = _btnKeepBoth;
            CancelButton = _btnCancel;
            ClientSize = new Size(424, 123);
            Controls.AddRange(new Control[] { _lblQuestion, _cbApplyToAll, _btnKeepBoth, _btnReplace, _btnSkip, _btnCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgCopy";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Copy components";
            ResumeLayout(false);
        }
    }
}
