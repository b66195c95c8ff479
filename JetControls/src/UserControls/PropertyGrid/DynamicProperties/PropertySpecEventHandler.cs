/*
 * Delegate type for handlers that take a sender and PropertySpecEventArgs.
 */
namespace Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties
{
	public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
