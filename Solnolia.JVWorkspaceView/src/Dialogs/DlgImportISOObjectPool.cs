/*
 * Extends the add-ISO-project dialog with a row for the object pool file and a renumber option,
 * growing the form and shrinking its list to make room. Callers read the values back through
 * ISOObjectpoolFullFileName and RenumberObjectsAfterImport. Closing with OK is refused until the
 * path names an existing file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVWorkspaceView.Dialogs
{
	/// <summary>
	/// The add-project dialog with the ISO object pool file to import into the new project and whether its objects
	/// are renumbered (JVWorkspaceController.ImportISOObjectFile).
	/// </summary>
	public class DlgImportISOObjectPool : DlgAddISOProject
	{
		private readonly TextBox _textBoxISOFile = new TextBox();
		private readonly CheckBox _checkBoxRenumber = new CheckBox();

		public DlgImportISOObjectPool()
		{
			// The platform list gives up 60 pixels of the grown form to the ISO file row below it.
			ClientSize = new Size(ClientSize.Width, ClientSize.Height + 60);
			// Only ListBoxes placed directly on the form are shrunk. Each loses the 60 pixels the
			// form gained, so the base layout below them keeps its place.
			foreach (Control control in Controls)
			{
				if (control is ListBox)
					control.Height -= 60;
			}

			// Bottom anchoring keeps the new row at the bottom edge when the form is resized, and
			// the text box also stretches with the right edge.
			const AnchorStyles anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			var label = new Label { Text = "ISO Object pool:", AutoSize = true, Location = new Point(7, 153), Anchor = anchor };
			_textBoxISOFile.SetBounds(100, 150, 380, 21);
			_textBoxISOFile.Anchor = anchor | AnchorStyles.Right;
			var buttonBrowse = new Button { Text = "...", Bounds = new Rectangle(486, 149, 25, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			buttonBrowse.Click += ButtonBrowseISOfileClick;
			_checkBoxRenumber.Text = "&Renumber objects after import";
			_checkBoxRenumber.AutoSize = true;
			_checkBoxRenumber.Location = new Point(100, 176);
			_checkBoxRenumber.Anchor = anchor;
			Controls.AddRange(new Control[] { label, _textBoxISOFile, buttonBrowse, _checkBoxRenumber });
			Text = "Import ISO Object pool";
		}

		public string ISOObjectpoolFullFileName
		{
			// Trimmed on read, so surrounding spaces do not break the empty and File.Exists
			// checks.
			get { return _textBoxISOFile.Text.Trim(); }
			set { _textBoxISOFile.Text = value; }
		}

		public bool RenumberObjectsAfterImport
		{
			get { return _checkBoxRenumber.Checked; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Runs after base.OnLoad, so this default display name is the last value assigned
			// during loading.
			DisplayName = Properties.Resources.DlgImportISOObjectPool_Default_Display_name;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// An OK without an existing pool file keeps the dialog open.
			if (DialogResult == DialogResult.OK)
			{
				string message = null;
				// An empty path and a missing file get different messages. The check runs again on
				// every OK.
				if (string.IsNullOrEmpty(ISOObjectpoolFullFileName))
					message = Properties.Resources.DlgImportISOObjectPool_Add_MessageBox_Please_select_an_ISO_Object_pool;
				else if (!File.Exists(ISOObjectpoolFullFileName))
					message = Properties.Resources.DlgImportISOObjectPool_Add_MessageBox_ISO_Object_pool_doesn_t_exist_;
				if (message != null)
				{
					MessageBox.Show(this, message, Properties.Resources.DlgImportISOObjectPool_BtnAddClick_, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					// Cancelling the close keeps the form open with the user's input intact.
					e.Cancel = true;
				}
			}
			base.OnFormClosing(e);
		}

		private void ButtonBrowseISOfileClick(object sender, EventArgs e)
		{
			// Unlike DlgAddResource, this browse sets no initial directory.
			using (var fileDlg = new OpenFileDialog { Title = Properties.Resources.DlgImportISOObjectPool_buttonBrowseISOfile_Title_Open_ISO_Object_pool, Filter = ResFile.FILTER_IOP, CheckFileExists = true })
			{
				if (fileDlg.ShowDialog(this) == DialogResult.OK)
					ISOObjectpoolFullFileName = fileDlg.FileName;
			}
		}
	}
}
