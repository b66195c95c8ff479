using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// Number cell edited in a NumericUpDown. With AllowEmptyValue an emptied editor stores an
	/// empty text.
	/// </summary>
	[ComVisible(false)]
	public class NodeNumericUpDown : BaseTextControl
	{
		public decimal Minimum { get; set; } = 0;

		public decimal Maximum { get; set; } = 100;

		public decimal Increment { get; set; } = 1;

		[DefaultValue(false)]
		public bool AllowEmptyValue { get; set; }

		/// <summary>
		/// Raised when the value in the open editor changes.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// The open editor of this control, null when none is open.
		/// </summary>
		public NumericUpDown EditorNumericUpDown
		{
			get { return CurrentEditor as NumericUpDown; }
		}

		protected override Control CreateEditor(TreeNodeAdv node)
		{
			NumericUpDown editor = new NumericUpDown();
			editor.Minimum = Minimum;
			editor.Maximum = Maximum;
			editor.Increment = Increment;
			editor.TextAlign = TextAlign;
			editor.Font = Font;

			string text = GetLabel(node);
			decimal value;
			if (text.Length == 0 && AllowEmptyValue)
				editor.Text = string.Empty;
			else if (decimal.TryParse(text, out value) || decimal.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value))
				editor.Value = Math.Max(Minimum, Math.Min(Maximum, value));
			editor.ValueChanged += delegate(object sender, EventArgs e) { ValueChanged?.Invoke(this, e); };
			return editor;
		}

		protected override Size CalculateEditorSize(EditorContext context)
		{
			return context.Bounds.Size;
		}

		protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
		{
			NumericUpDown numericUpDown = editor as NumericUpDown;
			if (numericUpDown == null)
				return;
			if (AllowEmptyValue && numericUpDown.Text.Length == 0)
				SetValue(node, string.Empty);
			else
				SetValue(node, numericUpDown.Value);
		}
	}
}
