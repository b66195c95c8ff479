/*
 * Orders display templates by Name using ordinal, culture-insensitive comparison; used to sort the
 * cached template list.
 */
namespace Solnolia.Common.JetViewSystem.Display
{
	public class DisplayComparer : System.Collections.Generic.IComparer<JVDisplayTemplate>
	{
		public int Compare(JVDisplayTemplate x, JVDisplayTemplate y)
		{
			return string.Compare(x.Name, y.Name, System.StringComparison.Ordinal);
		}
	}
}
