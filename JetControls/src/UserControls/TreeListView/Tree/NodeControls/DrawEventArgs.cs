/*
 * Carries what a node control needs to draw one node: the node (through the base class), plus the
 * draw context and text, both fixed at construction. Font, text colour and background brush can be
 * set by whoever handles the event before drawing.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// Passed to NodeControl.Draw method
	/// </summary>
	[ComVisible(false)]
	public class DrawEventArgs : NodeEventArgs
	{
		private DrawContext _context;
		public DrawContext Context { get { return _context; } }

		private Brush _textBrush;
		/// <summary>
		/// Use TextColor
		/// </summary>
		[Obsolete("Use TextColor")]
		public Brush TextBrush { get { return _textBrush; } set { _textBrush = value; } }

		private Brush _backgroundBrush;
		public Brush BackgroundBrush { get { return _backgroundBrush; } set { _backgroundBrush = value; } }

		private Font _font;
		public Font Font { get { return _font; } set { _font = value; } }

		private Color _textColor;
		public Color TextColor { get { return _textColor; } set { _textColor = value; } }

		private string _text;
		public string Text { get { return _text; } }

		/// <summary>
		/// Only Context and Text are set here. The brushes and Font stay null and TextColor stays
		/// Color.Empty until a caller assigns them.
		/// </summary>
		public DrawEventArgs(TreeNodeAdv node, DrawContext context, string text)
			: base(node)
		{
			_context = context;
			_text = text;
		}
	}
}
