// Stand-in for the DevExpress UI library (Utils): appearance, formatting and small shared types.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public enum HorzAlignment { Default, Near, Center, Far }

    public enum VertAlignment { Default, Top, Center, Bottom }

    public enum WordWrap { Default, Wrap, NoWrap }

    public enum FormatType { None, Numeric, DateTime, Custom }

    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }

        internal void Assign(TextOptions source)
        {
            HAlignment = source.HAlignment;
            VAlignment = source.VAlignment;
            WordWrap = source.WordWrap;
        }

        internal ContentAlignment ToContentAlignment()
        {
            int column = HAlignment == HorzAlignment.Center ? 1 : HAlignment == HorzAlignment.Far ? 2 : 0;
            int row = VAlignment == VertAlignment.Top ? 0 : VAlignment == VertAlignment.Bottom ? 2 : 1;
            return (ContentAlignment)(1 << (row * 4 + column));
        }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseImage { get; set; }

        internal void Assign(AppearanceOptions source)
        {
            UseBackColor = source.UseBackColor;
            UseForeColor = source.UseForeColor;
            UseFont = source.UseFont;
            UseTextOptions = source.UseTextOptions;
            UseBorderColor = source.UseBorderColor;
            UseImage = source.UseImage;
        }
    }

    /// <summary>Colours, font and alignment of one part of a control; a value counts where its Options.UseXxx is set.</summary>
    public class AppearanceObject
    {
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        private Font font;

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        public Color BackColor
        {
            get => backColor;
            set { backColor = value; Options.UseBackColor = true; }
        }

        public Color BackColor2 { get; set; }

        public Color ForeColor
        {
            get => foreColor;
            set { foreColor = value; Options.UseForeColor = true; }
        }

        public Color BorderColor { get; set; }

        public Font Font
        {
            get => font ?? Control.DefaultFont;
            set { font = value; Options.UseFont = true; }
        }

        public Image Image { get; set; }

        public virtual void Assign(AppearanceObject source)
        {
            backColor = source.backColor;
            BackColor2 = source.BackColor2;
            foreColor = source.foreColor;
            BorderColor = source.BorderColor;
            font = source.font;
            Image = source.Image;
            Options.Assign(source.Options);
            TextOptions.Assign(source.TextOptions);
        }

        public void Reset()
        {
            Assign(new AppearanceObject());
        }

        public Brush GetForeBrush(DevExpress.Utils.Drawing.GraphicsCache cache) => new SolidBrush(foreColor.IsEmpty ? SystemColors.ControlText : foreColor);

        /// <summary>The string format that the alignment and word wrap of TextOptions give.</summary>
        public StringFormat GetStringFormat()
        {
            var format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter };
            format.Alignment = TextOptions.HAlignment == HorzAlignment.Center ? StringAlignment.Center : TextOptions.HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            format.LineAlignment = TextOptions.VAlignment == VertAlignment.Top ? StringAlignment.Near : TextOptions.VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (TextOptions.WordWrap != WordWrap.Wrap)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            return format;
        }

        public void DrawString(DevExpress.Utils.Drawing.GraphicsCache cache, string text, Rectangle bounds) => DrawString(cache, text, bounds, GetStringFormat());

        public void DrawString(DevExpress.Utils.Drawing.GraphicsCache cache, string text, Rectangle bounds, StringFormat format)
        {
            using (var brush = GetForeBrush(cache))
                cache.Graphics.DrawString(text ?? "", font ?? Control.DefaultFont, brush, bounds, format);
        }

        /// <summary>Copies the values that are in use onto a cell style.</summary>
        internal void ApplyTo(DataGridViewCellStyle style)
        {
            if (Options.UseBackColor && !backColor.IsEmpty) style.BackColor = backColor;
            if (Options.UseForeColor && !foreColor.IsEmpty) style.ForeColor = foreColor;
            if (Options.UseFont && font != null) style.Font = font;
            if (Options.UseTextOptions) style.Alignment = (DataGridViewContentAlignment)(int)TextOptions.ToContentAlignment();
        }

        /// <summary>Copies the values that are in use onto a control.</summary>
        internal void ApplyTo(Control control)
        {
            if (Options.UseBackColor && !backColor.IsEmpty) control.BackColor = backColor;
            if (Options.UseForeColor && !foreColor.IsEmpty) control.ForeColor = foreColor;
            if (Options.UseFont && font != null) control.Font = font;
        }
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    /// <summary>How a value is turned into display text.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";
        public IFormatProvider Format { get; set; }

        public virtual string GetDisplayText(object value)
        {
            if (value == null || value == DBNull.Value)
                return "";
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && value is IFormattable formattable)
                return FormatString.Contains("{")
                    ? string.Format(Format ?? CultureInfo.CurrentCulture, FormatString, value)
                    : formattable.ToString(FormatString, Format ?? CultureInfo.CurrentCulture);
            return Convert.ToString(value, Format ?? CultureInfo.CurrentCulture);
        }

        public void Assign(FormatInfo source)
        {
            FormatType = source.FormatType;
            FormatString = source.FormatString;
            Format = source.Format;
        }
    }

    public class KeyShortcut
    {
        public KeyShortcut(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; }

        public bool IsExist => Key != Keys.None;
    }

    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta) : base(button, clicks, x, y, delta)
        {
        }

        public bool Handled { get; set; }

        public static DXMouseEventArgs GetMouseArgs(MouseEventArgs e)
        {
            return e as DXMouseEventArgs ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
        }
    }
}
