// Stand-in for the DevExpress UI library (Utils): tool tips, super tips and the controller that shows them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.ViewInfo;

namespace DevExpress.Utils
{
    public enum ToolTipType { Default, Standard, SuperTip }

    public abstract class BaseToolTipItem
    {
    }

    public class ToolTipItem : BaseToolTipItem
    {
        public string Text { get; set; } = "";
        public Image Image { get; set; }
        /// <summary>
        /// ImageToTextDistance is never read here: an item's image is drawn on its own line above
        /// its text, whereas in DevExpress the image sits beside the text with this gap between
        /// them.
        /// </summary>
        public int ImageToTextDistance { get; set; }
    }

    /// <summary>
    /// A title item is measured and drawn like any other item, in the same font, while DevExpress
    /// gives super tip titles their own (bold) look.
    /// </summary>
    public class ToolTipTitleItem : ToolTipItem
    {
    }

    public class ToolTipItemCollection : Collection<BaseToolTipItem>
    {
        public ToolTipItem Add(string text)
        {
            var item = new ToolTipItem { Text = text };
            Add(item);
            return item;
        }
    }

    public class SuperToolTip : ICloneable
    {
        public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();

        /// <summary>
        /// This flag is only stored and copied by Assign; item texts are always drawn as plain
        /// text, so HTML tags show literally, whereas DevExpress formats them when HTML text is
        /// allowed.
        /// </summary>
        public DefaultBoolean AllowHtmlText { get; set; }

        public int DistanceBetweenItems { get; set; }

        public bool IsEmpty => Items.Count == 0;

        /// <summary>The text of all items, one line each.</summary>
        internal string Text => string.Join(Environment.NewLine, Items.OfType<ToolTipItem>().Select(i => i.Text).Where(t => !string.IsNullOrEmpty(t)));

        public virtual void Assign(SuperToolTip source)
        {
            Items.Clear();
            foreach (var item in source.Items)
                Items.Add(item);
            AllowHtmlText = source.AllowHtmlText;
            DistanceBetweenItems = source.DistanceBetweenItems;
        }

        public virtual object Clone()
        {
            var clone = new SuperToolTip();
            clone.Assign(this);
            return clone;
        }

        protected virtual BaseToolTipItemViewInfo CreateViewInfo()
        {
            return new ToolTipContainerViewInfo(this);
        }

        internal BaseToolTipItemViewInfo GetViewInfo() => CreateViewInfo();
    }

    /// <summary>What the controller shows for the object under the mouse.</summary>
    public class ToolTipControlInfo
    {
        public ToolTipControlInfo()
        {
        }

        public ToolTipControlInfo(object obj, string text)
        {
            Object = obj;
            Text = text;
        }

        public object Object { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public Image ToolTipImage { get; set; }
        public ToolTipType ToolTipType { get; set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, object selectedObject, ToolTipControlInfo info, Point controlMousePosition)
        {
            SelectedControl = control;
            SelectedObject = selectedObject;
            Info = info;
            ControlMousePosition = controlMousePosition;
        }

