/*
 * A text cell edited in a TextBox: the editor starts with the node's label, font and alignment,
 * fills the cell, and on apply writes its text back through SetLabel, where BindableControl
 * converts it to the property's type.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// Text cell edited in a TextBox.
	/// </summary>
	[ComVisible(false)]
	public class NodeTextBox : BaseTextControl
	{
		public NodeTextBox()
		{
		}

		/// <summary>
		/// Override to supply a customised TextBox; CreateEditor still sets its alignment, font and
		/// text afterwards.
		/// </summary>
		protected virtual TextBox CreateTextBox()
		{
			return new TextBox();
		}

		protected override Control CreateEditor(TreeNodeAdv node)
		{
			TextBox textBox = CreateTextBox();
			textBox.TextAlign = TextAlign;
			textBox.Font = Font;
			textBox.Text = GetLabel(node);
			return textBox;
		}

		protected override Size CalculateEditorSize(EditorContext context)
		{
			return context.Bounds.Size;
		}

		protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
		{
			SetLabel(node, editor.Text);
		}
	}
}
