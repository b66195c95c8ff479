/*
 * Docking states None, Docked and Floated; None is the default, zero.
 */
namespace Solnolia.Controls.GuiThread
{
    public enum DockingState
    {
        None,
        Docked,
        Floated
    }
}
