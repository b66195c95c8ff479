/*
 * Walks up the WinForms parent chain, starting with the given control itself, and returns the
 * first control of the requested type, or null.
 */
using System.Windows.Forms;

namespace Solnolia.Controls.Statics
{
public static class Functions
{
    public static TTypedControl GetTypedAncestorControl<TTypedControl>(Control child) where TTypedControl : Control
    {
        for (Control current = child; current != null; current = current.Parent)
        {
            TTypedControl typed = current as TTypedControl;
            if (typed != null)
                return typed;
        }
        return null;
    }
}
}
