/*
 * Internal, COM-hidden enum of view choices, including LastSelectedView.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Controls.Utilities.Library
{
    [ComVisible(false)]
    enum ActualView 
    {
        None,
        ImageView,
        TreeView,
        LastSelectedView
    }
}
