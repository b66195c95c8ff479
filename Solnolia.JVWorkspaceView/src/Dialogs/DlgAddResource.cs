/*
 * Builds a small fixed dialog in code that collects one resource file name, either typed in or
 * chosen with an open-file dialog that starts in the project folder. Every change of the text
 * re-checks whether the copy option applies. OK validates the name before closing with NewFileName
 * set, while Cancel leaves NewFileName null.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.JVWorkspaceView.Dialogs
{
	/// <summary>
	/// Asks for the resource file to add to a project: a new file name, or an existing file picked with Browse.
	/// NewFileName may be relative to the project folder. Copying into the project folder is offered only for an
	/// existing file outside of it.
	/// </summary>
	public class DlgAddResource : Form
	{
		private readonly JVWorkspaceItemBase _workspaceItem;
		private readonly TextBox _textBoxFileName = new TextBox();
		/// <summary>
		/// Internal, so other code in the assembly can read its Checked state directly. It starts
		/// checked, and stays checked even while disabled.
		/// </summary>
		internal readonly CheckBox _checkEditCopyToProjectFolder = new CheckBox();

		public string NewFileName { get; private set; }

		public DlgAddResource(JVWorkspaceItemBase workspaceItem)
		{
			_workspaceItem = workspaceItem;
			var label = new Label { Text = "&File name:", AutoSize = true, Location = new Point(8, 15) };
			_textBoxFileName.SetBounds(80, 12, 290, 21);
			// Runs on every keystroke, and also when Browse fills the box.
			_textBoxFileName.TextChanged += (s, e) => UpdateCopyOption();
			var buttonBrowse = new Button { Text = "...", Bounds = new Rectangle(376, 11, 24, 23) };
			buttonBrowse.Click += ButtonBrowseClick;
			_checkEditCopyToProjectFolder.Text = "&Copy to project folder";
			_checkEditCopyToProjectFolder.AutoSize = true;
			_checkEditCopyToProjectFolder.Location = new Point(80, 40);
			_checkEditCopyToProjectFolder.Checked = true;
			var buttonOk = new Button { Text = "&OK", Bounds = new Rectangle(244, 70, 75, 23) };
			var buttonCancel = new Button { Text = "&Cancel", Bounds = new Rectangle(325, 70, 75, 23), DialogResult = DialogResult.Cancel };
			buttonOk.Click += BtnOkClick;
			Controls.AddRange(new Control[] { label, _textBoxFileName, buttonBrowse, _checkEditCopyToProjectFolder, buttonOk, buttonCancel });
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			ClientSize = new Size(412, 104);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Add Resource";
			// Called once so the check box starts disabled for the empty text.
			UpdateCopyOption();
		}

		/// <summary>
		/// A relative name is resolved against the project path, so the copy check sees the same
		/// file a relative NewFileName refers to.
		/// </summary>
		private string AbsolutePath(string fileName)
		{
			return JetFileUtils.MakeAbsolutePath(_workspaceItem.Project.ProjectPath, fileName);
		}

		private void UpdateCopyOption()
		{
			string fileName = _textBoxFileName.Text.Trim();
			bool enabled = false;
			// An empty name, or one with invalid path characters, skips the file checks and leaves
			// the option disabled.
			if (fileName.Length > 0 && fileName.IndexOfAny(Path.GetInvalidPathChars()) < 0)
			{
				string fullPath = AbsolutePath(fileName);
				// The option is enabled only for an existing file whose folder differs from the
				// project folder, compared case-insensitively after normalising. Example: for
				// project C:\P\ and file C:\P\a.jrc both sides are C:\P, so the option is
				// disabled; C:\Other\a.jrc enables it.
				enabled = File.Exists(fullPath) && !string.Equals(Path.GetFullPath(Path.GetDirectoryName(fullPath)),
					Path.GetFullPath(_workspaceItem.Project.ProjectPath).TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase);
			}
			_checkEditCopyToProjectFolder.Enabled = enabled;
		}

		private void ButtonBrowseClick(object sender, EventArgs e)
		{
			using (var fileDlg = new OpenFileDialog { Filter = ResFile.FILTER_JRC + "|All files (*.*)|*.*", CheckFileExists = true, InitialDirectory = _workspaceItem.Project.ProjectPath })
			{
				if (fileDlg.ShowDialog(this) == DialogResult.OK)
					_textBoxFileName.Text = fileDlg.FileName;
			}
		}

		private void BtnOkClick(object sender, EventArgs e)
		{
			string fileName = _textBoxFileName.Text.Trim();
			// Only the part before the extension is checked as a file name. The file does not have
			// to exist, so the name of a new file passes.
			if (fileName.Length == 0 || fileName.IndexOfAny(Path.GetInvalidPathChars()) > -1
				|| !JetFileUtils.IsValidFileName(Path.GetFileNameWithoutExtension(fileName)))
			{
				MessageBox.Show(this, "Please type in a valid file name.", JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// The trimmed text is returned as typed, relative or absolute.
			NewFileName = fileName;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
