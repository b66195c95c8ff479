/*
 * Provides a property editor that pairs a picture preview with an editable path box and shows the
 * chosen bitmap's resolution and file size. The edit value is the path text wrapped in a
 * ListEntry. Setting the edit value loads a cached thumbnail and refreshes the info labels, while
 * EditValueEventBlock keeps the change from being echoed out through EditValueChanged. The file
 * dialog, Ctrl+C/X/V on either editor and picture changes all flow through the picture's
 * ImageChanged handler, which syncs the path box, caches the image and raises EditValueChanged.
 * InitializeFields switches thumbnails on and applies read-only state; until it runs, the designer
 * settings leave thumbnails off and the picture read-only.
 */
namespace Solnolia.Controls.UserControls.CustomProperty.Image
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.IO;
  using System.Windows.Forms;
  using DevExpress.Utils;
  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Controls;
  using DevExpress.XtraEditors.Repository;

  using Solnolia.Common.Components.Imaging;
  using Solnolia.Common.Contracts.FileUtils;
  using Solnolia.Controls.DevExpressExtensions.XtraEditors;

  public class UCImageAndPath : UserControl, IEditValue
  {
    #region [Constants]

    /// <summary>
    /// Filled with the width and height of the image's PhysicalDimension in UpdateImageInfo.
    /// </summary>
    private const string ResolutionFormatString = "Resolution: {0}x{1}";

    /// <summary>
    /// F2 gives two decimals, e.g. 5000 bytes is shown as "Filesize: 4.88 KB".
    /// </summary>
    private const string SizeFormatString = "Filesize: {0:F2} {1}";

    #endregion

    #region [Properties]

    /// <summary>
    /// Gets or sets a value indicating whether introduce property to block EditValueChanged event
    /// </summary>
    private bool EditValueEventBlock { get; set; }

    #endregion

    #region [Fields]

    /// <summary>
    /// Images keyed by path with the default case-sensitive comparer; entries stay until the
    /// finalizer clears the dictionary.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, Image> _thumbnails =
      new System.Collections.Generic.Dictionary<string, Image>();

    #endregion

    #region [Ctor, Dtor]

    /// <summary>
    /// Initializes a new instance of the <see cref="UCImageAndPath"/> class
    /// </summary>
    public UCImageAndPath()
    {
      this.InitializeComponent();

      this._openFileDialog.Filter = Solnolia.Common.Contracts.FileUtils.FileExtensionFilters.GetBitmapFilterString();
    }

    /// <summary>
    /// Finalizes an instance of the UCImageAndPath class.
    /// </summary>
    ~UCImageAndPath()
    {
      this._thumbnails.Clear();
    }

    #endregion

    #region [Public Methods]

    public event EventHandler EditValueChanged;

    #endregion

    #region [IEditValue Members]

    public object EditValue
    {
      get
      {
        // Built from the path box text rather than the picture's FileName, as a new ListEntry on
        // each read.
        return new ListEntry(this._buttonEditPath.Text);
      }

      set
      {
        // Null clears both editors without raising the block flag, so the path change can still
        // reach EditValueChanged subscribers.
        if (value == null)
        {
          this._buttonEditPath.Text = string.Empty;
          this._pictureEdit.Image = null;

          this.Refresh();
          return;
        }

        // Set before the path and image change so that both change handlers stay silent; finally
        // resets it on the early return too.
        this.EditValueEventBlock = true;
        try
        { 
          var imagePath = ((ListEntry)value).Value;
          // A value that is not a ListEntry throws here; a path equal to the current picture file,
          // ignoring case, skips reloading.
          if (imagePath.Equals(this._pictureEdit.FileName, StringComparison.OrdinalIgnoreCase))
          {
            return;
          }

          this._buttonEditPath.Text = imagePath;
          this._pictureEdit.Image = this.GetThumbnailImage(this._buttonEditPath.Text);
          this.UpdateImageInfo(imagePath);

          this.Refresh();
        }
        finally
        {
          this.EditValueEventBlock = false;
        }
      }
    }

    #endregion

    #region [Methods buildt up the UI]

    #region [Event handlers]

    private void ButtonEditPathPropertiesButtonClick(object sender, ButtonPressedEventArgs e)
    {
      if (this._openFileDialog.ShowDialog(this) != DialogResult.OK)
      {
        return;
      }

      string errorMessage = string.Empty;
      // On an invalid file the error text becomes the picture's empty-state placeholder and the
      // path box is left unchanged.
      if (!Solnolia.Common.Contracts.FileUtils.FileValidator.IsValidBitmapFile(this._openFileDialog.FileName, ref errorMessage))
      {
        this._pictureEdit.FileName = string.Empty;
        this._pictureEdit.Image = null;
        this._pictureEdit.Properties.NullText = errorMessage;

        return;
      }

      // FileName is set before Image so that the ImageChanged handler copies the new path into the
      // path box.
      this._pictureEdit.Properties.NullText = errorMessage;
      this._pictureEdit.FileName = this._openFileDialog.FileName;
      this._pictureEdit.Image = this.GetThumbnailImage(this._openFileDialog.FileName);
    }

    private void ButtonEditPathEditValueChanged(object sender, EventArgs e)
    {
      // Forwards typed path edits only when there is a subscriber and no programmatic EditValue
      // set is in progress.
      if (this.EditValueChanged == null || this.EditValueEventBlock)
      {
        return;
      }

      this.EditValueChanged(this, EventArgs.Empty);
    }

    private void ButtonEditPathKeyUp(object sender, KeyEventArgs e)
    {
      this.HandleKeyUpEvent(sender, e);
    }

    private void PictureEditImageChanged(object sender, EventArgs e)
    {
      if (this.EditValueChanged == null || this.EditValueEventBlock)
      {
        return;
      }

      this._buttonEditPath.Text = this._pictureEdit.FileName ?? string.Empty;

      this.UpdateImageInfo(this._buttonEditPath.Text);

      // The image is cached only the first time a path is seen, so an existing cache entry is
      // never replaced.
      if (this._pictureEdit.Image != null && !this._thumbnails.ContainsKey(this._buttonEditPath.Text))
      {
        this._thumbnails.Add(this._buttonEditPath.Text, this._pictureEdit.Image);
      }

      this.EditValueChanged(this, EventArgs.Empty);
    }

    private void PictureEditKeyUp(object sender, KeyEventArgs e)
    {
      this.HandleKeyUpEvent(sender, e);
    }

    #endregion

    #region [Private Methods]

    /// <summary>
    /// Returns null for a null or empty path; otherwise the first call builds a thumbnail at the
    /// picture editor's current size (373x126 in the designer layout) and later calls return that
    /// same instance.
    /// </summary>
    private Image GetThumbnailImage(string imagePath)
    {
      if (string.IsNullOrEmpty(imagePath))
      {
        return null;
      }

      if (this._thumbnails.ContainsKey(imagePath))
      {
        return this._thumbnails[imagePath];
      }

      this._thumbnails[imagePath] = ImageUtils.GetThumbnailImage(imagePath, new Size(this._pictureEdit.Width, this._pictureEdit.Height));
      return this._thumbnails[imagePath];
    }

    /// <summary>
    /// Thumbnails are switched on; the picture, the path box and its ellipsis button, which opens
    /// the file dialog, follow isReadOnly.
    /// </summary>
    internal void InitializeFields(bool isReadOnly)
    {
      this.EditValueEventBlock = false;
      this._pictureEdit.UseThumbnail = true;
      this._pictureEdit.Properties.ReadOnly = isReadOnly;
      this._buttonEditPath.Properties.ReadOnly = isReadOnly;
      // Buttons[0] is the ellipsis button created in InitializeComponent, which opens the file
      // dialog.
      this._buttonEditPath.Properties.Buttons[0].Enabled = !isReadOnly;
      if (isReadOnly)
      {
        return;
      }

      // In editable mode the path is focused and fully selected so that typing replaces it.
      this._buttonEditPath.Focus();
      this._buttonEditPath.SelectAll();
    }

    private void UpdateImageInfo(string imagePath)
    {
      string errorMessage = string.Empty;
      // On failure the picture is cleared and the labels keep their previous text.
      if (!Solnolia.Common.Contracts.FileUtils.FileValidator.IsValidBitmapFile(imagePath, ref errorMessage))
      {
        this._pictureEdit.FileName = string.Empty;
        this._pictureEdit.Image = null;
        this._pictureEdit.Properties.NullText = errorMessage;

        return;
      }

      this._pictureEdit.Properties.NullText = errorMessage;
      // The full image is loaded only to read its dimensions and is disposed straight after.
      using (Image image = Image.FromFile(imagePath))
      {
        SizeF dim = image.PhysicalDimension;
        this._labelControlResolution.Text = string.Format(ResolutionFormatString, dim.Width, dim.Height);

        FileInfo imageInfo = new FileInfo(imagePath);
        // Picks the unit by byte count: 2,097,152 gives "2.00 MB", 5000 gives "4.88 KB", and 1024
        // is not above the limit, so it shows "1024.00 Bytes".
        if (imageInfo.Length > 1048676)
        {
          this._labelControlSize.Text = string.Format(SizeFormatString, imageInfo.Length / (1024f * 1024f), "MB");
        }
        else if (imageInfo.Length > 1024)
        {
          this._labelControlSize.Text = string.Format(SizeFormatString, imageInfo.Length / 1024f, "KB");
        }
        else
        {
          this._labelControlSize.Text = string.Format(SizeFormatString, imageInfo.Length, "Bytes");
        }
      }
    }

    /// <summary>
    /// Copies the path text, not the image.
    /// </summary>
    private void CopyToClipboard()
    {
      if (!string.IsNullOrEmpty(this._buttonEditPath.Text))
        Clipboard.SetText(this._buttonEditPath.Text);
    }

    private void CutToClipboard()
    {
      if (!string.IsNullOrEmpty(this._buttonEditPath.Text))
        Clipboard.SetText(this._buttonEditPath.Text);

      // Clearing the image raises ImageChanged, which copies the now empty FileName into the path
      // box.
      this._pictureEdit.FileName = string.Empty;
      this._pictureEdit.Image = null;
      this._buttonEditPath.Text = string.Empty;
    }

    private void PasteFromClipboard()
    {
      if (!Clipboard.ContainsText())
      {
        return;
      }

      // Read as Unicode text; a non-string result is null and then goes to the validator.
      var imagePath = Clipboard.GetData(DataFormats.UnicodeText) as string;

      string errorMessage = string.Empty;
      if (!Solnolia.Common.Contracts.FileUtils.FileValidator.IsValidBitmapFile(imagePath, ref errorMessage))
      {
        this._pictureEdit.FileName = string.Empty;
        this._pictureEdit.Image = null;
        this._pictureEdit.Properties.NullText = errorMessage;

        return;
      }

      this._pictureEdit.Properties.NullText = errorMessage;
      // FileName before Image, because setting Image raises ImageChanged, which copies FileName
      // into the path field.
      this._pictureEdit.FileName = imagePath;
      if (imagePath != null)
      {
        // A full-size image, not a thumbnail; the ImageChanged handler then caches it under this
        // path, so later GetThumbnailImage calls for the path return it.
        this._pictureEdit.Image = Image.FromFile(imagePath);
      }

      this.UpdateImageInfo(imagePath);
    }

    private void HandleKeyUpEvent(object sender, KeyEventArgs e)
    {
      // KeyData includes modifiers, so only the exact Ctrl+C, Ctrl+X and Ctrl+V combinations
      // match; Ctrl+Shift+V does not.
      switch (e.KeyData)
      {
        case Keys.C | Keys.Control:
          this.CopyToClipboard();
          e.Handled = true;
          break;
        case Keys.X | Keys.Control:
          this.CutToClipboard();
          e.Handled = true;
          break;
        case Keys.V | Keys.Control:
          this.PasteFromClipboard();
          // Runs the ImageChanged handler even after a failed paste, so with a subscriber the path
          // box takes the cleared FileName and becomes empty.
          this.PictureEditImageChanged(sender, e);
          e.Handled = true;
          break;
      }
    }
    #endregion

    #region [UserControl Members] -> Overriden Methods

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // This key combination clicks the ellipsis button, opening the file dialog, and reports the
      // key as handled.
      if (keyData == (Keys.Back | Keys.Space | Keys.Alt))
      {
        this._buttonEditPath.PerformClick(this._buttonEditPath.Properties.Buttons[0]);
        return true;
      }

      return base.ProcessDialogKey(keyData);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }
    #endregion

    #region [Generated Code]

    private IContainer components;

    private JVPictureEdit _pictureEdit;
    private OpenFileDialog _openFileDialog;
    private LabelControl _labelControlSize;
    private LabelControl _labelControlResolution;
    internal ButtonEdit _buttonEditPath;

    /// <summary>
    /// Lays the picture across the top, anchored on all sides, with the path box and both labels
    /// anchored to the bottom; it also wires every event handler above.
    /// </summary>
    private void InitializeComponent()
    {
      DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
      this._buttonEditPath = new DevExpress.XtraEditors.ButtonEdit();
      this._buttonEditPath.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ButtonEditPathPropertiesButtonClick);
      this._buttonEditPath.EditValueChanged += new EventHandler(this.ButtonEditPathEditValueChanged);
      this._buttonEditPath.KeyUp += new KeyEventHandler(this.ButtonEditPathKeyUp);
      this._openFileDialog = new OpenFileDialog();
      this._labelControlSize = new DevExpress.XtraEditors.LabelControl();
      this._labelControlResolution = new DevExpress.XtraEditors.LabelControl();
      this._pictureEdit = new JVPictureEdit();
      this._pictureEdit.ImageChanged += new EventHandler(this.PictureEditImageChanged);
      this._pictureEdit.KeyUp += new KeyEventHandler(this.PictureEditKeyUp);
      ((ISupportInitialize)this._buttonEditPath.Properties).BeginInit();
      ((ISupportInitialize)this._pictureEdit.Properties).BeginInit();
      this.SuspendLayout();
      //
      //_buttonEditPath
      //
      this._buttonEditPath.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
      this._buttonEditPath.Location = new Point(0, 133);
      this._buttonEditPath.Margin = new Padding(4, 4, 4, 4);
      this._buttonEditPath.Name = "_buttonEditPath";
      this._buttonEditPath.Properties.AllowMouseWheel = false;
      this._buttonEditPath.Properties.Buttons.AddRange(new EditorButton[] {new EditorButton(ButtonPredefines.Ellipsis, "", -1, false, true, false, ImageLocation.MiddleCenter, null, new KeyShortcut(Keys.None), serializableAppearanceObject1, "", null, null, true)});
      this._buttonEditPath.Properties.ValidateOnEnterKey = true;
      this._buttonEditPath.Size = new Size(373, 22);
      this._buttonEditPath.TabIndex = 1;
      //
      //_labelControlSize
      //
      this._labelControlSize.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
      this._labelControlSize.Location = new Point(191, 165);
      this._labelControlSize.Margin = new Padding(4, 4, 4, 4);
      this._labelControlSize.Name = "_labelControlSize";
      this._labelControlSize.Size = new Size(24, 16);
      this._labelControlSize.TabIndex = 3;
      this._labelControlSize.Text = "Size";
      //
      //_labelControlResolution
      //
      this._labelControlResolution.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
      this._labelControlResolution.Location = new Point(0, 165);
      this._labelControlResolution.Margin = new Padding(4, 4, 4, 4);
      this._labelControlResolution.Name = "_labelControlResolution";
      this._labelControlResolution.Size = new Size(59, 16);
      this._labelControlResolution.TabIndex = 2;
      this._labelControlResolution.Text = "Resolution";
      //
      //_pictureEdit
      //
      this._pictureEdit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
      this._pictureEdit.CausesValidation = false;
      this._pictureEdit.FileName = null;
      this._pictureEdit.Location = new Point(0, 0);
      this._pictureEdit.Margin = new Padding(4, 4, 4, 4);
      this._pictureEdit.Name = "_pictureEdit";
      this._pictureEdit.Properties.AllowFocused = false;
      this._pictureEdit.Properties.ReadOnly = true;
      this._pictureEdit.Size = new Size(373, 126);
      this._pictureEdit.TabIndex = 4;
      this._pictureEdit.UseThumbnail = false;
      //
      //UCImageAndPath
      //
      this.AutoScaleMode = AutoScaleMode.Inherit;
      this.Controls.Add(this._labelControlSize);
      this.Controls.Add(this._labelControlResolution);
      this.Controls.Add(this._buttonEditPath);
      this.Controls.Add(this._pictureEdit);
      this.Margin = new Padding(4, 4, 4, 4);
      this.Name = "UCImageAndPath";
      this.Size = new Size(373, 185);
      ((ISupportInitialize)this._buttonEditPath.Properties).EndInit();
      ((ISupportInitialize)this._pictureEdit.Properties).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
    #endregion
  }
}
