/*
 * Direction values; None is -1, so the zero default names no member.
 */
namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    public enum AnimateDirection
    {
        None        = -1,

        Down        = 1,
        Left        = 2,
        Up          = 3,
        Right       = 4,

        Direction   = 20
    }
}
