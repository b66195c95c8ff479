/*
 * Edits an image-file property: the path box holds the value and the picture shows a preview, with
 * resolution and file-size labels below. A path arrives from Init, the browse dialog, typing
 * (applied on validation) or a paste, and each one is checked by FileValidator.IsValidBitmapFile,
 * whose invalidChars text becomes the picture's NullText. Enter in either control raises Ok, which
 * may first copy the image into the project and rewrite the path. Init must run before use because
 * it sets the read-only state and the project guid that OnOk reads.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.Components.Imaging;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.JVWorkspaceModel;
using DevExpress.XtraEditors;
namespace Solnolia.Controls.UserControls.CustomProperty.Image
{
    public partial class UCEditImage : UserControl, IUCEditCustomProperty
    {
        /// <summary>
        /// Set by Init and read only by OnOk to find the project file's folder.
        /// </summary>
        private Guid _projectGuid;
        private const string ResolutionFormatString = "Resolution: {0}x{1}";
        private const string SizeFormatString = "Filesize: {0:F2} {1}";
        /// <summary>
        /// 1024 * 1024; UpdateImageInfo uses it, and the literal 1024, as thresholds for the size
        /// unit.
        /// </summary>
        private const long BytesPerMegabyte = 1048576;

        public UCEditImage()
        {
            InitializeComponent();
            // Set after InitializeComponent, which creates the dialog.
            _openFileDialog.Filter = FileExtensionFilters.GetBitmapFilterString();
        }

        /// <summary>
        /// The path box text, not the picture's FileName; PictureEditImageChanged copies the
        /// FileName into the box so the two normally agree.
        /// </summary>
        public string Result
        {
            get
            {
                return _buttonEditPath.Text;
            }
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Called by the host before showing the control; labels are cleared first so values from
        /// an earlier property do not remain.
        /// </summary>
        public void Init(object instance, bool isReadOnly, bool disableCopyAndPaste, Guid projectGuid)
        {
            IsReadOnly = isReadOnly;
            this._projectGuid = projectGuid;

            _labelControlResolution.Text = string.Empty;
            _labelControlSize.Text = string.Empty;

            // A null value gives an empty path; other non-string values leave the controls
            // untouched apart from the cleared labels.
            var propertyValue = instance as string;
            if (propertyValue != null || instance == null) Init(propertyValue ?? string.Empty);
        }

        public event EventHandler<EventArgs> Ok;

        private void CopyToClipboard()
        {
            // Clipboard.SetText throws on a null or empty string, so an empty path copies nothing.
            if (string.IsNullOrEmpty(Result))
            {
                return;
            }

            Clipboard.SetText(Result);
        }

        /// <summary>
        /// Empties the picture and path box even when there was no text to copy; does nothing when
        /// read-only.
        /// </summary>
        private void CutToClipboard()
        {
            if (IsReadOnly)
            {
                return;
            }

            if (!string.IsNullOrEmpty(Result))
            {
                Clipboard.SetText(Result);
            }

            _pictureEdit.FileName = string.Empty;
            _pictureEdit.Image = null;
            _buttonEditPath.Text = string.Empty;
        }

        /// <summary>
        /// The clipboard text is treated as a file path; the key handler then calls
        /// PictureEditImageChanged, which copies the resulting FileName (empty on failure) into the
        /// path box.
        /// </summary>
        private void PasteFromClipboard()
        {
            if (IsReadOnly || !Clipboard.ContainsText())
            {
                return;
            }

            var filePath = Clipboard.GetData(DataFormats.UnicodeText) as string;
            var invalidChars = string.Empty;
            if (!FileValidator.IsValidBitmapFile(filePath, ref invalidChars))
            {
                _pictureEdit.FileName = string.Empty;
                _pictureEdit.Image = null;
                _pictureEdit.Properties.NullText = invalidChars;
                return;
            }

            _pictureEdit.Properties.NullText = invalidChars;
            if (filePath != null) _pictureEdit.Image = System.Drawing.Image.FromFile(filePath);
            _pictureEdit.FileName = filePath;
            UpdateImageInfo(filePath);
        }

        /// <summary>
        /// Only the first line of a multi-line value is used: "a.png\r\nb.png" splits into two
        /// entries and only "a.png" is loaded.
        /// </summary>
        private void Init(string propertyValue)
        {
            var images = propertyValue.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            if (images.Length == 0 || images[0] == null)
            {
                _pictureEdit.Image = null;
                _pictureEdit.FileName = string.Empty;
                _buttonEditPath.Text = string.Empty;
                _pictureEdit.Properties.ReadOnly = IsReadOnly;
                _buttonEditPath.Properties.ReadOnly = IsReadOnly;
                _buttonEditPath.Properties.Buttons[0].Enabled = !IsReadOnly;
                return;
            }

            var invalidChars = string.Empty;

            // On failure the picture is cleared but the path box still ends up showing the
            // rejected text, since the assignment further down runs on both branches.
            if (!FileValidator.IsValidBitmapFile(images[0], ref invalidChars))
            {
                _pictureEdit.Image = null;
                _pictureEdit.FileName = string.Empty;
                _buttonEditPath.Text = string.Empty;
                _pictureEdit.Properties.NullText = invalidChars;
            }
            else
            {
                _pictureEdit.Properties.NullText = invalidChars;
                _pictureEdit.Image = System.Drawing.Image.FromFile(images[0]);
            }

            // Re-validates the path; for an invalid one this clears the labels.
            UpdateImageInfo(images[0]);

            _pictureEdit.Properties.ReadOnly = IsReadOnly;
            _buttonEditPath.Text = images[0];
            _buttonEditPath.Properties.ReadOnly = IsReadOnly;
            _buttonEditPath.Properties.Buttons[0].Enabled = !IsReadOnly;
        }

        /// <summary>
        /// Nothing is copied when no one listens to Ok.
        /// </summary>
        private void OnOk(EventArgs args)
        {
            var handler = this.Ok;
            if (handler == null)
                return;

            string imagesPath;
            // When copying is enabled, imagesPath is combined with the project file's folder, e.g.
            // project "C:\p\a.prj" and "Images" give "C:\p\Images"; the path box is overwritten
            // with the returned path before the handler runs, so Result reports it.
            if (Model.Instance.ComSink.IsCopyImagesToLocalProjectEnabled(out imagesPath))
            {
                var ioFile = Model.Instance.GetProjectPath(this._projectGuid);
                var folder = Path.GetDirectoryName(ioFile);

                // Sometimes, not always the folder is set to null
                if (folder != null)
                {
                    var imageContainerPath = Path.Combine(folder, imagesPath);
                    var copyImageFile = new CopyImagesToLocalProject();

                    _buttonEditPath.Text =
                        copyImageFile.CopyImagesToLocalPath(imageContainerPath, _buttonEditPath.Text);
                }
            }
            handler(this, args);
        }

        /// <summary>
        /// Labels stay as they were when the path is valid but no image is loaded.
        /// </summary>
        private void UpdateImageInfo(string imagePath)
        {
            string invalidChars = string.Empty;
            if (!FileValidator.IsValidBitmapFile(imagePath, ref invalidChars))
            {
                _labelControlResolution.Text = string.Empty;
                _labelControlSize.Text = string.Empty;
                _pictureEdit.Properties.NullText = invalidChars;
                return;
            }

            if (_pictureEdit.Image == null)
            {
                return;
            }

            _pictureEdit.Properties.NullText = invalidChars;

            // PhysicalDimension gives width and height in pixels for bitmaps.
            var imageSize = _pictureEdit.Image.PhysicalDimension;
            _labelControlResolution.Text = string.Format(ResolutionFormatString, imageSize.Width, imageSize.Height);
            var fileInfo = new FileInfo(imagePath);
            // Units follow strict greater-than tests, formatted with the current culture:
            // 2,621,440 bytes give "Filesize: 2.50 MB", 1,500 give "Filesize: 1.46 KB", exactly
            // 1,024 gives "Filesize: 1024.00 Bytes".
            if (fileInfo.Length > BytesPerMegabyte)
            {
                _labelControlSize.Text = string.Format(SizeFormatString, fileInfo.Length / (float)BytesPerMegabyte, "MB");
            }
            else if (fileInfo.Length > 1024)
            {
                _labelControlSize.Text = string.Format(SizeFormatString, fileInfo.Length / 1024f, "KB");
            }
            else
            {
                _labelControlSize.Text = string.Format(SizeFormatString, fileInfo.Length, "Bytes");
            }
        }

        private void HandleKeyUpEvent(object sender, KeyEventArgs e)
        {
            // KeyData must match exactly, so Ctrl+Shift+C falls through unhandled.
            switch (e.KeyData)
            {
                case Keys.C | Keys.Control:
                    CopyToClipboard();
                    e.Handled = true;
                    break;
                case Keys.X | Keys.Control:
                    CutToClipboard();
                    e.Handled = true;
                    break;
                case Keys.V | Keys.Control:
                    PasteFromClipboard();
                    // Brings the path box and labels in line with what the paste left in the
                    // picture.
                    PictureEditImageChanged(sender, e);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Keeps the path box in step with the picture's FileName, clearing it when the picture has
        /// none.
        /// </summary>
        private void PictureEditImageChanged(object sender, EventArgs e)
        {
            _buttonEditPath.Text = _pictureEdit.FileName;
            UpdateImageInfo(_pictureEdit.FileName);
        }

        private void PictureEditKeyPress(object sender, KeyPressEventArgs e)
        {
            // The Enter key produces '\r', code 13, which equals Keys.Return after the cast.
            var key = (Keys)e.KeyChar;
            if (key == Keys.Return)
            {
                OnOk(new EventArgs());
                e.Handled = true;
            }
        }

        private void PictureEditKeyUp(object sender, KeyEventArgs e)
        {
            HandleKeyUpEvent(sender, e);
        }

        /// <summary>
        /// Only the dialog's FileName is loaded, even though the dialog allows multiple selection.
        /// </summary>
        private void ButtonEditPathPropertiesButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (_openFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            var invalidChars = string.Empty;
            if (!FileValidator.IsValidBitmapFile(_openFileDialog.FileName, ref invalidChars))
            {
                _pictureEdit.FileName = string.Empty;
                _pictureEdit.Image = null;
                _pictureEdit.Properties.NullText = invalidChars;
                return;
            }
            _pictureEdit.Properties.NullText = invalidChars;

            // FileName is set before Image so that an ImageChanged raised by the image assignment
            // copies the new name into the path box.
            _pictureEdit.FileName = _openFileDialog.FileName;
            _pictureEdit.Image = System.Drawing.Image.FromFile(_openFileDialog.FileName);
            UpdateImageInfo(_openFileDialog.FileName);
        }

        private void ButtonEditPathKeyPress(object sender, KeyPressEventArgs e)
        {
            var key = (Keys)e.KeyChar;
            if (key == Keys.Return)
            {
                e.Handled = true;
                OnOk(new EventArgs());
            }
        }

        /// <summary>
        /// Runs when the path box loses focus after an edit, or on Enter because ValidateOnEnterKey
        /// is set; a typed path is only loaded here.
        /// </summary>
        private void ButtonEditPathValidated(object sender, EventArgs e)
        {
            var buttonEdit = sender as ButtonEdit;
            if (buttonEdit == null)
                return;

            var invalidChars = string.Empty;
            if (!FileValidator.IsValidBitmapFile(buttonEdit.Text, ref invalidChars))
            {
                _pictureEdit.FileName = string.Empty;
                _pictureEdit.Image = null;
                _pictureEdit.Properties.NullText = invalidChars;
                return;
            }

            _pictureEdit.Properties.NullText = invalidChars;
            _pictureEdit.FileName = buttonEdit.Text;
            _pictureEdit.Image = System.Drawing.Image.FromFile(buttonEdit.Text);
            UpdateImageInfo(buttonEdit.Text);
        }

        private void ButtonEditPathKeyUp(object sender, KeyEventArgs e)
        {
            HandleKeyUpEvent(sender, e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // This exact key combination opens the browse dialog through the box's single editor
            // button.
            if (keyData == (Keys.Alt | Keys.Space | Keys.Back))
            {
                _buttonEditPath.PerformClick(_buttonEditPath.Properties.Buttons[0]);
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }
    }
}
