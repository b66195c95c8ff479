/*
 * Lets the user pick, type or paste the path of an SVG file and shows a preview with its file
 * size. Init stores the read-only flag and project id, then shows the starting value. RenderSvg
 * resets and refills the preview and size label whenever the path changes through Init, cut, paste
 * or the file dialog. Enter in either control goes through OnOk, which may first copy the file
 * into a project folder and swap in the copy's path. Ctrl+C, Ctrl+X and Ctrl+V in either control
 * are routed through one shared key handler.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Solnolia.Common.Components.Imaging;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Controls.DevExpressExtensions.XtraEditors;
using Solnolia.JVWorkspaceModel;
using IContainer = System.ComponentModel.IContainer;

namespace Solnolia.Controls.UserControls.CustomProperty.SVG
{
    /// <summary>
    /// Dialog editor for an SVG path property. Result is the path text, and Ok is raised on Enter.
    /// The picked image may first be copied into the project folder.
    /// </summary>
    public class UCEditSvg : UserControl, IUCEditCustomProperty
    {
        /// <summary>
        /// F2 prints two decimals and the second argument is the unit, so 2048 bytes becomes
        /// "Filesize: 2.00 KB".
        /// </summary>
        private const string SizeFormatString = "Filesize: {0:F2} {1}";
        /// <summary>
        /// Set only by Init and read only by OnOk to find the project file's directory.
        /// </summary>
        private Guid _projectGuid;
        private IContainer components;
        private OpenFileDialog _openFileDialog;
        private LabelControl _labelControlSize;
        private ButtonEdit _buttonEditPath;
        private JVPictureEdit _svgImage;

        #region Interface members

        public UCEditSvg()
        {
            InitializeComponent();

            // Set after InitializeComponent, so it replaces the filter string the designer
            // assigns.
            _openFileDialog.Filter = FileExtensionFilters.GetVectorGraphicsFilterString();
        }

        public string Result
        {
            // Reads the live text, so it includes typed edits and the path that OnOk substitutes
            // after copying.
            get { return _buttonEditPath.Text; }
        }

        /// <summary>
        /// Set only through Init. It blocks cut and paste, and Init(string) applies it to both
        /// controls and the browse button.
        /// </summary>
        public bool IsReadOnly { get; private set; }
       
        public void Init(object instance, bool isReadOnly, bool disableCopyAndPaste, Guid projectGuid)
        {
            IsReadOnly = isReadOnly;
            _projectGuid = projectGuid;
            // Cleared before the type check, so an instance that is neither string nor null still
            // empties the size label.
            _labelControlSize.Text = string.Empty;
            // A null value gives an empty path; any other value that is not a string leaves the
            // controls untouched, including the read-only settings applied in Init(string).
            var propertyValue = instance as string;
            if (propertyValue != null || instance == null)
            {
                Init(propertyValue);
            }
        }

        public event EventHandler<EventArgs> Ok;
        #endregion
        private void CopyToClipboard()
        {
            if (!string.IsNullOrEmpty(Result))
                Clipboard.SetText(Result);
        }
        private void CutToClipboard()
        {
            // Copy still works in read-only mode, but cut and paste do nothing.
            if (IsReadOnly)
            {
                return;
            }
            if (!string.IsNullOrEmpty(Result))
                Clipboard.SetText(Result);

            // RenderSvg with an empty path clears both the preview and the size label before the
            // text is emptied.
            RenderSvg(string.Empty);
            _buttonEditPath.Text = string.Empty;
        }

        private void PasteFromClipboard()
        {
            if (IsReadOnly || !Clipboard.ContainsText())
            {
                return;
            }

            // The text may not convert to a string, so filePath can be null; it is passed to the
            // validator without a check.
            var filePath = Clipboard.GetData(DataFormats.UnicodeText) as string;
            var message = string.Empty;
            // Paste shows a validation failure only as the picture's empty text; the path box
            // then keeps its old text.
            _svgImage.Properties.NullText = string.Empty;
            if (!FileValidator.IsValidVectorGraphicsFile(filePath, ref message))
            {
                _svgImage.Properties.NullText = message;
                return;
            }

            // The preview is rendered before the text changes, so a pasted path that passes
            // validation but is not in the cache shows no image and no size.
            RenderSvg(filePath);
            _buttonEditPath.Text = filePath;
        }

        private void Init(string propertyValue)
        {
            if (propertyValue == null)
            {
                propertyValue = string.Empty;
            }

            RenderSvg(propertyValue);

            _svgImage.Properties.ReadOnly = IsReadOnly;
            _buttonEditPath.Text = propertyValue;
            _buttonEditPath.Properties.ReadOnly = IsReadOnly;
            // The path box has a single button, added in InitializeComponent, which opens the file
            // dialog; disabling it blocks browsing in read-only mode.
            _buttonEditPath.Properties.Buttons[0].Enabled = !IsReadOnly;
        }

        private void RenderSvg(string sSvgFile)
        {
            _svgImage.Image        = null;
            _labelControlSize.Text = string.Empty;
            
            // Every early return leaves the preview and size label cleared, because both are reset
            // above before the checks.
            if (string.IsNullOrEmpty(sSvgFile) ||
                !File.Exists(sSvgFile))
            {
                return;
            }

            // A path that exists but has no valid cache entry also stops here, so it still shows
            // no preview and no size.
            var svgCacheItem = SVGCacheMgr.Get(sSvgFile);
           
            if (svgCacheItem == null ||
                !svgCacheItem.IsValid)
            {
                return;
            }

            // Uses the same thresholds as UCSvgAndPath. Exactly 1048576 bytes shows as 1024.00 KB.
            if (svgCacheItem.FileInfo.Length > 1048576)
            {
                // Dividing by a float keeps the fraction, so 3,145,728 bytes shows as 3.00 MB.
                _labelControlSize.Text = string.Format(SizeFormatString, svgCacheItem.FileInfo.Length / 1048576f, "MB");
            }
            else if (svgCacheItem.FileInfo.Length > 1024)
            {
                // For example, 1536 bytes shows as 1.50 KB.
                _labelControlSize.Text = string.Format(SizeFormatString, svgCacheItem.FileInfo.Length / 1024f, "KB");
            }
            else
            {
                // The length is passed unscaled but still formatted with F2, so 800 bytes shows as
                // "Filesize: 800.00 Bytes".
                _labelControlSize.Text = string.Format(SizeFormatString, svgCacheItem.FileInfo.Length, "Bytes");
            }

            // The image is set only after the size label, and only for a valid cache entry.
            _svgImage.Image = svgCacheItem.Image;
        }

        private void ButtonEditPathKeyPress(object sender, KeyPressEventArgs e)
        {
            // The character is cast to Keys so that '\r' (13) matches Keys.Return.
            var ch = (Keys) e.KeyChar;
            if (ch == Keys.Return)
            {
                // Marking the key as handled keeps the Enter character out of the path box.
                e.Handled = true;
                OnOk(new EventArgs());
            }
        }

        private void OnOk(EventArgs args)
        {
            // With no subscriber, Ok is not raised and no image is copied into the project.
            var handler = Ok;
            if (handler == null)
            {
                return;
            }

            // The setting and folder are read on each Ok, so a change in the setting takes effect
            // on the next Enter.
            var copyImageToLocalProjectIsEnabled = JVWorkspaceModel.Model.Instance.ComSink.IsCopyImagesToLocalProjectEnabled(out var copyImageFolder);
          
            if (copyImageToLocalProjectIsEnabled)
            {
                // The path text is replaced with the copier's result before handlers run, so
                // Result already holds the path of the local copy when Ok is raised.
                var projectDir = Path.GetDirectoryName(Model.Instance.GetProjectPath(_projectGuid));
                // GetDirectoryName gives null for a root path. Then nothing is copied and the
                // typed path is passed on unchanged.
                if (projectDir != null)
                {
                    // The configured folder is taken as relative to the directory of the project
                    // file.
                    copyImageFolder                          = Path.Combine(projectDir, copyImageFolder);
                    var copier                               = new CopyImagesToLocalProject();
                    _buttonEditPath.Text = copier.CopyImagesToLocalPath(copyImageFolder, _buttonEditPath.Text);
                }
            }
            // The handler was captured before the copy, so it runs even if a subscriber leaves
            // while the copy is made.
            handler(this, args);
        }

        [SuppressMessage("ReSharper", "RedundantArgumentDefaultValue")]
        private void ButtonEditPathKeyUp(object sender, KeyEventArgs e)
        {
            HandleKeyUpEvent(sender, e);
        }

        private void HandleKeyUpEvent(object sender, KeyEventArgs e)
        {
            // KeyData includes every modifier, so only the exact combinations match; Ctrl+Shift+C
            // falls through and stays unhandled.
            switch (e.KeyData)
            {
                case Keys.Control | Keys.C:
                    CopyToClipboard();
                    e.Handled = true;
                    break;
                case Keys.Control | Keys.X:
                    CutToClipboard();
                    e.Handled = true;
                    break;
                case Keys.Control | Keys.V:
                    PasteFromClipboard();
                    e.Handled = true;
                    break;
            }
        }    
        
        private void ButtonEditPathPropertiesButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The same folders instance supplies the start folder and later stores the folder of
            // the accepted file.
            var folders = new JetSpecialFolder();
            // The dialog opens in the last folder used. That folder is updated only after a file
            // passes validation.
            _openFileDialog.InitialDirectory = folders.GetActualFolder();
            if (_openFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            string? errorMessage = null;
            // A file that fails validation is ignored with no message shown, and the current path
            // is left unchanged.
            if (!FileValidator.IsValidVectorGraphicsFile(_openFileDialog.FileName, ref errorMessage))
            {
                return;
            }
           
            folders.SetActualFolder(Path.GetDirectoryName(_openFileDialog.FileName), true);
            // The path is set before rendering. RenderSvg reads only its argument, so the order
            // does not affect the preview.
            _buttonEditPath.Text = _openFileDialog.FileName;
            RenderSvg(_openFileDialog.FileName);
        }

        private void SvgImageKeyPress(object sender, KeyPressEventArgs e)
        {
            // Same Enter handling as the path box, so Enter in the preview also raises Ok.
            var ch = (Keys) e.KeyChar;
            if (ch == Keys.Return)
            {
                OnOk(new EventArgs());
                e.Handled = true;
            }
        }

        private void SvgImageKeyUp(object sender, KeyEventArgs e)
        {
            HandleKeyUpEvent(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Only when disposing managed resources; base.Dispose then disposes the child
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Places the preview on top, the path box below it and the size label at the bottom. It
        /// wires KeyPress to the Enter handling and KeyUp to the clipboard shortcuts on both input
        /// controls.
        /// </summary>
        [SuppressMessage("ReSharper", "LocalizableElement")]
        private void InitializeComponent()
        {
            _openFileDialog = new OpenFileDialog();
            _labelControlSize = new LabelControl();
            _buttonEditPath = new ButtonEdit();
            _svgImage = new JVPictureEdit();
            ((ISupportInitialize)(_buttonEditPath.Properties)).BeginInit();
            ((ISupportInitialize)(_svgImage.Properties)).BeginInit();
            SuspendLayout();
            // 
            // _openFileDialog
            // 
            _openFileDialog.Filter = "SVG files|*.svg|All files|*.*";
            // 
            // _labelControlSize
            // 
            _labelControlSize.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            _labelControlSize.Location = new Point(4, 202);
            _labelControlSize.Margin = new Padding(4, 4, 4, 4);
            _labelControlSize.Name = "_labelControlSize";
            _labelControlSize.Size = new Size(24, 16);
            _labelControlSize.TabIndex = 11;
            _labelControlSize.Text = "Size";
            // 
            // _buttonEditPath
            // 
            _buttonEditPath.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            _buttonEditPath.Location = new Point(4, 170);
            _buttonEditPath.Margin = new Padding(4, 4, 4, 4);
            _buttonEditPath.Name = "_buttonEditPath";
            _buttonEditPath.Properties.AllowMouseWheel = false;
            _buttonEditPath.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            _buttonEditPath.Properties.ValidateOnEnterKey = true;
            _buttonEditPath.Properties.ButtonClick += ButtonEditPathPropertiesButtonClick;
            _buttonEditPath.Size = new Size(459, 22);
            _buttonEditPath.TabIndex = 9;
            _buttonEditPath.KeyPress += ButtonEditPathKeyPress;
            _buttonEditPath.KeyUp += ButtonEditPathKeyUp;
            // 
            // _svgImage
            // 
            _svgImage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            _svgImage.FileName = null;
            _svgImage.Location = new Point(4, 4);
            _svgImage.Margin = new Padding(4);
            _svgImage.Name = "_svgImage";
            _svgImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            _svgImage.Size = new Size(459, 159);
            _svgImage.TabIndex = 8;
            _svgImage.UseThumbnail = false;
            _svgImage.KeyPress += SvgImageKeyPress;
            _svgImage.KeyUp += SvgImageKeyUp;
            // 
            // UCEditSvg
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(_labelControlSize);
            Controls.Add(_buttonEditPath);
            Controls.Add(_svgImage);
            Margin = new Padding(4, 4, 4, 4);
            Name = "UCEditSvg";
            Size = new Size(467, 222);
            ((ISupportInitialize)(_buttonEditPath.Properties)).EndInit();
            ((ISupportInitialize)(_svgImage.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
