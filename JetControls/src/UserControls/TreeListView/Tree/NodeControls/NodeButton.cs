/*
 * A push-button node control: each cell measures EditorWidth by 16, and ButtonRenderer draws a
 * themed button whose text is the bound value or ButtonText. The mouse handlers recompute hot and
 * pressed state through ComputeButtonState. It builds an offscreen context aligned with the tree's
 * scroll position and header, hit-tests the button bounds and redraws the button at once. A left
 * press on the hot node raises ButtonPressed, and any NewValue a handler sets is written back to
 * that node.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	[ComVisible(false)]
	public class NodeButton : BindableControl
	{
		public const Int32 ImageHeigth = 16;

		public const TextFormatFlags BaseFormatFlags = TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;

		/// <summary>
		/// Both fields are shared across all nodes, so at most one node is hot and one is pressed
		/// at a time.
		/// </summary>
		protected TreeNodeAdv _hotNode = null;
		protected TreeNodeAdv _pressedNode = null;
		protected Int32 _editorWidth = 50;
		protected TextFormatFlags _TextFormatFlags = TextFormatFlags.HorizontalCenter;
		protected String _ButtonText = String.Empty;
		protected PushButtonState _ButtonState = PushButtonState.Normal;

		[System.ComponentModel.DefaultValueAttribute(50)]
		public int EditorWidth
		{
			get
			{
				return _editorWidth;
			}
			set
			{
				_editorWidth = value;
			}
		}

		public TextFormatFlags GetTextFormatFlags()
		{
			// HasFlag requires every base flag. The default HorizontalCenter lacks them, so it
			// returns HorizontalCenter plus NoPrefix and both Preserve flags.
			if (!_TextFormatFlags.HasFlag(BaseFormatFlags))
				return BaseFormatFlags | _TextFormatFlags;
			else
				return _TextFormatFlags;
		}

		public void SetTextFormatFlags(TextFormatFlags flags)
		{
			_TextFormatFlags = flags;
		}

		[System.ComponentModel.DefaultValueAttribute("")]
		public virtual string ButtonText
		{
			get
			{
				return _ButtonText;
			}
			set
			{
				_ButtonText = value;
			}
		}


		public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
		{
			return new Size(EditorWidth, NodeButton.ImageHeigth);
		}

		public override void OnAfterMouseDown(TreeNodeAdvMouseEventArgs args)
		{
			base.OnAfterMouseDown(args);

			if (!args.Handled && args.Button == MouseButtons.Left)
			{
				// The state must be computed first: OnButtonPressed fires only when the node
				// equals _hotNode, so a press outside the button bounds raises nothing.
				ComputeButtonState(args.ViewLocation, args.ControlBounds, args.Node, PushButtonState.Pressed);
				OnButtonPressed(args.Node as TreeNodeAdv);
				//After the form moves somewhere, args.Location may not be where the mouse is now, whereas Cursor.Position is.
				Point position = Parent.PointToClient(System.Windows.Forms.Cursor.Position);
				// If the cursor is no longer at the press location, passing Point.Empty always
				// fails the hit test and resets the state to Normal.
				if (position != args.Location)
				{
					ComputeButtonState(Point.Empty, args.ControlBounds, args.Node, PushButtonState.Normal);
				}
				args.Handled = true;
			}
		}

		public override void OnAfterMouseUp(TreeNodeAdvMouseEventArgs args)
		{
			base.OnAfterMouseUp(args);

			if (!args.Handled && args.Button == MouseButtons.Left)
			{
				ComputeButtonState(args.ViewLocation, args.ControlBounds, args.Node, PushButtonState.Normal);
				args.Handled = true;
			}
		}

		public override void OnMouseEnter(TreeNodeAdvMouseEventArgs args)
		{
			ComputeButtonState(args.ViewLocation, args.ControlBounds, args.Node, PushButtonState.Normal);
			args.Handled = true;
		}

		public override void OnMouseMove(TreeNodeAdvMouseEventArgs args)
		{
		}

		public override void OnMouseLeave(TreeNodeAdvMouseEventArgs args)
		{
			// Point.Empty forces the miss branch, which clears both the hot and pressed nodes.
			ComputeButtonState(Point.Empty, args.ControlBounds, args.Node, PushButtonState.Normal);
			args.Handled = true;
		}

		private void ComputeButtonState(Point pt, Rectangle contextBounds, TreeNodeAdv node, PushButtonState buttonstate)
		{
			DrawContext context = this.CreateContext(contextBounds);
			Rectangle bounds = GetButtonBounds(node, context);

			// An empty point means no position. A real point at (0,0) is also treated as a miss.
			if (!bounds.IsEmpty && !pt.IsEmpty && bounds.Contains(pt))
			{
				_ButtonState = buttonstate;
				_hotNode = node;
				// A Normal update inside the bounds leaves _pressedNode unchanged.
				if (_ButtonState == PushButtonState.Pressed)	//only way to set this is on a MouseDown
					_pressedNode = node;
			}
			else
			{
				_ButtonState = PushButtonState.Normal;
				_pressedNode = null;
				_hotNode = null;
			}
			// The button is repainted immediately on the parent's graphics instead of waiting for
			// a paint pass.
			DrawButton(node, context);
			this.DisposeContext(context);
		}

		#region Custom TreeNodeAdv

		/// <summary>
		/// Creates offscreen graphics for drawing.
		/// </summary>
		/// <param name="bounds"></param>
		/// <returns>Graphics with clip</returns>
		protected DrawContext CreateContext(Rectangle bounds)
		{
			DrawContext context = this.Parent.CreateContext(null);
			// Shifts the origin by the horizontal scroll and by the header height minus the
			// scrolled rows. For example, OffsetX 10, header 20, OffsetY 3 and RowHeight 16 give
			// (-10, 20 - 48 = -28).
			context.Graphics.TranslateTransform(-this.Parent.OffsetX, this.Parent.ColumnHeaderHeight - (this.Parent.OffsetY * this.Parent.RowHeight));
			context.Bounds = bounds;
			context.Graphics.SetClip(context.Bounds);

			return context;
		}

		protected void DisposeContext(DrawContext context)
		{
			// Only the Graphics object created by CreateContext is released.
			context.Graphics.Dispose();
		}

		#endregion

		#region Drawing ButtonState

		public string GetStringValue(TreeNodeAdv node)
		{
			object obj = GetValue(node);
			if (obj == null)
				return this.ButtonText;
			return obj.ToString();
		}

		public virtual void DrawButton(TreeNodeAdv node, DrawContext context)
		{
			var buttonstate = _ButtonState;
			// Hot takes priority over pressed, and any other node falls back to the shared
			// _ButtonState. The hot flag is also passed as the renderer's focused argument.
			var hot = (node == this._hotNode);
			if (hot)
				buttonstate = PushButtonState.Hot;
			else if (node == this._pressedNode)
				buttonstate = PushButtonState.Pressed;

			ButtonRenderer.DrawButton(context.Graphics, GetButtonBounds(node, context), GetStringValue(node), context.Font, GetTextFormatFlags(), hot, buttonstate);
		}

		#endregion

		#region NodeControl

		public override void Draw(TreeNodeAdv node, DrawContext context)
		{
			DrawButton(node, context);
		}

		protected virtual Rectangle GetButtonBounds(TreeNodeAdv node, DrawContext context)
		{
			return this.GetBounds(node, context);
		}

		#endregion

		#region Events

		public event EventHandler<ButtonEventArgs> ButtonPressed;
		public virtual void OnButtonPressed(TreeNodeAdv node)
		{
			// Nothing happens when no handler is attached or when the node is not the hot one.
			if (node == _hotNode && ButtonPressed != null)
			{
				ButtonEventArgs args = new ButtonEventArgs(GetValue(node));
				ButtonPressed(this, args);
				// A null NewValue leaves the node's value unchanged.
				if (args.NewValue != null)
					SetValue(node, args.NewValue);
			}
		}

		#endregion

	}

	[ComVisible(false)]
	public class ButtonEventArgs : EventArgs
	{
		public object OldValue;
		public object NewValue;
		public ButtonEventArgs()
		{
		}
		/// <summary>
		/// NewValue starts null, so handlers must set it to change the node's value.
		/// </summary>
		public ButtonEventArgs(object oldValue)
		{
			OldValue = oldValue;
		}
	}
}
