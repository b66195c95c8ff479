/*
 * Lists form kinds, including .NET and C++ window variants; ComVisible(false) hides the enum from
 * COM.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.GuiThread
{
	[ComVisible(false)]
    public enum ApplicationBaseFormTypes
    {
        None,
        DotNetAppForm,
        CPPChildWindowForm,
        CPPDialogWindowForm,
        BorderNone,
        VisibleAtStart
    }
}
