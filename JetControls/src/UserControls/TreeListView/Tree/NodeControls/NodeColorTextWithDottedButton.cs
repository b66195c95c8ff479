using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// Text cell with a "..." button for a Color value; the colour is written as its name or as
	/// "A, R, G, B" numbers, the form the colour converter reads back.
	/// </summary>
	[ComVisible(false)]
	public class NodeColorTextWithDottedButton : NodeTextWithDottedButton
	{
		protected override string FormatLabel(object value)
		{
			if (value is Color)
				return TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(value);
			return base.FormatLabel(value);
		}
	}
}
