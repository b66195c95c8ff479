using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// A TextBox that takes only digits, optionally a leading minus sign and one decimal separator
	/// of the current culture.
	/// </summary>
	[ComVisible(false)]
	public class NumericTextBox : TextBox
	{
		public bool AllowDecimalSeperator { get; set; } = true;

		public bool AllowNegativeSign { get; set; } = true;

		/// <summary>
		/// The text as an integer, 0 when it is not one.
		/// </summary>
		public int IntValue
		{
			get
			{
				int value;
				return int.TryParse(Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value) ? value : 0;
			}
		}

		/// <summary>
		/// The text as a decimal number, 0 when it is not one.
		/// </summary>
		public decimal DecimalValue
		{
			get
			{
				decimal value;
				return decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out value) ? value : 0;
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled || char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar))
				return;

			NumberFormatInfo format = CultureInfo.CurrentCulture.NumberFormat;
			string key = e.KeyChar.ToString();
			if (AllowNegativeSign && key == format.NegativeSign && SelectionStart == 0 && !Text.Contains(format.NegativeSign))
				return;
			if (AllowDecimalSeperator && key == format.NumberDecimalSeparator && !Text.Contains(format.NumberDecimalSeparator))
				return;
			e.Handled = true;
		}
	}
}