        public Control SelectedControl { get; }
        public object SelectedObject { get; }
        public ToolTipControlInfo Info { get; set; }
        public Point ControlMousePosition { get; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public string ToolTip { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public Image ToolTipImage { get; set; }
        public ToolTipType ToolTipType { get; set; }
    }

    public class ToolTipControllerCalcSizeEventArgs : EventArgs
    {
        public ToolTipControllerCalcSizeEventArgs(ToolTipControllerShowEventArgs showInfo, Size size)
        {
            ShowInfo = showInfo;
            Size = size;
        }

        public ToolTipControllerShowEventArgs ShowInfo { get; }
        public Size Size { get; set; }
    }

    public delegate void ToolTipControllerCalcSizeEventHandler(object sender, ToolTipControllerCalcSizeEventArgs e);

    /// <summary>
    /// Shows the tool tips of the controls that use it: fixed texts set with SetToolTip, and for
    /// other controls whatever GetActiveObjectInfo gives for the point under the mouse. A super tip
    /// is drawn item by item (images and texts) inside the content margins of its view info.
    /// </summary>
    public class ToolTipController : Component
    {
        private static ToolTipController defaultController;
        private readonly ToolTip toolTip = new ToolTip { OwnerDraw = true };
        private readonly HashSet<Control> watched = new HashSet<Control>();
        private readonly Dictionary<Control, object> shownObjects = new Dictionary<Control, object>();
        private ToolTipControllerShowEventArgs current;

        public ToolTipController()
        {
            toolTip.Popup += OnPopup;
            toolTip.Draw += OnDraw;
        }

        public ToolTipController(IContainer container) : this()
        {
            container?.Add(this);
        }

        public static ToolTipController DefaultController => defaultController ?? (defaultController = new ToolTipController());

        /// <summary>
        /// This type, like the ToolTipType copied from ToolTipControlInfo, is not read: a non-empty
        /// super tip is always drawn in preference to the plain text, while DevExpress picks the
        /// standard or super tip look by this type.
        /// </summary>
        public ToolTipType ToolTipType { get; set; }

        /// <summary>
        /// Stored but never read here; the text goes to TextRenderer as it is, with no HTML
        /// formatting as DevExpress applies when this is true.
        /// </summary>
        public bool AllowHtmlText { get; set; }

        public int AutoPopDelay
        {
            get => toolTip.AutoPopDelay;
            set => toolTip.AutoPopDelay = value;
        }

        public int InitialDelay
        {
            get => toolTip.InitialDelay;
            set => toolTip.InitialDelay = value;
        }

        public bool Active
        {
            get => toolTip.Active;
            set => toolTip.Active = value;
        }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        public event ToolTipControllerCalcSizeEventHandler CalcSize;

        public void SetToolTip(Control control, string text)
        {
            toolTip.SetToolTip(control, text);
        }

        public string GetToolTip(Control control) => toolTip.GetToolTip(control);

        /// <summary>Makes the controller ask GetActiveObjectInfo whenever the mouse moves over the control.</summary>
        internal void Watch(Control control)
        {
            if (control == null || !watched.Add(control))
                return;
            control.MouseMove += (s, e) => ShowFor(control, e.Location);
            control.MouseLeave += (s, e) =>
            {
                toolTip.Hide(control);
                shownObjects.Remove(control);
            };
        }

        private void ShowFor(Control control, Point point)
        {
            var args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, null, null, point);
            GetActiveObjectInfo?.Invoke(this, args);
            var info = args.Info;
            if (info == null)
            {
                if (shownObjects.Remove(control))
                    toolTip.Hide(control);
                return;
            }
            if (shownObjects.TryGetValue(control, out var shown) && Equals(shown, info.Object))
                return;
            shownObjects[control] = info.Object;
            // Title is carried into current but Parts never yields it, so a plain tip shows no
            // title line, unlike DevExpress, which shows the title above the text.
            current = new ToolTipControllerShowEventArgs
            {
                ToolTip = info.Text, Title = info.Title, SuperTip = info.SuperTip, ToolTipImage = info.ToolTipImage, ToolTipType = info.ToolTipType
            };
            var text = info.SuperTip != null && !info.SuperTip.IsEmpty ? info.SuperTip.Text : info.Text;
            toolTip.Show(string.IsNullOrEmpty(text) ? " " : text, control, point.X + 12, point.Y + 18, toolTip.AutoPopDelay);
        }

        private Padding Margins()
        {
            var viewInfo = current?.SuperTip?.GetViewInfo() as ToolTipContainerViewInfo;
            if (viewInfo == null)
                return new Padding(4);
            return DevExpress.Skins.CommonSkins.GetSkin(viewInfo.LookAndFeel)[DevExpress.Skins.CommonSkins.SkinToolTipWindow].ContentMargins.ToPadding();
        }

        private IEnumerable<object> Parts(ToolTipControllerShowEventArgs info, string fallbackText)
        {
            if (info?.SuperTip != null && !info.SuperTip.IsEmpty)
            {
                foreach (var item in info.SuperTip.Items.OfType<ToolTipItem>())
                {
                    if (item.Image != null)
                        yield return item.Image;
                    if (!string.IsNullOrEmpty(item.Text))
                        yield return item.Text;
                }
                yield break;
            }
            if (info?.ToolTipImage != null)
                yield return info.ToolTipImage;
            yield return info?.ToolTip ?? fallbackText;
        }

        /// <summary>Sizes the tip to its items plus margins, then lets CalcSize change that.</summary>
        private void OnPopup(object sender, PopupEventArgs e)
        {
            var info = current;
            if (info == null || !shownObjects.ContainsKey(e.AssociatedControl))
            {
                info = null;
                current = null;
            }
            var margins = Margins();
            int distance = info?.SuperTip?.DistanceBetweenItems ?? 0;
            int width = 0, height = 0;
            foreach (var part in Parts(info, toolTip.GetToolTip(e.AssociatedControl)))
            {
                var size = part is Image image ? image.Size : TextRenderer.MeasureText(part as string ?? "", SystemFonts.StatusFont);
                width = Math.Max(width, size.Width);
                height += (height > 0 ? distance : 0) + size.Height;
            }
            var result = new Size(width + margins.Horizontal, height + margins.Vertical);
            if (info != null)
            {
                var calc = new ToolTipControllerCalcSizeEventArgs(info, result);
                CalcSize?.Invoke(this, calc);
                result = calc.Size;
            }
            e.ToolTipSize = result;
        }

        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            var info = current != null && shownObjects.ContainsKey(e.AssociatedControl) ? current : null;
            var margins = Margins();
            int y = e.Bounds.Top + margins.Top;
            int distance = info?.SuperTip?.DistanceBetweenItems ?? 0;
            foreach (var part in Parts(info, e.ToolTipText))
            {
                if (part is Image image)
                {
                    e.Graphics.DrawImage(image, e.Bounds.Left + margins.Left, y, image.Width, image.Height);
                    y += image.Height + distance;
                }
                else
                {
                    var text = part as string ?? "";
                    var size = TextRenderer.MeasureText(text, SystemFonts.StatusFont);
                    TextRenderer.DrawText(e.Graphics, text, SystemFonts.StatusFont, new Point(e.Bounds.Left + margins.Left, y), SystemColors.InfoText);
                    y += size.Height + distance;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.Utils.ViewInfo
{
    public class BaseToolTipItemViewInfo
    {
    }

    public class ToolTipContainerViewInfo : BaseToolTipItemViewInfo
    {
        internal ToolTipContainerViewInfo(SuperToolTip superTip)
        {
            SuperTip = superTip;
        }

        public SuperToolTip SuperTip { get; }

        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel => DevExpress.LookAndFeel.UserLookAndFeel.Default;
    }
}
