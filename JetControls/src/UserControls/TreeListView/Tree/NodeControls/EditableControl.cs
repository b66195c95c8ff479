using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// A node control whose value is changed in an editor control that the tree places over the
	/// cell. Enter or leaving the editor applies the change, Escape drops it.
	/// </summary>
	[ComVisible(false)]
	public abstract class EditableControl : InteractiveControl
	{
		/// <summary>
		/// A left click on the node that was already selected opens the editor at once, not after the
		/// double-click time.
		/// </summary>
		[DefaultValue(false)]
		public bool EditOnClick { get; set; }

		/// <summary>
		/// Raised before the editor is made; Cancel keeps it closed.
		/// </summary>
		public event CancelEventHandler EditorShowing;

		/// <summary>
		/// The open editor when this control owns it, otherwise null.
		/// </summary>
		protected Control CurrentEditor
		{
			get { return Parent != null && Parent.CurrentEditorOwner == this ? Parent.CurrentEditor : null; }
		}

		public void BeginEdit()
		{
			if (Parent != null && Parent.CurrentNode != null)
				BeginEdit(Parent.CurrentNode, false);
		}

		/// <summary>
		/// Opens the editor on node; with selectNode the node is selected first.
		/// </summary>
		public void BeginEdit(TreeNodeAdv node, bool selectNode)
		{
			if (Parent == null || node == null || !CanEdit(node))
				return;
			if (selectNode)
				Parent.SelectedNode = node;
			Parent.DisplayEditor(this, node);
		}

		public void EndEdit(bool applyChanges)
		{
			if (Parent != null && Parent.CurrentEditorOwner == this)
				Parent.HideEditor(applyChanges);
		}

		/// <summary>
		/// Closes the given editor of this control without applying it.
		/// </summary>
		protected void HideEditor(Control editor)
		{
			if (editor != null && editor == CurrentEditor)
				Parent.HideEditor(false);
		}

		public virtual bool CanEdit(TreeNodeAdv node)
		{
			return node != null && IsEditEnabled(node) && IsVisible(node);
		}

		protected abstract Control CreateEditor(TreeNodeAdv node);

		protected abstract void DoApplyChanges(TreeNodeAdv node, Control editor);

		protected abstract Size CalculateEditorSize(EditorContext context);

		internal Control CreateEditorInternal(TreeNodeAdv node)
		{
			CancelEventArgs args = new CancelEventArgs();
			EditorShowing?.Invoke(this, args);
			return args.Cancel ? null : CreateEditor(node);
		}

		internal void ApplyChangesInternal(TreeNodeAdv node, Control editor)
		{
			DoApplyChanges(node, editor);
		}

		internal Size CalculateEditorSizeInternal(EditorContext context)
		{
			return CalculateEditorSize(context);
		}

		private Timer _editTimer;
		private bool _doubleClicked;

		/// <summary>
		/// Without EditOnClick, the click on the selected node opens the editor once the double-click
		/// time has passed without a double click.
		/// </summary>
		public override void OnAfterMouseUp(TreeNodeAdvMouseEventArgs args)
		{
			base.OnAfterMouseUp(args);
			bool doubleClicked = _doubleClicked;
			_doubleClicked = false;
			if (args.Handled || doubleClicked || args.Button != MouseButtons.Left || args.ModifierKeys != Keys.None
				|| !args.NodeWasSelected || !CanEdit(args.Node))
				return;
			if (EditOnClick)
			{
				BeginEdit(args.Node, false);
				return;
			}
			TreeNodeAdv node = args.Node;
			_editTimer?.Dispose();
			_editTimer = new Timer { Interval = SystemInformation.DoubleClickTime };
			_editTimer.Tick += (s, e) =>
			{
				_editTimer.Dispose();
				if (Parent != null && Parent.CurrentNode == node)
					BeginEdit(node, false);
			};
			_editTimer.Start();
		}

		public override void OnMouseDoubleClick(TreeNodeAdvMouseEventArgs args)
		{
			base.OnMouseDoubleClick(args);
			_doubleClicked = true;
			_editTimer?.Dispose();
		}
	}
}
