// Stand-in for the DevExpress UI library (XtraEditors): labels, buttons, panels, split container,
// list box, check, picture and track-bar editors, built on the matching WinForms controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Editor and container controls built on WinForms classes, mapping DevExpress-style properties
    /// onto them, mostly by applying an AppearanceObject at paint or EndInit time. The
    /// BaseEdit-derived editors keep their value in EditValue. A hosted CheckBox or TrackBar writes
    /// user changes back into EditValue, and UpdateDisplay copies EditValue into the hosted control
    /// under a syncing flag, so that control's change handler doesn't write the value back.
    /// SplitContainerControl places its two SplitGroupPanels in OnLayout from SplitterPosition,
    /// FixedPanel and Collapsed, and dragging the splitter with the mouse rewrites
    /// SplitterPosition. PictureEdit sends its context menu and its Ctrl+C, Ctrl+V and Delete keys
    /// through a PictureMenu, which reads and writes the image through IPictureMenu.
    /// </summary>
    public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public enum SplitCollapsePanel { None, Panel1, Panel2 }

    public enum SplitFixedPanel { None, Panel1, Panel2 }

    [DesignerCategory("code")]
    public class LabelControl : Label
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>
        /// Only stored and never read, so the label sizes by the WinForms AutoSize rules alone.
        /// DevExpress LabelControl uses this mode to grow the label horizontally or vertically to
        /// fit its text.
        /// </summary>
        public LabelAutoSizeMode AutoSizeMode { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            Appearance.ApplyTo(this);
            if (Appearance.Options.UseTextOptions)
                TextAlign = Appearance.TextOptions.ToContentAlignment();
            base.OnPaint(e);
        }
    }

    [DesignerCategory("code")]
    public class SimpleButton : Button
    {
        private static readonly ToolTip sharedToolTip = new ToolTip();
        private string toolTip;
        private BorderStyles buttonStyle;
        private ImageLocation imageLocation;

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>
        /// Only stored, so the button still takes focus when this is false. In DevExpress
        /// SimpleButton, false keeps the button from receiving focus.
        /// </summary>
        public bool AllowFocus { get; set; } = true;

        public BorderStyles ButtonStyle
        {
            get => buttonStyle;
            set
            {
                buttonStyle = value;
                FlatStyle = value == BorderStyles.HotFlat || value == BorderStyles.Flat || value == BorderStyles.UltraFlat ? FlatStyle.Flat
                    : value == BorderStyles.NoBorder ? FlatStyle.Popup : FlatStyle.Standard;
            }
        }

        public ImageLocation ImageLocation
        {
            get => imageLocation;
            set
            {
                imageLocation = value;
                if (value != ImageLocation.Default)
                    ImageAlign = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), value.ToString());
            }
        }

        public string ToolTip
        {
            get => toolTip;
            set
            {
                toolTip = value;
                sharedToolTip.SetToolTip(this, value);
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Appearance.ApplyTo(this);
            base.OnPaint(pevent);
        }
    }

    /// <summary>A button that stays pressed while Checked.</summary>
    [DesignerCategory("code")]
    public class CheckButton : CheckBox
    {
        public CheckButton()
        {
            base.Appearance = System.Windows.Forms.Appearance.Button;
            TextAlign = ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Only stored, so buttons that share a GroupIndex are not made exclusive here. In
        /// DevExpress, checking one CheckButton unchecks the others with the same index.
        /// </summary>
        public int GroupIndex { get; set; } = -1;

        /// <summary>
        /// Only stored and never shown, unlike SimpleButton.ToolTip above and DevExpress
        /// CheckButton, which displays it on hover.
        /// </summary>
        public string ToolTip { get; set; }
    }

    [DesignerCategory("code")]
    public class PanelControl : Panel, ISupportInitialize
    {
        public new BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default;
            set => base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Appearance.ApplyTo(this);
        }
    }

    [DesignerCategory("code")]
    public class GroupControl : PanelControl
    {
        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(4, 2), ForeColor);
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                var r = base.DisplayRectangle;
                int top = Font.Height + 4;
                return new Rectangle(r.X, r.Y + top, r.Width, Math.Max(0, r.Height - top));
            }
        }
    }

    public class SplitGroupPanelCollapsingEventArgs : CancelEventArgs
    {
        public SplitGroupPanelCollapsingEventArgs(bool collapsed)
        {
            Collapsed = collapsed;
        }

        public bool Collapsed { get; }
    }

    public delegate void SplitGroupPanelCollapsingEventHandler(object sender, SplitGroupPanelCollapsingEventArgs e);

    /// <summary>A panel of a SplitContainerControl; with ShowCaption its Text is shown as a caption bar.</summary>
    [DesignerCategory("code")]
    public class SplitGroupPanel : GroupControl
    {
        private bool showCaption;

        internal SplitGroupPanel()
        {
        }

        public bool ShowCaption
        {
            get => showCaption;
            set
            {
                showCaption = value;
                PerformLayout();
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (showCaption)
                base.OnPaint(e);
        }

        public override Rectangle DisplayRectangle => showCaption ? base.DisplayRectangle : ClientRectangle;
    }

    /// <summary>
    /// Two panels side by side (Horizontal) or one above the other, with a splitter between them
    /// that the mouse drags. SplitterPosition is the size of the fixed panel.
    /// </summary>
    [DesignerCategory("code")]
    public class SplitContainerControl : Control, ISupportInitialize
    {
        private const int SplitterWidth = 5;
        private int splitterPosition = 100;
        private bool horizontal = true;
        private bool collapsed;
        private int dragOffset = -1;

        public SplitContainerControl()
        {
            Panel1 = new SplitGroupPanel { Text = "Panel1" };
            Panel2 = new SplitGroupPanel { Text = "Panel2" };
            Controls.Add(Panel1);
            Controls.Add(Panel2);
            Size = new Size(400, 200);
        }

        public SplitGroupPanel Panel1 { get; }

        public SplitGroupPanel Panel2 { get; }

        public bool Horizontal
        {
            get => horizontal;
            set
            {
                horizontal = value;
                PerformLayout();
            }
        }

        public SplitFixedPanel FixedPanel { get; set; } = SplitFixedPanel.Panel1;

        /// <summary>Size of the fixed panel (of Panel1 when none is fixed).</summary>
        public int SplitterPosition
        {
            get => splitterPosition;
            set
            {
                splitterPosition = Math.Max(0, value);
                PerformLayout();
            }
        }

        public SplitCollapsePanel CollapsePanel { get; set; }

        /// <summary>Hides the CollapsePanel and gives its room to the other panel.</summary>
        public bool Collapsed
        {
            get => collapsed;
            set
            {
                if (collapsed == value)
                    return;
                if (value)
                {
                    var e = new SplitGroupPanelCollapsingEventArgs(true);
                    SplitGroupPanelCollapsing?.Invoke(this, e);
                    if (e.Cancel)
                        return;
                }
                collapsed = value;
                PerformLayout();
            }
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public event SplitGroupPanelCollapsingEventHandler SplitGroupPanelCollapsing;

        /// <summary>
        /// Raised only when a mouse drag of the splitter ends, so setting SplitterPosition from
        /// code raises nothing here. DevExpress raises this event after any change of the position.
        /// </summary>
        public event EventHandler SplitterPositionChanged;

        private int Extent => horizontal ? ClientSize.Width : ClientSize.Height;

        private int Panel1Size
        {
            get
            {
                int size = FixedPanel == SplitFixedPanel.Panel2 ? Extent - splitterPosition - SplitterWidth : splitterPosition;
                return Math.Max(0, Math.Min(size, Extent - SplitterWidth));
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            var client = ClientRectangle;
            bool hide1 = collapsed && CollapsePanel == SplitCollapsePanel.Panel1;
            bool hide2 = collapsed && CollapsePanel == SplitCollapsePanel.Panel2;
            Panel1.Visible = !hide1;
            Panel2.Visible = !hide2;
            if (hide1 || hide2)
            {
                (hide1 ? Panel2 : Panel1).Bounds = client;
                return;
            }
            int first = Panel1Size;
            if (horizontal)
            {
                Panel1.Bounds = new Rectangle(0, 0, first, client.Height);
                Panel2.Bounds = new Rectangle(first + SplitterWidth, 0, Math.Max(0, client.Width - first - SplitterWidth), client.Height);
            }
            else
            {
                Panel1.Bounds = new Rectangle(0, 0, client.Width, first);
                Panel2.Bounds = new Rectangle(0, first + SplitterWidth, client.Width, Math.Max(0, client.Height - first - SplitterWidth));
            }
        }

        private bool OnSplitter(Point p)
        {
            if (collapsed)
                return false;
            int at = horizontal ? p.X : p.Y;
            return at >= Panel1Size && at < Panel1Size + SplitterWidth;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && OnSplitter(e.Location))
                dragOffset = (horizontal ? e.X : e.Y) - Panel1Size;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cursor = OnSplitter(e.Location) || dragOffset >= 0 ? (horizontal ? Cursors.VSplit : Cursors.HSplit) : Cursors.Default;
            if (dragOffset < 0)
                return;
            int first = Math.Max(0, Math.Min(Extent - SplitterWidth, (horizontal ? e.X : e.Y) - dragOffset));
            SplitterPosition = FixedPanel == SplitFixedPanel.Panel2 ? Extent - first - SplitterWidth : first;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragOffset >= 0)
            {
                dragOffset = -1;
                SplitterPositionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Appearance.ApplyTo(this);
            PerformLayout();
        }
    }

    public class ListBoxDrawItemEventArgs : EventArgs
    {
        public ListBoxDrawItemEventArgs(Graphics graphics, AppearanceObject appearance, Rectangle bounds, object item, int index, DrawItemState state)
        {
            Graphics = graphics;
            Cache = new DevExpress.Utils.Drawing.GraphicsCache(graphics);
            Appearance = appearance;
            Bounds = bounds;
            Item = item;
            Index = index;
            State = state;
        }

        public Graphics Graphics { get; }
        public DevExpress.Utils.Drawing.GraphicsCache Cache { get; }
        public AppearanceObject Appearance { get; }
        public Rectangle Bounds { get; }
        public object Item { get; }
        public int Index { get; }
        public DrawItemState State { get; }
        public bool Handled { get; set; }
    }

    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

    /// <summary>A list box; DrawItem handlers may paint an entry and set Handled, else it is drawn as text.</summary>
    [DesignerCategory("code")]
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        private ToolTipController toolTipController;
        private ListBoxDrawItemEventHandler drawItem;
        private int hotIndex = -1;

        public ListBoxControl()
        {
            IntegralHeight = false;
        }

        public bool HotTrackItems { get; set; }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public ToolTipController ToolTipController
        {
            get => toolTipController;
            set
            {
                toolTipController = value;
                value?.Watch(this);
            }
        }

        public new event ListBoxDrawItemEventHandler DrawItem
        {
            add
            {
                drawItem += value;
                DrawMode = DrawMode.OwnerDrawFixed;
            }
            remove => drawItem -= value;
        }

        public object GetItem(int index) => index >= 0 && index < Items.Count ? Items[index] : null;

        /// <summary>The selected item's value; the selected item itself for a list without a data source.</summary>
        public new object SelectedValue
        {
            get => DataSource == null ? SelectedItem : base.SelectedValue;
            set
            {
                if (DataSource == null)
                    SelectedItem = value;
                else
                    base.SelectedValue = value;
            }
        }

        public string GetItemText(int index) => GetItemText(GetItem(index));

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            var appearance = new AppearanceObject();
            appearance.Assign(Appearance);
            bool selected = (e.State & DrawItemState.Selected) != 0;
            if (!appearance.Options.UseBackColor)
                appearance.BackColor = selected ? SystemColors.Highlight : e.Index == hotIndex && HotTrackItems ? SystemColors.ControlLight : BackColor;
            if (!appearance.Options.UseForeColor)
                appearance.ForeColor = selected ? SystemColors.HighlightText : ForeColor;
            var args = new ListBoxDrawItemEventArgs(e.Graphics, appearance, e.Bounds, Items[e.Index], e.Index, e.State);
            drawItem?.Invoke(this, args);
            if (args.Handled)
                return;
            using (var brush = new SolidBrush(appearance.BackColor))
                e.Graphics.FillRectangle(brush, e.Bounds);
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), appearance.Font ?? Font, e.Bounds, appearance.ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!HotTrackItems)
                return;
            int index = IndexFromPoint(e.Location);
            if (index != hotIndex)
            {
                hotIndex = index;
                Invalidate();
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Appearance.ApplyTo(this);
        }
    }

    public class CheckEdit : BaseEdit
    {
        private readonly CheckBox checkBox = new CheckBox { AutoSize = false, UseVisualStyleBackColor = true };
        private bool syncing;

        public CheckEdit()
        {
            HostControl(checkBox);
            checkBox.CheckStateChanged += (s, e) =>
            {
                if (syncing)
                    return;
                var p = Properties;
                EditValue = checkBox.CheckState == CheckState.Checked ? p.ValueChecked
                    : checkBox.CheckState == CheckState.Unchecked ? p.ValueUnchecked : p.ValueGrayed;
            };
            EditValue = false;
        }

        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckEdit();

        public bool Checked
        {
            get => CheckState == CheckState.Checked;
            set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
        }

        public CheckState CheckState
        {
            get => Equals(EditValue, Properties.ValueChecked) ? CheckState.Checked
                : Equals(EditValue, Properties.ValueUnchecked) ? CheckState.Unchecked : CheckState.Indeterminate;
            set => EditValue = value == CheckState.Checked ? Properties.ValueChecked
                : value == CheckState.Unchecked ? Properties.ValueUnchecked : Properties.ValueGrayed;
        }

        public override string Text
        {
            get => Properties.Caption;
            set => Properties.Caption = value;
        }

        public event EventHandler CheckedChanged;

        public event EventHandler CheckStateChanged;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            CheckStateChanged?.Invoke(this, EventArgs.Empty);
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void UpdateDisplay()
        {
            syncing = true;
            try
            {
                var state = CheckState;
                if (state == CheckState.Indeterminate && Properties.NullStyle == StyleIndeterminate.Unchecked)
                    state = CheckState.Unchecked;
                checkBox.CheckState = state;
            }
            finally
            {
                syncing = false;
            }
        }

        protected internal override void OnPropertiesChanged()
        {
            checkBox.Text = Properties.Caption;
            checkBox.AutoCheck = !Properties.ReadOnly;
            checkBox.ThreeState = Properties.AllowGrayed;
            base.OnPropertiesChanged();
        }
    }

    /// <summary>Shows Image (the EditValue) sized by Properties.SizeMode, with a context menu to load, paste or clear it.</summary>
    public class PictureEdit : BaseEdit, IPictureMenu
    {
        private PictureMenu menu;

        public PictureEdit()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Size = new Size(100, 96);
        }

        public new RepositoryItemPictureEdit Properties => (RepositoryItemPictureEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemPictureEdit();

        public Image Image
        {
            get => EditValue as Image ?? (EditValue is byte[] bytes && bytes.Length > 0 ? Image.FromStream(new MemoryStream(bytes)) : null);
            set => EditValue = value;
        }

        protected virtual PictureMenu Menu => menu ?? (menu = new PictureMenu(this));

        public event EventHandler ImageChanged;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            ImageChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right && Properties.ShowMenu)
                Menu.Show(this, e.Location);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            if (e.KeyData == (Keys.Control | Keys.C))
                Menu.CopyImage();
            else if (e.KeyData == (Keys.Control | Keys.V) && !Properties.ReadOnly)
                Menu.PasteFromClipboard();
            else if (e.KeyData == Keys.Delete && !Properties.ReadOnly)
                EditValue = null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var image = Image;
            var client = ClientRectangle;
            if (image == null)
            {
                if (!string.IsNullOrEmpty(Properties.NullText))
                    TextRenderer.DrawText(e.Graphics, Properties.NullText, Font, client, SystemColors.GrayText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
                return;
            }
            e.Graphics.DrawImage(image, ImageBounds(image.Size, client));
        }

        private Rectangle ImageBounds(Size size, Rectangle client)
        {
            switch (Properties.SizeMode)
            {
                case PictureSizeMode.Stretch:
                    return client;
                case PictureSizeMode.StretchHorizontal:
                    return new Rectangle(client.X, client.Y + (client.Height - size.Height) / 2, client.Width, size.Height);
                case PictureSizeMode.StretchVertical:
                    return new Rectangle(client.X + (client.Width - size.Width) / 2, client.Y, size.Width, client.Height);
                case PictureSizeMode.Zoom:
                case PictureSizeMode.Squeeze:
                    double scale = Math.Min((double)client.Width / size.Width, (double)client.Height / size.Height);
                    if (Properties.SizeMode == PictureSizeMode.Squeeze)
                        scale = Math.Min(scale, 1.0);
                    var w = (int)(size.Width * scale);
                    var h = (int)(size.Height * scale);
                    return new Rectangle(client.X + (client.Width - w) / 2, client.Y + (client.Height - h) / 2, w, h);
                default:
                    return new Rectangle(client.Location, size);
            }
        }

        Image IPictureMenu.Image
        {
            get => Image;
            set => Image = value;
        }

        bool IPictureMenu.ReadOnly => Properties.ReadOnly;
    }

    /// <summary>Sets an int EditValue with a track bar between Properties.Minimum and Maximum.</summary>
    public class ZoomTrackBarControl : BaseEdit
    {
        private readonly TrackBar trackBar = new TrackBar { TickStyle = TickStyle.None, AutoSize = false };
        private bool syncing;

        public ZoomTrackBarControl()
        {
            HostControl(trackBar);
            trackBar.ValueChanged += (s, e) =>
            {
                if (!syncing)
                    EditValue = trackBar.Value;
            };
            Size = new Size(150, 24);
        }

        public new RepositoryItemZoomTrackBar Properties => (RepositoryItemZoomTrackBar)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemZoomTrackBar();

        public int Value
        {
            get => EditValue == null ? Properties.Minimum : Convert.ToInt32(EditValue);
            set => EditValue = value;
        }

        protected override void UpdateDisplay()
        {
            syncing = true;
            try
            {
                trackBar.Value = Math.Max(trackBar.Minimum, Math.Min(trackBar.Maximum, Value));
            }
            finally
            {
                syncing = false;
            }
        }

        protected internal override void OnPropertiesChanged()
        {
            trackBar.Minimum = Properties.Minimum;
            trackBar.Maximum = Math.Max(Properties.Minimum, Properties.Maximum);
            trackBar.SmallChange = Properties.SmallChange;
            trackBar.LargeChange = Properties.LargeChange;
            trackBar.Enabled = !Properties.ReadOnly;
            base.OnPropertiesChanged();
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>An editor whose image a PictureMenu edits.</summary>
    public interface IPictureMenu
    {
        Image Image { get; set; }
        bool ReadOnly { get; }
    }

    /// <summary>The context menu of a picture editor: cut, copy, paste, delete, load and save the image.</summary>
    public class PictureMenu
    {
        private OpenFileDialog openFile;
        private SaveFileDialog saveFile;

        public PictureMenu(IPictureMenu menuControl)
        {
            MenuControl = menuControl;
        }

        protected IPictureMenu MenuControl { get; }

        internal void Show(Control control, Point point)
        {
            var strip = new ContextMenuStrip();
            var loc = Localizer.Active;
            bool hasImage = MenuControl.Image != null;
            bool canEdit = !MenuControl.ReadOnly;
            strip.Items.Add(loc.GetLocalizedString(StringId.PictureEditMenuCut), null, (s, e) => { CopyImage(); MenuControl.Image = null; }).Enabled = hasImage && canEdit;
            strip.Items.Add(loc.GetLocalizedString(StringId.PictureEditMenuCopy), null, (s, e) => CopyImage()).Enabled = hasImage;
            strip.Items.Add(loc.GetLocalizedString(StringId.PictureEditMenuPaste), null, (s, e) => PasteFromClipboard()).Enabled = canEdit && Clipboard.ContainsImage();
            strip.Items.Add(loc.GetLocalizedString(StringId.PictureEditMenuDelete), null, (s, e) => MenuControl.Image = null).Enabled = hasImage && canEdit;
            strip.Items.Add(new ToolStripSeparator());
            strip.Items.Add(loc.GetLocalizedString(StringId.PictureEditMenuLoad), null, (s, e) => LoadImage()).Enabled = canEdit;
            strip.Items.Add(loc.GetLocalizedString(StringId.PictureEditMenuSave), null, (s, e) => SaveImage()).Enabled = hasImage;
            strip.Closed += (s, e) => control.BeginInvoke(new Action(strip.Dispose));
            strip.Show(control, point);
        }

        internal void CopyImage()
        {
            if (MenuControl.Image != null)
                Clipboard.SetImage(MenuControl.Image);
        }

        internal void PasteFromClipboard()
        {
            if (Clipboard.ContainsImage())
                PasteImage(Clipboard.GetImage());
        }

        /// <summary>Asks for a picture file and pastes its image.</summary>
        protected virtual void LoadImage()
        {
            if (openFile == null)
                openFile = new OpenFileDialog { Filter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico;*.tif;*.tiff;*.emf;*.wmf|All files|*.*" };
            if (openFile.ShowDialog() != DialogResult.OK)
                return;
            Image image;
            using (var stream = File.OpenRead(openFile.FileName))
                image = Image.FromStream(new MemoryStream(ReadAll(stream)));
            PasteImage(image);
        }

        private static byte[] ReadAll(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        protected virtual void SaveImage()
        {
            if (saveFile == null)
                saveFile = new SaveFileDialog { Filter = "PNG|*.png|Bitmap|*.bmp|JPEG|*.jpg", DefaultExt = "png" };
            if (MenuControl.Image != null && saveFile.ShowDialog() == DialogResult.OK)
                MenuControl.Image.Save(saveFile.FileName, saveFile.FilterIndex == 2 ? ImageFormat.Bmp : saveFile.FilterIndex == 3 ? ImageFormat.Jpeg : ImageFormat.Png);
        }

        protected virtual void PasteImage(Image image)
        {
            MenuControl.Image = image;
        }
    }
}
