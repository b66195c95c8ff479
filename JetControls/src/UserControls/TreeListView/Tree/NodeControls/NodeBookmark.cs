/*
 * Draws a bookmark marker in a tree cell. The control runs in virtual mode and reads a per-node
 * value: if it is true, the bookmark icon is drawn; otherwise the cell is filled with a light grey
 * brush. It reports a zero measured size and answers false to every visibility query.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	[ComVisible(false)]
	public class NodeBookmark : BindableControl
	{
		public const int BookmarkWidth = 8;
		/// <summary>
		/// Half of BookmarkWidth: 8 / 2 = 4.
		/// </summary>
		public const int Width = NodeBookmark.BookmarkWidth / 2;
		private Bitmap _icon;
		private static SolidBrush _bookmarkBrush = null;

		public static SolidBrush BrushBookmark
		{
			get
			{
				// Created on first access and shared by every NodeBookmark instance.
				return _bookmarkBrush ?? (_bookmarkBrush = new SolidBrush(Color.FromArgb(240, 240, 240)));
			}
		}

		public NodeBookmark()
		{
			_icon = Solnolia.Controls.UserControls.TreeListView.Resources.Resources.bookmark;
			// The colour of the top-left pixel is taken as the background and made transparent.
			_icon.MakeTransparent(_icon.GetPixel(0, 0));

			VirtualMode = true;
		}

		public override object GetValue(TreeNodeAdv node)
		{
			return base.GetValue(node);
		}

		public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
		{
			return new Size(0, 0);
		}

		public override void Draw(TreeNodeAdv node, DrawContext context)
		{
			var val = GetValue(node);
			bool bookmarked = val != null && (bool)val;
			if (bookmarked)
			{
				var bounds = context.Bounds;
				// Drawn at natural size and moved down by half the icon height, rounded, plus one.
				// A 16-pixel icon lands 8 + 1 = 9 pixels below the top of the bounds.
				context.Graphics.DrawImageUnscaled(_icon, bounds.X, bounds.Y + (int)(Math.Round(_icon.Height / 2.0d)) + 1);
			}
			else
			{
				context.Graphics.FillRectangle(BrushBookmark, context.Bounds);
			}
		}

		protected override void OnIsVisibleValueNeeded(NodeControlValueEventArgs args)
		{
			args.Value = false;
		}
	}
}
