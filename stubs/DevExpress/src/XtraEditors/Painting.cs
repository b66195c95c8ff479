// Stand-in for the DevExpress UI library (XtraEditors.ViewInfo, .Drawing, .Mask, .Registrator;
// Utils.Drawing): how an editor's value is measured and painted without a live editor, and the
// mask settings of text editors.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.Utils.Drawing
{
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; }

        public void FillRectangle(Brush brush, Rectangle rect) => Graphics.FillRectangle(brush, rect);

        public void DrawString(string text, Font font, Brush brush, Rectangle rect, StringFormat format) => Graphics.DrawString(text, font, brush, rect, format);

        /// <summary>
        /// Each call here creates a new brush that this cache neither keeps nor disposes. In
        /// DevExpress, the cache hands out cached brushes that it owns itself.
        /// </summary>
        public Brush GetSolidBrush(Color color) => new SolidBrush(color);

        /// <summary>
        /// The body is empty in this stub. The DevExpress GraphicsCache releases the drawing
        /// objects it cached when it is disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public enum EditHitTest { None, MaskBox, Button, Glyph, Image, Link }

    public class EditHitInfo
    {
        public EditHitInfo(EditHitTest hitTest, Point hitPoint)
        {
            HitTest = hitTest;
            HitPoint = hitPoint;
        }

        public EditHitTest HitTest { get; }
        public Point HitPoint { get; }
    }

    /// <summary>An editor whose height follows its content.</summary>
    public interface IHeightAdaptable
    {
        int CalcHeight(GraphicsCache cache, int width);
    }

    /// <summary>The value and bounds of an editor for painting it without a live editor.</summary>
    public class BaseEditViewInfo
    {
        public BaseEditViewInfo(RepositoryItem item)
        {
            Item = item;
        }

        public RepositoryItem Item { get; }
        public object EditValue { get; set; }
        public Rectangle Bounds { get; set; }
        public string DisplayText => Item.GetDisplayText(EditValue);

        /// <summary>
        /// This stub only stores the bounds and ignores the graphics, mouse buttons and mouse
        /// position. DevExpress uses them to lay out the editor and set its hot-tracking state.
        /// </summary>
        public virtual void CalcViewInfo(Graphics g, MouseButtons buttons, Point mousePosition, Rectangle bounds)
        {
            Bounds = bounds;
        }

        public virtual EditHitInfo CalcHitInfo(Point point)
        {
            return new EditHitInfo(Bounds.Contains(point) ? EditHitTest.MaskBox : EditHitTest.None, point);
        }

        protected int CalcMinHeight(Graphics g)
        {
            var font = Item.Appearance.Font ?? Control.DefaultFont;
            return (int)Math.Ceiling(font.GetHeight(g)) + 6;
        }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class ControlGraphicsInfoArgs
    {
        public ControlGraphicsInfoArgs(BaseEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds)
        {
            ViewInfo = viewInfo;
            Cache = cache;
            Bounds = bounds;
        }

        public BaseEditViewInfo ViewInfo { get; }
        public GraphicsCache Cache { get; }
        public Rectangle Bounds { get; }
        public Graphics Graphics => Cache.Graphics;
    }

    /// <summary>Paints an editor's display text in its bounds.</summary>
    public class BaseEditPainter
    {
        public virtual void Draw(ControlGraphicsInfoArgs info)
        {
            var viewInfo = info.ViewInfo;
            var appearance = viewInfo.Item.Appearance;
            var bounds = viewInfo.Bounds.IsEmpty ? info.Bounds : viewInfo.Bounds;
            if (appearance.Options.UseBackColor && !appearance.BackColor.IsEmpty)
                using (var brush = new SolidBrush(appearance.BackColor))
                    info.Graphics.FillRectangle(brush, bounds);
            TextRenderer.DrawText(info.Graphics, viewInfo.DisplayText, appearance.Font ?? Control.DefaultFont, bounds,
                appearance.Options.UseForeColor ? appearance.ForeColor : SystemColors.ControlText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = "";
        public bool UseMaskAsDisplayFormat { get; set; }
        public bool IgnoreMaskBlank { get; set; } = true;
        public bool ShowPlaceHolders { get; set; } = true;
        public char PlaceHolder { get; set; } = '_';
        public bool SaveLiteral { get; set; } = true;
        public bool BeepOnError { get; set; }

        public void Assign(MaskProperties source)
        {
            MaskType = source.MaskType;
            EditMask = source.EditMask;
            UseMaskAsDisplayFormat = source.UseMaskAsDisplayFormat;
            IgnoreMaskBlank = source.IgnoreMaskBlank;
            ShowPlaceHolders = source.ShowPlaceHolders;
            PlaceHolder = source.PlaceHolder;
            SaveLiteral = source.SaveLiteral;
            BeepOnError = source.BeepOnError;
        }
    }
}

namespace DevExpress.XtraEditors.Registrator
{
    /// <summary>Marks a repository item class that a static method of the given name registers.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UserRepositoryItemAttribute : Attribute
    {
        public UserRepositoryItemAttribute(string registerMethodName)
        {
            RegisterMethodName = registerMethodName;
        }

        public string RegisterMethodName { get; }
    }
}
