/*
 * A WinForms user control for choosing a vector graphics file by path. It shows the file's
 * thumbnail and its resolution and file size. The path box and the picture editor keep each other
 * in step: the ellipsis button and the paste shortcut set the picture editor's FileName and Image,
 * and its ImageChanged handler copies that file name back into the path box and raises
 * EditValueChanged. Setting EditValue from outside turns on EditValueEventBlock, so those handlers
 * stay silent while the control updates itself. Copy, cut and paste shortcuts on either editor act
 * on the path text.
 */
using System;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Controls.DevExpressExtensions.XtraEditors;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Svg;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using IContainer = System.ComponentModel.IContainer;

namespace Solnolia.Controls.UserControls.CustomProperty.SVG
{
    public class UCSvgAndPath : UserControl, IEditValue
    {
        private const string ResolutionFormatString = "Resolution: {0}x{1}";

        private const string SizeFormatString = "Filesize: {0:F2} {1}";
        private IContainer          components;
        private JVPictureEdit      _pictureEdit;
        private OpenFileDialog      _openFileDialog;
        private LabelControl        _labelControlSize;
        private LabelControl        _labelControlResolution;
        /// <summary>
        /// True only while the EditValue setter runs a non-null value; both change handlers then
        /// return early, so a value set in code raises no EditValueChanged.
        /// </summary>
        private bool EditValueEventBlock { get; set; }

        internal ButtonEdit _buttonEditPath;

        public UCSvgAndPath()
        {
            InitializeComponent();

            _openFileDialog.Filter = FileExtensionFilters.GetVectorGraphicsFilterString();
        }

        /// <summary>
        /// The getter wraps the current path text in a new ListEntry on every read. The setter
        /// casts a non-null value to ListEntry, so any other type throws.
        /// </summary>
        public object EditValue
        {
            get 
            {
                return new ListEntry(_buttonEditPath.Text);
            }
            set
            {
                // The event block is not set on this path, so clearing the path text can still
                // reach ButtonEditPathEditValueChanged and raise EditValueChanged.
                if (value == null)
                {
                    _buttonEditPath.Text = string.Empty;
                    _pictureEdit.Image    = null;
                    Refresh();
                    return;
                }

                EditValueEventBlock = true;

                try
                {
                    var newValue = ((ListEntry) value).Value;

                    // The new path is compared case-insensitively with the picture's FileName, not
                    // with the path text. A match changes nothing, and the finally block still
                    // clears the block flag.
                    if (newValue.Equals(_pictureEdit.FileName, StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }
                    _buttonEditPath.Text = newValue;
                    _pictureEdit.Image = GetThumbnailImage(_buttonEditPath.Text);
                    UpdateItemInfo(newValue);
                    Refresh();
                }
                finally
                {
                    EditValueEventBlock = false;
                }
            }
        }

        public event EventHandler? EditValueChanged;

        [SuppressMessage("ReSharper", "RedundantArgumentDefaultValue")]
        private void ButtonEditPathPropertiesButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (_openFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            var errorMessage = string.Empty;
            _pictureEdit.Properties.NullText = errorMessage;
            if (!FileValidator.IsValidVectorGraphicsFile(_openFileDialog.FileName, ref errorMessage))
            {
                _pictureEdit.FileName            = string.Empty;
                _pictureEdit.Properties.NullText = errorMessage;
                return;
            }
                
            // FileName is set before Image because the ImageChanged handler reads FileName to fill
            // the path box and labels.
            _pictureEdit.FileName = _openFileDialog.FileName;
            _pictureEdit.Image    = GetThumbnailImage(_openFileDialog.FileName);
        }

        /// <summary>
        /// Only the picture's current FileName is checked, not the new text. A file that does not
        /// exist is left alone; one that exists but fails validation is cleared and its message
        /// shown.
        /// </summary>
        private void ButtonEditPathEditValueChanging(object sender, ChangingEventArgs e)
        {

            var message = string.Empty;
            _pictureEdit.Properties.NullText = message;
            if (File.Exists(_pictureEdit.FileName) &&
                !FileValidator.IsValidVectorGraphicsFile(_pictureEdit.FileName, ref message))
            {
                _pictureEdit.FileName            = string.Empty;
                _pictureEdit.Properties.NullText = message;
            }
        }

        private void ButtonEditPathEditValueChanged(object sender, EventArgs e)
        {
            if (EditValueChanged == null ||
                EditValueEventBlock)
            {
                return;
            }

            EditValueChanged(this, EventArgs.Empty);
        }

        private void ButtonEditPathKeyUp(object sender, KeyEventArgs e)
        {
            HandleKeyUpEvent(sender, e);
        }

