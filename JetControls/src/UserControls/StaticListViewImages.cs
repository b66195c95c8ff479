/*
 * Defines one member, NoImage, whose value zero is also the enum's default.
 */
using System.Windows.Forms;
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls
{
    [ComVisible(false)]
    public enum StaticListViewImages
    {
        NoImage = 0
    }
}
