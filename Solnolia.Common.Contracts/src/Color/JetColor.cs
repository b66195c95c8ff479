/*
 * Holds a serializable RGB color and converts it between byte arrays, packed integers,
 * System.Drawing colors and text such as RGB(r,g,b), #RRGGBB or a plain number. JetColorConverter
 * lets TypeDescriptor users turn strings and Colors into JetColor and back. It checks strings with
 * JetColor.IsValidColorString before parsing them. Static helpers translate OLE colors and draw a
 * swatch next to its RGB text. No alpha is stored, and GetColor always returns an opaque color.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Solnolia.Common.Contracts.Color
{
    /// <summary>
    /// Accepts strings and Colors as sources and produces strings or Colors; any other type falls
    /// through to the TypeConverter base behaviour.
    /// </summary>
    public class JetColorConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(System.String) ||
                 sourceType == typeof(System.Drawing.Color) ||
                 sourceType == typeof(System.String))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // A null source yields black rather than null.
            if (value == null)
            {
                return new JetColor();
            }
            if (value is System.String)
            {
                // Only the RGB(r,g,b) form is accepted here. Hex and plain-number strings, which
                // the JetColor string constructor could parse, make this return null instead of
                // throwing. A string such as RGB(300,0,0) matches the pattern, but Convert.ToByte
                // then throws OverflowException.
                if (JetColor.IsValidColorString(value as String))
                {
                    return new JetColor(value as System.String);
                }
                else
                {
                    return null;
                }
            }
            // The Color's alpha is dropped; only R, G and B are copied.
            if (value is System.Drawing.Color)
            {
                return new JetColor((System.Drawing.Color)value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.String) ||
                 destinationType == typeof(System.Drawing.Color) ||
                 destinationType == typeof(System.String))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A value that is not a JetColor leaves aJetColor null, so every request for it goes
            // to the base converter. The string result has the RGB(r,g,b) form, which ConvertFrom
            // reads back.
            JetColor aJetColor = value as JetColor;
            if ((destinationType == typeof(System.String)) && (aJetColor != null))
            {
                return aJetColor.ToString();
            }
            if ((destinationType == typeof(System.Drawing.Color)) && (aJetColor != null))
            {
                return aJetColor.GetColor();
            }
            if ((destinationType == typeof(System.String)) && (aJetColor != null))
            {
                return aJetColor.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Serialized by DataContractSerializer as an element named Color with an empty namespace,
    /// holding Red, Green and Blue in that order.
    /// </summary>
    [TypeConverter(typeof(JetColorConverter))]
    [DataContract(Name = "Color", Namespace = "")]
    public class JetColor
    {
        #region Constructors
        public JetColor()
        {
            Red = 0;
            Green = 0;
            Blue = 0;
        }

        public JetColor(byte byRed, byte byGeen, byte byBlue)
        {
            Red = byRed;
            Green = byGeen;
            Blue = byBlue;
        }

        public JetColor(byte[] byRgb)
        {
            if (byRgb.Length != 3)
            {
                throw new Exception("Array must have a length of 3.");
            }
            Red = byRgb[0];
            Green = byRgb[1];
            Blue = byRgb[2];
        }

        /// <summary>
        /// BitConverter uses machine byte order; on little-endian hardware 0x00030201 gives Red 1,
        /// Green 2 and Blue 3. The top byte is ignored. GetRgbInt32 is the inverse.
        /// </summary>
        public JetColor(int nArgb)
        {
            Byte[] bytes = System.BitConverter.GetBytes(nArgb);
            Red = bytes[0];
            Green = bytes[1];
            Blue = bytes[2];
        }

        public JetColor(System.Drawing.Color color)
        {
            Red = color.R;
            Green = color.G;
            Blue = color.B;
        }

        /// <summary>
        /// The parsers are tried in turn (three separated numbers, then hex after a marker
        /// character, then a plain integer), and the first that succeeds wins. If none does, an
        /// Exception is thrown.
        /// </summary>
        public JetColor(String strColor)
        {
            bool bParsed = false;
            // on Byte boundaries separated by , or ; or RGB()
            strColor = strColor.Trim();

            // Splits on the literal RGB, semicolons, commas and parentheses, so "RGB(10, 20, 30)"
            // and "10;20;30" both give three parts. Convert.ToByte tolerates the surrounding
            // spaces.
            String[] arStr = strColor.Split(new String[] { "RGB", ";", ",", "(", ")" }, StringSplitOptions.RemoveEmptyEntries);
            if (arStr.Length == 3)
            {
                Red = Convert.ToByte(arStr[0]);
                Green = Convert.ToByte(arStr[1]);
                Blue = Convert.ToByte(arStr[2]);
                bParsed = true;
            }

            // color with # or 0x
            int nPos = strColor.IndexOfAny("#hHxX".ToCharArray());
            // Needs a marker followed by at least six characters and reads only the last six. Both
            // "#FF8000" and "0x00FF8000" give Red 255, Green 128 and Blue 0.
            if ((!bParsed) && (nPos > -1) && (strColor.Length > nPos + 6))
            {
                strColor = strColor.Substring(strColor.Length - 6);// last 6 chars
                Red = Convert.ToByte(strColor.Substring(0, 2), 16);
                Green = Convert.ToByte(strColor.Substring(2, 2), 16);
                Blue = Convert.ToByte(strColor.Substring(4, 2), 16);
                bParsed = true;
            }

            // pure number 
            int nValue;
            // "255" parses as Red 255, Green 0, Blue 0, using the same byte layout as the int
            // constructor.
            if ((!bParsed) && (int.TryParse(strColor, out nValue)))
            {
                Byte[] bytes = System.BitConverter.GetBytes(nValue);
                Red = bytes[0];
                Green = bytes[1];
                Blue = bytes[2];
                bParsed = true;
            }

            if (!bParsed)
            {
                throw new Exception("Cannot parse colorstring " + strColor);
            }
        }
        #endregion

        #region Public
        public override String ToString()
        {
            return String.Format("RGB({0:0},{1:0},{2:0})", Red, Green, Blue);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            JetColor col = obj as JetColor;
            if (col == null) { return false; }
            return ((col.Red == Red) && (col.Green == Green) && (col.Blue == Blue));
        }

        /// <summary>
        /// Colors that are equal by RGB build identical opaque Color values, so their hash codes
        /// agree with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return GetColor().GetHashCode();
        }

        /// <summary>
        /// Gives (255,128,0) as "#FF8000", which the string constructor reads back through its hex
        /// branch.
        /// </summary>
        public String ToHtmlColorString()
        {
            return String.Format("#{0:X2}{1:X2}{2:X2}", Red, Green, Blue);
        }

        public Byte[] GetRgb()
        {
            Byte[] rgb = new Byte[3];
            rgb[0] = Red;
            rgb[1] = Green;
            rgb[2] = Blue;
            return rgb;
        }

        public int GetRgbInt32()
        {
            // The fourth byte stays zero, so the result is Red + Green×256 + Blue×65536 on
            // little-endian hardware. For (1,2,3) that is 197121.
            byte[] br = new byte[4];
            br[0] = Red;
            br[1] = Green;
            br[2] = Blue;
            return BitConverter.ToInt32(br, 0);
        }

        public System.Drawing.Color GetColor()
        {
            return System.Drawing.Color.FromArgb(Red, Green, Blue);
        }

        [DataMember(Name = "Red", Order = 1)]        
        public Byte Red { get; set; }

        [DataMember(Name = "Green", Order = 2)]        
        public Byte Green { get; set; }

        [DataMember(Name = "Blue", Order = 3)]        
        public Byte Blue { get; set; }

        #endregion

        #region Static

        public static System.Drawing.Color FromColorRef(int colorRef)
        {
            return ColorTranslator.FromOle(colorRef);
        }

        public static int ToColorRef(System.Drawing.Color color)
        {
            return ColorTranslator.ToOle(color);
        }

        public static void DrawColorWithRgbText(Graphics graphics, Rectangle bounds, System.Drawing.Color color, System.Drawing.Color rgbTextColor, Font font)
        {
            // The swatch is 20 px wide and inset 2 px from the top-left. Bounds (0,0,100,20) give
            // a swatch at (2,2) of size 20×16, with the text drawn at x=29, y=2. The brushes and
            // the pen are disposed by the using blocks.
            Rectangle rect = new Rectangle(new Point(bounds.X + 2, bounds.Y + 2),
                                                new Size(20, (bounds.Height - 4)));
            using (SolidBrush swatchBrush = new SolidBrush(color))
            {
                using (SolidBrush textBrush = new SolidBrush(rgbTextColor))
                {
                    using (Pen pen = new Pen(rgbTextColor))
                    {
                        graphics.FillRectangle(swatchBrush, rect);
                        graphics.DrawRectangle(pen, rect);
                        graphics.DrawString(ToRgb(color), font, textBrush, rect.Right + 7, bounds.Y + 2);
                    }
                }
            }
        }

        public static String ToRgb(System.Drawing.Color color)
        {
            return String.Format("RGB({0},{1},{2})", color.R, color.G, color.B);
        }

        public static bool IsValidColorString(String colorString)
        {
            // Requires uppercase RGB, three 1–3 digit numbers and optional whitespace, with
            // nothing after the closing parenthesis. A null string makes Regex.Match throw
            // ArgumentNullException.
            Regex regEx = new Regex(@"^RGB\s*\(\s*\d{1,3}\s*,\s*\d{1,3}\s*,\s*\d{1,3}\s*\)\s*\z");
            Match m = regEx.Match(colorString);

            return (m.Success == true);
        }
        #endregion
    }
}
