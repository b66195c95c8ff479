/*
 * Text node control that paints a push button showing ButtonText ("..." by default) at the right
 * end of a selected node's cell. Mouse events feed ComputeButtonState, which records per node
 * whether the pointer is over the button and which PushButtonState to paint, and Draw reads those
 * records. A left-button release over the button hides any open editor and raises ButtonPressed,
 * writing the handler's NewValue back to the node. The button width comes from the lazily measured
 * ButtonTextSize; it also narrows the editor and widens the measured cell.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

#endregion

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    public class NodeTextWithDottedButton : NodeTextBox
    {
        #region Constants

        public const int ImageHeigth = 16;
       
        /// <summary>
        /// Caller-chosen text flags; GetTextFormatFlags adds BaseFormatFlags to whatever is set
        /// here.
        /// </summary>
        protected TextFormatFlags TextFormatFlags = TextFormatFlags.HorizontalCenter;

        public const TextFormatFlags BaseFormatFlags = TextFormatFlags.NoPrefix | 
            TextFormatFlags.PreserveGraphicsClipping | 
            TextFormatFlags.PreserveGraphicsTranslateTransform;

        public TextFormatFlags GetTextFormatFlags()
        {
            // HasFlag is true only when all three base bits are already set, and either way the
            // result contains them: the default HorizontalCenter becomes HorizontalCenter plus
            // NoPrefix, PreserveGraphicsClipping and PreserveGraphicsTranslateTransform.
            if (TextFormatFlags.HasFlag(BaseFormatFlags))
                return TextFormatFlags;
            else
            {
                return BaseFormatFlags | TextFormatFlags;
            }
        }
        

        #endregion

        #region Properties

        public void SetTextFormatFlags(TextFormatFlags flags)
        {
            TextFormatFlags = flags;
        }

        protected string _ButtonText = "...";


        public virtual string ButtonText
        {
            get { return _ButtonText; }
            set { _ButtonText = value;
            // The cached size is cleared, and it is remeasured now only if a Parent can supply a
            // font; otherwise GetButtonBounds measures it on first use.
            ButtonTextSize=Size.Empty;
            if (Parent != null)
            {
                SetButtonTextSize(Parent.Font);
            }
            }
        }

        protected Size ButtonTextSize=Size.Empty;


        protected Size SetButtonTextSize(Font font)
        {
            if (font != null)
            {
                // A null font leaves the cached size as it was; the measured height is reduced by
                // 2 pixels.
                ButtonTextSize = TextRenderer.MeasureText(_ButtonText, font);
                ButtonTextSize.Height -= 2;
                ButtonTextSize.Width = ButtonTextSize.Width;
            }
            return ButtonTextSize;
        }
        #endregion
        
        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            Size res = base.MeasureSize(node, context);
            // Until the button has been measured, its width adds zero here.
            res.Width += ButtonTextSize.Width;
            return res;
        }

        public virtual Rectangle 
            GetButtonBounds(TreeNodeAdv node, DrawContext context)
        {
            Rectangle bounds = GetBounds(node, context);

            if (ButtonTextSize.IsEmpty)
            {
                SetButtonTextSize(context.Font);
            }


            // A cell no wider than the button is given entirely to the button.
            if (bounds.Width <= ButtonTextSize.Width)
            {
                return bounds;
            }

            // The button is right-aligned: a cell at X=100 with width 80 and a 20-pixel button
            // gives X=160, width 20, at full cell height.
            int diff = bounds.Width - ButtonTextSize.Width;
            
            Rectangle result = new Rectangle(bounds.X + diff, bounds.Y, ButtonTextSize.Width, bounds.Height);
            
            if (!bounds.Contains(result))
            {
                return bounds;
            }
            return result;
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            // While this control's editor is open on the current node, nothing is drawn for that
            // node.
            if ((context.CurrentEditorOwner == this) && (node == Parent.CurrentNode))
                return;


            Rectangle bounds = GetButtonBounds(node, context);

            PushButtonState state = GetPushButtonState(node);
            // A node that cannot be edited is painted Disabled, and a hot node is painted Hot even
            // when Pressed was stored.
            if (!IsEditEnabled(node))
                state = PushButtonState.Disabled;
            else if (IsHot(node))
                state = PushButtonState.Hot;

            base.Draw(node, context);

            // The button appears only on selected nodes, drawn over the text one pixel larger on
            // each side plus one extra pixel of height.
            if (node.IsSelected)
            {
                bounds.Inflate(1, 1);
                bounds.Height++;
                ButtonRenderer.DrawButton(context.Graphics, bounds, ButtonText, context.Font,
                    GetTextFormatFlags(), false, state);
            }
        }
        #region ButtonState
        /// <summary>
        /// Per-node button state set by ComputeButtonState; a node without an entry reads as Normal
        /// and not hot.
        /// </summary>
        readonly Dictionary<TreeNodeAdv, PushButtonState> _dictPushState = new Dictionary<TreeNodeAdv, PushButtonState>();
        readonly Dictionary<TreeNodeAdv, bool> _dictIsHot = new Dictionary<TreeNodeAdv, bool>();

        protected void ComputeButtonState(Point pt, Rectangle contextBounds, TreeNodeAdv node, PushButtonState buttonstate) 
        {
            // A temporary context is built only to compute the button rectangle, and its Graphics
            // is disposed at the end.
            DrawContext context= CreateContext(contextBounds);
            Rectangle bounds = GetButtonBounds(node, context);
            if (!CanEdit(node))
            {
                SetPushButtonState(node, PushButtonState.Disabled);
                SetHot(node, false);
            }
            else if (!bounds.IsEmpty && !pt.IsEmpty && bounds.Contains(pt))
            {
                // Reached only for a non-empty point inside the button; Point.Empty stands for no
                // pointer, so a point at exactly (0,0) never counts as inside.
                SetPushButtonState(node, buttonstate);
                SetHot(node, true);
            }
            else
            {
                SetPushButtonState(node, PushButtonState.Normal);
                SetHot(node, false);
            }
            DisposeContext(context);
        }

        protected void SetPushButtonState(TreeNodeAdv node, PushButtonState state)
        {
            _dictPushState[node] = state;
        }

        protected PushButtonState GetPushButtonState(TreeNodeAdv node)
        {
            if (!_dictPushState.ContainsKey(node))
                return PushButtonState.Normal;
            else
                return _dictPushState[node];
        }

        protected void SetHot(TreeNodeAdv node, bool bIsHot)
        {
            _dictIsHot[node] = bIsHot;
        }

        protected bool IsHot(TreeNodeAdv node)
        {
            if (!_dictIsHot.ContainsKey(node))
                return false;
            else 
                return _dictIsHot[node];
        }


        protected override Size CalculateEditorSize(EditorContext context)
        {
            // The editor is narrowed by the button's width so the button stays visible beside it.
            DrawContext cntx = CreateContext(context.Bounds);
            Size origEditorSize=base.CalculateEditorSize(context);
            origEditorSize.Width = origEditorSize.Width - GetButtonBounds(context.CurrentNode, cntx).Width;
            return origEditorSize;
        }

        #endregion

        #region Mouse Events
        public override void OnAfterMouseDown(TreeNodeAdvMouseEventArgs args)
        {
            base.OnAfterMouseDown(args);
            if (!args.Handled && (args.Button == MouseButtons.Left))
            {
                // The press is recorded at the click point; if the cursor has already moved away
                // in client coordinates, the node is reset to Normal and not hot.
                ComputeButtonState(args.ViewLocation, args.ControlBounds, args.Node, PushButtonState.Pressed);

                Point pt = Parent.PointToClient(Cursor.Position);
                if (pt != args.Location)
                {
                    ComputeButtonState(Point.Empty, args.ControlBounds, args.Node, PushButtonState.Normal);
                }
            }
        }

        public override void OnAfterMouseUp(TreeNodeAdvMouseEventArgs args)
        {
            base.OnAfterMouseUp(args);
            if (args.Button == MouseButtons.Left)
            {
                // Recomputing with Normal clears a stored Pressed and keeps the node hot only if
                // the release is over the button, so only then is the press reported.
                ComputeButtonState(args.ViewLocation, args.ControlBounds, args.Node, PushButtonState.Normal);

                if (IsHot(args.Node))
                {
                    if (CurrentEditor != null)
                    {
                        HideEditor(CurrentEditor);
                        
                    }
                    OnButtonPressed(args.Node);
                }
                // Every left-button release is marked handled, whether or not it hit the button.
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
            ComputeButtonState(args.ViewLocation, args.ControlBounds, args.Node, PushButtonState.Hot);
            args.Handled = true;
        }

        
        public override void OnMouseLeave(TreeNodeAdvMouseEventArgs args)
        {
            // Point.Empty makes the node not hot, clearing any hover or press when the pointer
            // leaves.
            ComputeButtonState(Point.Empty, args.ControlBounds, args.Node, PushButtonState.Normal);
            args.Handled = true;
        }
        #endregion

        #region DrawContext Helpers
        /// <summary>
        /// Draw a helper context
        /// </summary>
        protected DrawContext CreateContext(Rectangle bounds)
        {
            // Shifts drawing by the parent's horizontal scroll offset and column header height and
            // clips to the given bounds; DisposeContext releases its Graphics.
            DrawContext context = this.Parent.CreateContext(null);
            context.Graphics.TranslateTransform((float)(-this.Parent.OffsetX), (float)(this.Parent.ColumnHeaderHeight));
            context.Bounds = bounds;
            context.Graphics.SetClip(context.Bounds);
            

            return context;
            
        }

        protected void DisposeContext(DrawContext context)
        {
            context.Graphics.Dispose();
        }

        #endregion

        #region Events
        public event EventHandler<ButtonEventArgs> ButtonPressed;
        public virtual void OnButtonPressed(TreeNodeAdv node)
        {
            // Nothing happens unless the node is hot and there is a subscriber; the handler
            // receives the current value, and its NewValue is stored on the node.
            if (IsHot(node) && (ButtonPressed != null))
            {
                ButtonEventArgs args = new ButtonEventArgs(GetValue(node));
                ButtonPressed(this, args);
                SetValue(node, args.NewValue);
            }
        }
        #endregion
    }
}
