/*
 * Draws a node control's value as a single line of text in its cell, and supplies the text, font
 * and alignment that the editing subclasses reuse. The label comes from GetValue through
 * FormatLabel. Draw picks a default text colour from the enabled and selection state, then raises
 * DrawText so handlers can change text, font, colour or background before the text is painted.
 * MeasureSize gives the natural width, which GetNodeControls uses for cell layout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// Shows the value as one line of text. DrawText handlers may change font, colours and
	/// background per node.
	/// </summary>
	[ComVisible(false)]
	public abstract class BaseTextControl : EditableControl
	{
		/// <summary>
		/// Null means the font is inherited. Setting it asks the parent tree for a full update,
		/// because row layout depends on text size.
		/// </summary>
		private Font _font;

		/// <summary>
		/// The tree's font unless set.
		/// </summary>
		public Font Font
		{
			get { return _font ?? Parent?.Font ?? Control.DefaultFont; }
			set { _font = value; Parent?.FullUpdate(); }
		}

		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlign { get; set; } = HorizontalAlignment.Left;

		public event EventHandler<DrawEventArgs> DrawText;

		protected virtual void OnDrawText(DrawEventArgs args)
		{
			DrawText?.Invoke(this, args);
		}

		public string GetLabel(TreeNodeAdv node)
		{
			return FormatLabel(GetValue(node));
		}

		protected virtual string FormatLabel(object value)
		{
			// Null values show as an empty label, never as an error.
			return value != null ? value.ToString() : string.Empty;
		}

		public virtual void SetLabel(TreeNodeAdv node, string value)
		{
			SetValue(node, value);
		}

		internal TextFormatFlags GetFormatFlags()
		{
			// Clipping and translate-transform flags are kept because the tree paints in
			// translated tree coordinates with a per-cell clip. EndEllipsis cuts text that is too
			// long for the cell.
			TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter
				| TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
			if (TextAlign == HorizontalAlignment.Center)
				flags |= TextFormatFlags.HorizontalCenter;
			else if (TextAlign == HorizontalAlignment.Right)
				flags |= TextFormatFlags.Right;
			return flags;
		}

		public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
		{
			// Measures without width limits and without the ellipsis flags, so the natural text
			// width is returned. Height is forced to at least 1.
			Size size = TextRenderer.MeasureText(GetLabel(node), Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
			return new Size(size.Width, Math.Max(size.Height, 1));
		}

		public override void Draw(TreeNodeAdv node, DrawContext context)
		{
			Rectangle bounds = GetBounds(node, context);
			DrawEventArgs args = new DrawEventArgs(node, context, GetLabel(node));
			args.Font = Font;
			// The colour is chosen before OnDrawText, so handlers can override it. Disabled wins
			// over selection, and an inactive selection keeps the normal fore colour.
			if (!context.Enabled)
				args.TextColor = SystemColors.GrayText;
			else if (context.DrawSelection == DrawSelectionMode.Active)
				args.TextColor = SystemColors.HighlightText;
			else
				args.TextColor = Parent != null ? Parent.ForeColor : SystemColors.ControlText;
			OnDrawText(args);

			// The background, if a handler set one, is filled over the full cell before the text
			// is drawn on it.
			if (args.BackgroundBrush != null)
				context.Graphics.FillRectangle(args.BackgroundBrush, bounds);
			// A handler may set Font to null; the control's own font is used then.
			TextRenderer.DrawText(context.Graphics, args.Text, args.Font ?? Font, bounds, args.TextColor, GetFormatFlags());
		}
	}
}
