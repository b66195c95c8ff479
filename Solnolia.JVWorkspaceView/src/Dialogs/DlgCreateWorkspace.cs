/*
 * Collects a workspace name and a parent folder, the folder prefilled with the workspaces folder
 * from JetFileUtils. On OK it turns them into the path of a workspace file inside a folder of the
 * same name. Empty or invalid input and an existing workspace file keep the dialog open, and
 * FullPath is set only on success.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVWorkspaceView.Dialogs
{
	/// <summary>
	/// Asks for the name and location of a new workspace. FullPath is location\name\name plus the workspace extension,
	/// the layout NewProjectHelper uses for a new workspace folder.
	/// </summary>
	public class DlgCreateWorkspace : Form
	{
		private readonly TextBox _textBoxName = new TextBox();
		private readonly TextBox _textBoxLocation = new TextBox();

		public string FullPath { get; private set; }

		public DlgCreateWorkspace()
		{
			var labelName = new Label { Text = "&Name:", AutoSize = true, Location = new Point(8, 15) };
			var labelLocation = new Label { Text = "&Location:", AutoSize = true, Location = new Point(8, 44) };
			_textBoxName.SetBounds(80, 12, 290, 21);
			_textBoxLocation.SetBounds(80, 41, 260, 21);
			_textBoxLocation.Text = JetFileUtils.JVGetPath(FolderID.Workspaces);
			var buttonBrowse = new Button { Text = "...", Bounds = new Rectangle(346, 40, 24, 23) };
			var buttonOk = new Button { Text = "&OK", Bounds = new Rectangle(214, 76, 75, 23) };
			var buttonCancel = new Button { Text = "&Cancel", Bounds = new Rectangle(295, 76, 75, 23), DialogResult = DialogResult.Cancel };
			buttonBrowse.Click += ButtonBrowseClick;
			buttonOk.Click += BtnOkClick;
			Controls.AddRange(new Control[] { labelName, _textBoxName, labelLocation, _textBoxLocation, buttonBrowse, buttonOk, buttonCancel });
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			ClientSize = new Size(382, 110);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Create Workspace";
		}

		private void ButtonBrowseClick(object sender, EventArgs e)
		{
			// The folder browser starts at the typed location and lets the user create a new
			// folder.
			using (var folderBrowserDialog = new FolderBrowserDialog { SelectedPath = _textBoxLocation.Text, ShowNewFolderButton = true })
			{
				if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
					_textBoxLocation.Text = folderBrowserDialog.SelectedPath;
			}
		}

		private void BtnOkClick(object sender, EventArgs e)
		{
			string name = _textBoxName.Text.Trim();
			string location = _textBoxLocation.Text.Trim();
			// The name must be a valid file name because it is used as both folder name and file
			// name. The location only has to be free of invalid path characters; it does not have
			// to exist.
			if (name.Length == 0 || location.Length == 0 || !JetFileUtils.IsValidFileName(name)
				|| location.IndexOfAny(Path.GetInvalidPathChars()) > -1)
			{
				MessageBox.Show(this, Properties.Resources.DlgCreateWorkspace_btnOK_Click_Please_type_in_a_valid_name_, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			// Example: location C:\W and name Plant give C:\W\Plant\Plant followed by the
			// workspace extension.
			string fullPath = Path.Combine(location, name, name + ResFile.EXT_JVW);
			// Only the workspace file is checked. An existing folder of that name that does not
			// hold the file is accepted.
			if (File.Exists(fullPath))
			{
				MessageBox.Show(this, Properties.Resources.DlgCreateWorkspace_btnOK_Click_A_workspace_with_the_same_name_exists_already_, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			FullPath = fullPath;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
