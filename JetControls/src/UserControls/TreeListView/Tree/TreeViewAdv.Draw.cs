/*
 * Lays out and paints TreeViewAdv's rows, node controls, tree lines, grid lines, drop mark and
 * column headers, and maps client points to nodes, controls and columns. GetNodeControls is the
 * one source of cell geometry: painting, hit testing and editor placement all call it on the
 * bounds from GetRowBounds. OnPaint draws the header in client coordinates, then clips to the row
 * area and translates into tree coordinates. ToViewLocation and GetControlClientBounds convert
 * between the two. EnsureRowMap must run before _rowMap is indexed by row number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	// Layout and painting. Rows are laid out in tree coordinates: x from the left of the first
	// column, row n from n * RowHeight; painting shifts them by the scroll offsets and the header.
	public partial class TreeViewAdv
	{
		#region Layout

		/// <summary>
		/// Controls without a ParentColumn, the expander and the non-full-row selection all belong
		/// to this column; null when every column is hidden.
		/// </summary>
		private TreeColumn FirstVisibleColumn
		{
			get
			{
				foreach (TreeColumn column in _columns)
					if (column.IsVisible)
						return column;
				return null;
			}
		}

		/// <summary>
		/// Where the first node control of the row starts: after bookmark gutter, indentation and
		/// expander.
		/// </summary>
		private int GetFirstControlX(TreeNodeAdv node)
		{
			int x = ShowBookmarks ? BookmarkGutterWidth : 0;
			// Level 1 nodes get no indentation. Example: no bookmarks, level 3, indent 19 and
			// plus/minus shown give 2 * 19 + 16 = 54.
			x += Math.Max(node.Level - 1, 0) * _indent;
			if (ShowPlusMinus)
				x += NodePlusMinus.Width;
			return x;
		}

		private Rectangle GetRowBounds(int row)
		{
			Rectangle bounds = _rowLayout.GetRowBounds(row);
			// The row extends to at least the visible width plus the horizontal scroll, so
			// selection, drop marks and grid lines reach the right edge even when the content is
			// narrower.
			bounds.Width = Math.Max(_contentWidth, DisplayRectangle.Width + OffsetX);
			return bounds;
		}

		/// <summary>
		/// The cells of the row's node controls (expander included), in tree coordinates.
		/// </summary>
		internal List<NodeControlInfo> GetNodeControls(TreeNodeAdv node, Rectangle rowBounds)
		{
			List<NodeControlInfo> result = new List<NodeControlInfo>();
			DrawContext context = CreateMeasureContext();
			try
			{
				int y = rowBounds.Y;
				int height = rowBounds.Height;
				if (UseColumns)
				{
					TreeColumn firstColumn = FirstVisibleColumn;
					int left = 0;
					foreach (TreeColumn column in _columns)
					{
						if (!column.IsVisible)
							continue;
						int right = left + column.Width;
						int x = left;
						if (column == firstColumn)
							x = AddPlusMinus(result, node, left, y, height, right);
						List<NodeControl> controls = new List<NodeControl>();
						foreach (NodeControl control in _controls)
							if ((control.ParentColumn == column || (control.ParentColumn == null && column == firstColumn)) && control.IsVisible(node))
								controls.Add(control);
						for (int i = 0; i < controls.Count; i++)
						{
							NodeControl control = controls[i];
							int width = control.LeftMargin + control.MeasureSize(node, context).Width;
							// The last non-fixed control in a column stretches to the column's
							// right edge. Every width is cut to the space left. Example: column 0
							// to 100 with controls from x 40, control A 30 wide takes 40 to 70 and
							// last control B takes 70 to 100. Controls that no longer fit get
							// width 0 and are skipped when painting.
							if (i == controls.Count - 1 && !control.FixedSize)
								width = right - x;
							width = Math.Max(Math.Min(width, right - x), 0);
							result.Add(new NodeControlInfo(control, new Rectangle(x, y, width, height), node));
							x += width;
						}
						left = right;
					}
				}
				else
				{
					int x = AddPlusMinus(result, node, 0, y, height, int.MaxValue);
					foreach (NodeControl control in _controls)
					{
						if (!control.IsVisible(node))
							continue;
						int width = control.LeftMargin + control.MeasureSize(node, context).Width;
						// Without columns there is no right edge, so every control keeps its
						// natural width.
						result.Add(new NodeControlInfo(control, new Rectangle(x, y, width, height), node));
						x += width;
					}
				}
			}
			finally
			{
				// The measuring context's Graphics is created for this call and disposed here,
				// even if measuring throws.
				context.Graphics.Dispose();
			}
			return result;
		}

		private int AddPlusMinus(List<NodeControlInfo> result, TreeNodeAdv node, int left, int y, int height, int right)
		{
			// The expander slot lies just left of the first control's x. In a narrow column its
			// width is cut down to zero, and the returned x is capped at the column's right edge.
			// Example: column 0 to 30 and x 54 give the expander width 0 and return 30.
			int x = left + GetFirstControlX(node);
			if (ShowPlusMinus)
			{
				int plusMinusX = x - NodePlusMinus.Width;
				int width = Math.Max(Math.Min(NodePlusMinus.Width, right - plusMinusX), 0);
				result.Add(new NodeControlInfo(_plusMinus, new Rectangle(plusMinusX, y, width, height), node));
			}
			return Math.Min(x, right);
		}

		/// <summary>
		/// The cell of control in the node's row, in client coordinates; empty when the node is
		/// not shown.
		/// </summary>
		internal Rectangle GetControlClientBounds(TreeNodeAdv node, NodeControl control)
		{
			int row = GetRowOf(node);
			if (row < 0)
				return Rectangle.Empty;
			foreach (NodeControlInfo info in GetNodeControls(node, GetRowBounds(row)))
			{
				if (info.Control == control)
				{
					Rectangle bounds = info.Bounds;
					// Tree to client: subtract the horizontal scroll, add the header, and subtract
					// the first visible row's top. Row 12 with first row 10, row height 18 and
					// header 20 gives 216 + 20 - 180 = 56.
					bounds.Offset(-OffsetX, ColumnHeaderHeight - _firstVisibleRow * RowHeight);
					return bounds;
				}
			}
			return Rectangle.Empty;
		}

		internal Point ToViewLocation(Point clientLocation)
		{
			// Inverse of the offset in GetControlClientBounds; the result is in the same
			// coordinates as the NodeControlInfo bounds.
			return new Point(clientLocation.X + OffsetX, clientLocation.Y - ColumnHeaderHeight + _firstVisibleRow * RowHeight);
		}

		/// <summary>
		/// The node and node control at a client point.
		/// </summary>
		public NodeControlInfo GetNodeControlInfoAt(Point point)
		{
			if (point.Y < ColumnHeaderHeight || !DisplayRectangle.Contains(point))
				return NodeControlInfo.Empty;
			EnsureRowMap();
			int row = _rowLayout.GetRowAt(point);
			if (row < 0)
				return NodeControlInfo.Empty;
			TreeNodeAdv node = _rowMap[row];
			Point view = ToViewLocation(point);
			foreach (NodeControlInfo info in GetNodeControls(node, GetRowBounds(row)))
				if (info.Bounds.Contains(view))
					return info;
			// A point inside a row but on no control still gives the node, with a null control.
			return new NodeControlInfo(null, Rectangle.Empty, node);
		}

		public TreeNodeAdv GetNodeAt(Point point)
		{
			return GetNodeControlInfoAt(point).Node;
		}

		private TreeColumn GetColumnAt(int clientX, out int columnLeft)
		{
			int x = clientX + OffsetX;
			int left = 0;
			foreach (TreeColumn column in _columns)
			{
				if (!column.IsVisible)
					continue;
				if (x >= left && x < left + column.Width)
				{
					// columnLeft is returned in client coordinates, so it already includes the
					// scroll.
					columnLeft = left - OffsetX;
					return column;
				}
				left += column.Width;
			}
			columnLeft = 0;
			return null;
		}

		/// <summary>
		/// The column whose right header edge is within a few pixels of clientX.
		/// </summary>
		internal TreeColumn GetColumnEdgeAt(int clientX)
		{
			int x = clientX + OffsetX;
			int right = 0;
			foreach (TreeColumn column in _columns)
			{
				if (!column.IsVisible)
					continue;
				right += column.Width;
				// Hidden columns add no width. The first visible column whose right edge is within
				// 3 pixels wins. Example: widths 100 and 80 make x 177 to 183 the second column's
				// edge at 180.
				if (Math.Abs(x - right) <= 3)
					return column;
			}
			return null;
		}

		internal TreeColumn GetColumnAt(int clientX)
		{
			int left;
			return GetColumnAt(clientX, out left);
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			EnsureRowMap();
			Graphics graphics = e.Graphics;
			Rectangle display = DisplayRectangle;
			using (SolidBrush background = new SolidBrush(BackColor))
				graphics.FillRectangle(background, ClientRectangle);

			if (UseColumns)
				DrawColumnHeaders(graphics, display);

			GraphicsState state = graphics.Save();
			graphics.SetClip(new Rectangle(0, ColumnHeaderHeight, display.Width, Math.Max(display.Height - ColumnHeaderHeight, 0)));
			// After this transform, row geometry from GetRowBounds and GetNodeControls can be
			// drawn unchanged in tree coordinates.
			graphics.TranslateTransform(-OffsetX, ColumnHeaderHeight - _firstVisibleRow * RowHeight);

			// From the first visible row, PageRowCount + 1 rows are drawn, so the partly visible
			// row at the bottom is painted too; the last index of the row map caps the range.
			int lastRow = Math.Min(_rowMap.Count - 1, _firstVisibleRow + _rowLayout.PageRowCount);
			for (int row = _firstVisibleRow; row <= lastRow; row++)
				DrawRow(graphics, _rowMap[row], GetRowBounds(row));

			// Skipped when no row was drawn, where firstRow would be greater than lastRow.
			if (_gridLineStyle != GridLineStyle.None && lastRow >= _firstVisibleRow)
				DrawGridLines(graphics, _firstVisibleRow, lastRow);
			if (_dragging && HighlightDropPosition)
				DrawDropMark(graphics);

			// The transform and clip are restored before base.OnPaint, so Paint handlers draw in
			// client coordinates.
			graphics.Restore(state);
			base.OnPaint(e);
		}

		private void DrawRow(Graphics graphics, TreeNodeAdv node, Rectangle rowBounds)
		{
			bool focused = ContainsFocus;
			DrawSelectionMode selectionMode = DrawSelectionMode.None;
			if (node.IsSelected)
			{
				// Selection is drawn in highlight colours only while the tree has focus. Without
				// focus, HideSelection decides between the control colour and no selection mark.
				if (focused)
					selectionMode = DrawSelectionMode.Active;
				else if (!HideSelection)
					selectionMode = DrawSelectionMode.Inactive;
			}

			List<NodeControlInfo> cells = GetNodeControls(node, rowBounds);
			Rectangle selectionBounds = rowBounds;
			if (!FullRowSelect)
			{
				// Without FullRowSelect, the selection runs from the first control to the first
				// visible column's right edge, which is its width because columns start at tree x
				// 0. With no columns it runs to the row's end.
				int firstColumnRight = UseColumns && FirstVisibleColumn != null ? FirstVisibleColumn.Width : rowBounds.Right;
				int x = GetFirstControlX(node);
				selectionBounds = new Rectangle(x, rowBounds.Y, Math.Max(firstColumnRight - x, 0), rowBounds.Height);
			}
			if (selectionMode == DrawSelectionMode.Active)
				graphics.FillRectangle(SystemBrushes.Highlight, selectionBounds);
			else if (selectionMode == DrawSelectionMode.Inactive)
				graphics.FillRectangle(SystemBrushes.Control, selectionBounds);

			if (ShowLines && ShowPlusMinus)
				DrawLines(graphics, node, rowBounds);

			DrawContext context = CreateContext(graphics);
			context.DrawSelection = selectionMode;
			context.DrawFocus = focused && node == _currentNode;
			// Graphics.Clip returns a copy, which is restored after each cell and disposed at the
			// end.
			Region clip = graphics.Clip;
			foreach (NodeControlInfo cell in cells)
			{
				// Cells squeezed to zero width by column clamping are not drawn.
				if (cell.Bounds.Width <= 0)
					continue;
				context.Bounds = cell.Bounds;
				// Each control is clipped to its own cell, so long text or images cannot paint
				// over the next cell.
				graphics.SetClip(cell.Bounds, CombineMode.Intersect);
				cell.Control.Draw(node, context);
				graphics.SetClip(clip, CombineMode.Replace);
			}

			if (ShowBookmarks && _nodeBookmark != null)
			{
				// The bookmark is drawn after the cells, in the gutter at tree x 0.
				context.Bounds = new Rectangle(0, rowBounds.Y, BookmarkGutterWidth, rowBounds.Height);
				_nodeBookmark.Draw(node, context);
			}
			// The focus rectangle is drawn last, around the selection area, so cell painting
			// cannot cover it.
			if (context.DrawFocus)
				ControlPaint.DrawFocusRectangle(graphics, selectionBounds);
			clip.Dispose();
		}

		/// <summary>
		/// Dotted lines from each node to its parent's line and down to its next sibling.
		/// </summary>
		private void DrawLines(Graphics graphics, TreeNodeAdv node, Rectangle rowBounds)
		{
			int half = NodePlusMinus.Width / 2;
			int gutter = ShowBookmarks ? BookmarkGutterWidth : 0;
			int middleY = rowBounds.Y + rowBounds.Height / 2;
			using (Pen pen = new Pen(LineColor))
			{
				pen.DashStyle = DashStyle.Dot;
				// x is the centre of the expander slot at this node's level. Example: no gutter,
				// level 2, indent 19 and half 8 give x 27. The short stub runs right to the box.
				int x = gutter + (node.Level - 1) * _indent + half;
				graphics.DrawLine(pen, x, middleY, x + half, middleY);
				bool first = node.Parent == _root && node.Index == 0;
				// The first top-level node's line starts at the middle instead of the row top. The
				// line goes on to the row bottom only if a next sibling follows.
				graphics.DrawLine(pen, x, first ? middleY : rowBounds.Y, x, node.NextSiblingNode != null ? rowBounds.Bottom : middleY);
				// Each ancestor that still has a sibling below carries its vertical line through
				// this row.
				for (TreeNodeAdv parent = node.Parent; parent != null && parent != _root; parent = parent.Parent)
				{
					if (parent.NextSiblingNode == null)
						continue;
					int parentX = gutter + (parent.Level - 1) * _indent + half;
					graphics.DrawLine(pen, parentX, rowBounds.Y, parentX, rowBounds.Bottom);
				}
			}
		}

		private void DrawGridLines(Graphics graphics, int firstRow, int lastRow)
		{
			int top = firstRow * RowHeight;
			int bottom = (lastRow + 1) * RowHeight;
			int right = Math.Max(_contentWidth, DisplayRectangle.Width + OffsetX);
			using (Pen pen = new Pen(SystemColors.ControlLight))
			{
				if ((_gridLineStyle & GridLineStyle.Horizontal) != 0)
					for (int row = firstRow; row <= lastRow; row++)
						graphics.DrawLine(pen, 0, (row + 1) * RowHeight - 1, right, (row + 1) * RowHeight - 1);
				if ((_gridLineStyle & GridLineStyle.Vertical) != 0 && UseColumns)
				{
					int x = 0;
					foreach (TreeColumn column in _columns)
					{
						if (!column.IsVisible)
							continue;
						x += column.Width;
						// Vertical lines lie on the last pixel column of each visible column and
						// span only the drawn rows.
						graphics.DrawLine(pen, x - 1, top, x - 1, bottom);
					}
				}
			}
		}

		private void DrawDropMark(Graphics graphics)
		{
			int row = GetRowOf(_dropPosition.Node);
			if (row < 0)
				return;
			Rectangle bounds = GetRowBounds(row);
			bounds.X = GetFirstControlX(_dropPosition.Node);
			// The mark starts at the node's first control and runs to the row's right end, less
			// one pixel so the pen stays inside.
			bounds.Width = Math.Max(bounds.Width - bounds.X - 1, 0);
			using (Pen pen = new Pen(DragDropMarkColor, DragDropMarkWidth))
			{
				if (_dropPosition.Position == NodePosition.Inside)
					graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1);
				else
				{
					// Before marks the row's top; After marks its last pixel row.
					int y = _dropPosition.Position == NodePosition.Before ? bounds.Y : bounds.Bottom - 1;
					graphics.DrawLine(pen, bounds.X, y, bounds.Right, y);
				}
			}
		}

		private void DrawColumnHeaders(Graphics graphics, Rectangle display)
		{
			int height = ColumnHeaderHeight;
			graphics.FillRectangle(SystemBrushes.Control, 0, 0, display.Width, height);
			int x = -OffsetX;
			foreach (TreeColumn column in _columns)
			{
				if (!column.IsVisible)
					continue;
				Rectangle bounds = new Rectangle(x, 0, column.Width, height);
				// x moves on before the visibility test, so columns skipped because they are off
				// screen still shift the ones after them.
				x += column.Width;
				if (bounds.Right < 0 || bounds.Left > display.Width)
					continue;
				// The text is inset 4 pixels on each side; a sort mark takes 12 more pixels from
				// the right, with its centre 10 pixels from the column's right edge.
				Rectangle textBounds = new Rectangle(bounds.X + 4, bounds.Y, Math.Max(bounds.Width - 8, 0), bounds.Height);
				if (column.SortOrder != SortOrder.None)
				{
					textBounds.Width = Math.Max(textBounds.Width - 12, 0);
					DrawSortMark(graphics, new Point(bounds.Right - 10, bounds.Y + height / 2), column.SortOrder);
				}
				TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;
				if (column.TextAlign == HorizontalAlignment.Center)
					flags |= TextFormatFlags.HorizontalCenter;
				else if (column.TextAlign == HorizontalAlignment.Right)
					flags |= TextFormatFlags.Right;
				TextRenderer.DrawText(graphics, column.Header, Font, textBounds, SystemColors.ControlText, flags);
				graphics.DrawLine(SystemPens.ControlDark, bounds.Right - 1, bounds.Y + 2, bounds.Right - 1, bounds.Bottom - 3);
			}
			graphics.DrawLine(SystemPens.ControlDark, 0, height - 1, display.Width, height - 1);
		}

		private static void DrawSortMark(Graphics graphics, Point center, SortOrder sortOrder)
		{
			// Ascending points up (apex above the centre), Descending points down.
			Point[] triangle = sortOrder == SortOrder.Ascending
				? new[] { new Point(center.X - 4, center.Y + 2), new Point(center.X + 4, center.Y + 2), new Point(center.X, center.Y - 2) }
				: new[] { new Point(center.X - 4, center.Y - 2), new Point(center.X + 4, center.Y - 2), new Point(center.X, center.Y + 2) };
			graphics.FillPolygon(SystemBrushes.ControlDark, triangle);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Focus decides between active and inactive selection colours, so the whole control is
			// repainted.
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		#endregion
	}
}
