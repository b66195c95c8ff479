using System.Windows.Forms;
using Solnolia.Common.Contracts.Components.Workspoace;
using Solnolia.Common.Components.Windows.Utilities;
using Solnolia.Common.Contracts.Components;
using Solnolia.Common.Contracts.Services;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.GuiThread
{
	[ComVisible(false)]
    public enum ApplicationBaseFormTypes
    {
        None,
        DotNetAppForm,
        CPPChildWindowForm,
        CPPDialogWindowForm
    }
}
