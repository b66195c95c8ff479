/*
 * Shows a node's value as a color swatch, painted by JetColor.DrawColorWithRgbText, with a push
 * button drawn over the right edge of the same cell. RetrieveColor maps the bound value to a
 * color; if it is unset or the value is null, nothing is drawn. The button width is the measured
 * ButtonText plus padding. It is cached in _buttonTextSize and recomputed when ButtonText changes
 * or the cache is empty.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Solnolia.Common.Contracts.Color;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    [ComVisible(false)]
    public class NodeColorButton : NodeButton
    {
        /// <summary>
        /// Empty means not yet measured; GetButtonBounds then measures lazily with the draw context
        /// font.
        /// </summary>
        protected Size _buttonTextSize = Size.Empty;

        public override string ButtonText
        {
            get { return base.ButtonText; }
            set
            {
                base.ButtonText = value;
                // The cache is reset first so that, when there is no parent font to measure with,
                // the next GetButtonBounds remeasures with the draw context font.
                _buttonTextSize = Size.Empty;
                if (Parent != null)
                    SetButtonTextSize(Parent.Font);
            }
        }

        public Func<object, Color> RetrieveColor { get; set; }
        public Func<object, string> RetrieveText { get; set; }

        protected Size SetButtonTextSize(Font font)
        {
            if (font != null)
            {
                _buttonTextSize = TextRenderer.MeasureText(_ButtonText, font);
                // 10 pixels of padding are added, so text measuring 40 wide gives a 50-pixel
                // button.
                _buttonTextSize.Width = _buttonTextSize.Width + 10;
            }
            return _buttonTextSize;
        }

        public override void DrawButton(TreeNodeAdv node, DrawContext context)
        {
            var value = GetValue(node);
            if (value == null)
                return;

            // Hot takes priority over Pressed when the node is both hovered and pressed.
            PushButtonState buttonState = _ButtonState;
            var isHot = (node == _hotNode);
            if (isHot)
                buttonState = PushButtonState.Hot;
            else if (node == _pressedNode)
                buttonState = PushButtonState.Pressed;

            ButtonRenderer.DrawButton(context.Graphics, GetButtonBounds(node, context),
                ButtonText, context.Font, GetTextFormatFlags(), isHot, buttonState);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            var value = GetValue(node);
            if (value == null)
                return;

            if (RetrieveColor == null)
                return;

            var color = RetrieveColor(value);
            var bounds = GetBounds(node, context);

            // The swatch fills the whole cell, and the button is then painted over its right-hand
            // part.
            JetColor.DrawColorWithRgbText(context.Graphics, bounds, color, Color.Black, context.Font);

            PushButtonState buttonState = _ButtonState;

            var isHot = (node == _hotNode);
            if (isHot)
                buttonState = PushButtonState.Hot;
            else if (node == _pressedNode)
                buttonState = PushButtonState.Pressed;

            ButtonRenderer.DrawButton(context.Graphics, GetButtonBounds(node, context), ButtonText, context.Font, GetTextFormatFlags(), isHot, buttonState);
        }

        protected override Rectangle GetButtonBounds(TreeNodeAdv node, DrawContext context)
        {
            Rectangle bounds = GetBounds(node, context);

            if (_buttonTextSize.IsEmpty)
            {
                SetButtonTextSize(context.Font);
            }

            // If the cell is no wider than the button, the button takes the entire cell.
            if (bounds.Width <= _buttonTextSize.Width)
            {
                // bounds too small
                return bounds;
            }

            // The button is right-aligned. With bounds X=100, width 120 and a 50-pixel button,
            // width is 70 and the button spans X 170 to 220.
            int width = bounds.Width - _buttonTextSize.Width;
            Rectangle r = new Rectangle(bounds.X + width, bounds.Y, _buttonTextSize.Width, bounds.Height);
            if (!bounds.Contains(r))
            {
                return bounds;
            }

            return r;
        }
    }
}
