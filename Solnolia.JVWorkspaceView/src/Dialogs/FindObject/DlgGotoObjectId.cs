/*
 * Builds a small fixed-size form in code with an ID text box, a Go to button and a Close button.
 * Each Go to copies the typed text into the FindObjectById criteria, marks the search as not
 * started and raises FindNext, so handlers read that object to run the search.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Solnolia.JVWorkspaceView.Dialogs.FindObject
{
	/// <summary>
	/// Modeless dialog to go to the tree item with a given object ID; each "Go to" raises FindNext.
	/// </summary>
	public class DlgGotoObjectId : Form
	{
		public event EventHandler FindNext;

		/// <summary>
		/// One instance lives as long as the dialog, and each click overwrites its ObjectID, so
		/// handlers always see the latest text.
		/// </summary>
		public JVFindObjectByID FindObjectById { get; } = new JVFindObjectByID();

		private readonly TextBox _textBoxObjectId = new TextBox();

		public DlgGotoObjectId()
		{
			var label = new Label { Text = "&Object ID:", AutoSize = true, Location = new Point(8, 15) };
			_textBoxObjectId.Location = new Point(80, 12);
			_textBoxObjectId.Size = new Size(180, 21);
			var buttonGoto = new Button { Text = "&Go to", Location = new Point(104, 44), Size = new Size(75, 23) };
			var buttonClose = new Button { Text = "&Close", Location = new Point(185, 44), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
			buttonGoto.Click += ButtonGotoClick;
			// Close is called directly so the button also closes the form when it is shown
			// modeless.
			buttonClose.Click += (s, e) => Close();
			Controls.AddRange(new Control[] { label, _textBoxObjectId, buttonGoto, buttonClose });
			AcceptButton = buttonGoto;
			CancelButton = buttonClose;
			ClientSize = new Size(272, 78);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Goto Object";
		}

		private void ButtonGotoClick(object sender, EventArgs e)
		{
			// Each click searches anew from the selected node, as in DlgFindObjectByName.
			FindObjectById.ObjectID = _textBoxObjectId.Text;
			FindObjectById.WasStartedOnce = false;
			FindNext?.Invoke(this, EventArgs.Empty);
		}
	}
}