        /// <summary>
        /// With no subscribers, or while blocked, the path box and labels are not refreshed either.
        /// </summary>
        private void PictureEditImageChanged(object sender, EventArgs e)
        {

            if (EditValueChanged == null ||
                EditValueEventBlock)
            {
                return;
            }

            _buttonEditPath.Text = _pictureEdit.FileName ?? string.Empty;
            UpdateItemInfo(_buttonEditPath.Text);
            EditValueChanged(this, EventArgs.Empty);
        }

        private void PictureEditKeyUp(object sender, KeyEventArgs e)
        {
            HandleKeyUpEvent(sender, e);
        }


        /// <summary>
        /// Returns null when the cache has no item for the path; otherwise a thumbnail sized to the
        /// picture editor.
        /// </summary>
        private System.Drawing.Image GetThumbnailImage(string svgPath)
        {
            var svgCacheItem = SVGCacheMgr.Get(svgPath);
            return svgCacheItem != null ? svgCacheItem.GetThumbnailImage(_pictureEdit.Width, _pictureEdit.Height) : null;
        }



        /// <summary>
        /// Resets the event block and turns on thumbnail mode, which the designer setup leaves off.
        /// </summary>
        internal void InitializeFields(bool isReadOnly)
        {
            EditValueEventBlock = false;
            _pictureEdit.UseThumbnail = true;

            // The picture, the path box and its button follow isReadOnly; only an editable path
            // box takes the focus.
            _pictureEdit.Properties.ReadOnly = isReadOnly;
            _buttonEditPath.Properties.ReadOnly = isReadOnly;
            _buttonEditPath.Properties.Buttons[0].Enabled = !isReadOnly;
            if (!isReadOnly)
            {
                _buttonEditPath.Focus();

                _buttonEditPath.SelectAll();
            }
        }


        /// <summary>
        /// A path with no existing file leaves both labels unchanged. Above 1048576 bytes the size
        /// is shown in MB, above 1024 in KB, otherwise in bytes. For example, 1536 bytes gives
        /// 1536/1024f = 1.5, shown as "Filesize: 1.50 KB"; exactly 1024 bytes gives "Filesize:
        /// 1024.00 Bytes".
        /// </summary>
        private void UpdateItemInfo(string svgPath)
        {

            if (!File.Exists(svgPath))
            {
                return;
            }

            var document = SvgDocument.Open(svgPath);

            if (document != null)
            {
                //resolution
                var dimension = document.GetDimensions();
                // The casts truncate, so a width of 100.7 is shown as 100.
                _labelControlResolution.Text = string.Format(ResolutionFormatString, (int)dimension.Width, (int)dimension.Height);

                //file size
                var fileInfo = new FileInfo(svgPath);
                if (fileInfo.Length > 1048576)
                {
                    _labelControlSize.Text = string.Format(SizeFormatString, fileInfo.Length / 1048576f, "MB");
                    return;
                }

                if (fileInfo.Length > 1024)
                {
                    _labelControlSize.Text = string.Format(SizeFormatString, fileInfo.Length / 1024f, "KB");
                    return;
                }
                    
                _labelControlSize.Text = string.Format(SizeFormatString, fileInfo.Length, "Bytes");
            }
        }

        /// <summary>
        /// An empty path leaves the clipboard untouched.
        /// </summary>
        private void CopyToClipboard()
        {
            if (!string.IsNullOrEmpty(_buttonEditPath.Text))
                Clipboard.SetText(_buttonEditPath.Text);
        }
        
        /// <summary>
        /// The picture and path are cleared even when there was no text to copy.
        /// </summary>
        private void CutToClipboard()
        {
            if (!string.IsNullOrEmpty(_buttonEditPath.Text))
                Clipboard.SetText(_buttonEditPath.Text);

            _pictureEdit.FileName  = string.Empty;
            _pictureEdit.Image     = null;
            _buttonEditPath.Text = string.Empty;
        }

