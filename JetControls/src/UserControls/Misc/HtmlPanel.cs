/*
 * Converts the HTML given as Text to plain text once, when Text is set, and keeps the result.
 * OnPaint draws that cached text with tabs expanded and word wrap, offset by the scroll position
 * and the padding.
 */
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.Misc
{
    /// <summary>
    /// Scrollable panel that shows the HTML given as Text: table rows become lines, cells are
    /// separated by tabs, a rule becomes a line of dashes; other tags are dropped.
    /// </summary>
    public class HtmlPanel : Panel
    {
        /// <summary>
        /// Cached conversion of Text, empty until Text is set.
        /// </summary>
        private string _plainText = string.Empty;

        public HtmlPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                // Converting on assignment keeps the regular expressions out of every paint, and
                // Invalidate then repaints the new text.
                _plainText = ToPlainText(value);
                Invalidate();
            }
        }

        private static string ToPlainText(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            // Line breaks in the source become spaces first, so only tags produce line breaks.
            // Example: "<tr><td>A</td><td>B</td></tr>" becomes "A\tB\t\n", then "A\tB\n" once
            // blanks around the newline are removed, and "A\tB" after trimming.
            string text = Regex.Replace(html, @"[\r\n]+", " ");
            text = Regex.Replace(text, @"<hr[^>]*>", "----------", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</tr\s*>|<br[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</td\s*>", "\t", RegexOptions.IgnoreCase);
            // Every tag left over is removed, including unknown ones.
            text = Regex.Replace(text, @"<[^>]*>", string.Empty);
            text = Regex.Replace(text, @"[ \t]*\n[ \t]*", "\n");
            // Entities are decoded only after the tags are stripped, so an encoded "&lt;" becomes
            // a literal '<' and is not removed as a tag.
            return WebUtility.HtmlDecode(text).Trim();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A height of int.MaxValue / 2 leaves the text unclipped vertically while leaving room
            // to add the Y offset without overflow.
            var bounds = new Rectangle(AutoScrollPosition.X + Padding.Left, AutoScrollPosition.Y + Padding.Top,
                                       ClientSize.Width - Padding.Horizontal, int.MaxValue / 2);
            // NoPrefix keeps '&' from being drawn as a mnemonic underline.
            TextRenderer.DrawText(e.Graphics, _plainText, Font, bounds, ForeColor,
                                  TextFormatFlags.ExpandTabs | TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
        }
    }
}