        /// <summary>
        /// Clipboard text is taken as a file path. A valid file is rendered at full size with
        /// Draw(), not through the thumbnail cache. Image is set before FileName here.
        /// </summary>
        private void PasteFromClipboard()
        {
            if (!Clipboard.ContainsText())
            {
                return;
            }

            var errorMessage = string.Empty;
            var filePath     = Clipboard.GetData(DataFormats.UnicodeText) as string;
            _pictureEdit.Properties.NullText = errorMessage;
            if (!FileValidator.IsValidVectorGraphicsFile(filePath, ref errorMessage))
            {
                _pictureEdit.FileName = string.Empty;
                _pictureEdit.Properties.NullText = errorMessage;
                return;
            }

            var document = SvgDocument.Open(filePath);
            if (document != null)
            {
                _pictureEdit.Image = document.Draw();
            }

            _pictureEdit.FileName = filePath;
            UpdateItemInfo(filePath);
        }
        /// <summary>
        /// Shared by both editors' KeyUp events; any other key passes through unhandled.
        /// </summary>
        private void HandleKeyUpEvent(object sender, KeyEventArgs e)
        {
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
                    // Paste sets Image before FileName, so the handler is called again here once
                    // FileName is set, letting the path box and labels pick up the pasted file.
                    if (!string.IsNullOrEmpty(_pictureEdit.FileName))
                        PictureEditImageChanged(sender, e);
                    e.Handled = true;
                    break;
            }
        }
        /// <summary>
        /// This exact key combination clicks the path box's first button, opening the file dialog
        /// as a mouse click would.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == (Keys.Alt | Keys.Space | Keys.Back))
            {
                _buttonEditPath.PerformClick(_buttonEditPath.Properties.Buttons[0]);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Lays out the child controls and wires their events. The picture editor starts read-only,
        /// cannot take focus and has thumbnails off until InitializeFields.
        /// </summary>
        [SuppressMessage("ReSharper", "LocalizableElement")]
        private void InitializeComponent()
        {
            var serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            _buttonEditPath = new DevExpress.XtraEditors.ButtonEdit();
            _openFileDialog = new System.Windows.Forms.OpenFileDialog();
            _labelControlSize = new DevExpress.XtraEditors.LabelControl();
            _labelControlResolution = new DevExpress.XtraEditors.LabelControl();
            _pictureEdit = new JVPictureEdit();
            ((System.ComponentModel.ISupportInitialize)(_buttonEditPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_pictureEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _buttonEditPath
            // 
            this._buttonEditPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonEditPath.Location = new System.Drawing.Point(0, 133);
            this._buttonEditPath.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._buttonEditPath.EditValueChanging += ButtonEditPathEditValueChanging;
            this._buttonEditPath.Name = "_buttonEditPath";
            this._buttonEditPath.Properties.AllowMouseWheel = false;
            this._buttonEditPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, false, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, (System.Drawing.Image)null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, true)});
            this._buttonEditPath.Properties.ValidateOnEnterKey = true;
            this._buttonEditPath.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ButtonEditPathPropertiesButtonClick);
            this._buttonEditPath.Size = new System.Drawing.Size(373, 22);
            this._buttonEditPath.TabIndex = 1;
            this._buttonEditPath.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ButtonEditPathKeyUp);
            this._buttonEditPath.EditValueChanged += new System.EventHandler(this.ButtonEditPathEditValueChanged);
            // 
            // _labelControlSize
            // 
            this._labelControlSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._labelControlSize.Location = new System.Drawing.Point(191, 165);
            this._labelControlSize.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._labelControlSize.Name = "_labelControlSize";
            this._labelControlSize.Size = new System.Drawing.Size(24, 16);
            this._labelControlSize.TabIndex = 3;
            this._labelControlSize.Text = "Size";
            // 
            // _labelControlResolution
            // 
            this._labelControlResolution.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._labelControlResolution.Location = new System.Drawing.Point(0, 165);
            this._labelControlResolution.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._labelControlResolution.Name = "_labelControlResolution";
            this._labelControlResolution.Size = new System.Drawing.Size(59, 16);
            this._labelControlResolution.TabIndex = 2;
            this._labelControlResolution.Text = "Resolution";
            // 
            // _pictureEdit
            // 
            this._pictureEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._pictureEdit.CausesValidation = false;
            this._pictureEdit.FileName = null;
            this._pictureEdit.Location = new System.Drawing.Point(0, 0);
            this._pictureEdit.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._pictureEdit.Name = "_pictureEdit";
            this._pictureEdit.Properties.AllowFocused = false;
            this._pictureEdit.Properties.ReadOnly = true;
            this._pictureEdit.Size = new System.Drawing.Size(373, 126);
            this._pictureEdit.TabIndex = 4;
            this._pictureEdit.UseThumbnail = false;
            this._pictureEdit.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PictureEditKeyUp);
            this._pictureEdit.ImageChanged += new System.EventHandler(this.PictureEditImageChanged);
            // 
            // UCSvgAndPath
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._labelControlSize);
            this.Controls.Add(this._labelControlResolution);
            this.Controls.Add(this._buttonEditPath);
            this.Controls.Add(this._pictureEdit);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "UCSvgAndPath";
            this.Size = new System.Drawing.Size(373, 185);
            ((System.ComponentModel.ISupportInitialize)(this._buttonEditPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
