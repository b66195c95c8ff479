using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs.DlgInputTagSource
{
    [ComVisible(true), Guid("A09039CA-9F70-4DB7-8048-1A6C12B35582")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IInputTagSource
    {
        /// <summary>
        /// Initializes the UserControl.
        /// </summary>
        /// <param name="inputParameters">string with options to show on creation. May be empty</param>
        void Initialize(string inputParameters);

        /// <summary>
        /// Occurs when Ok button is clicked and needs to return true if operation allowed.
        /// </summary>
        /// <returns>True if Ok allowed, False if close of window should be cancelled</returns>
        bool OkRequestConfirmed();

        /// <summary>
        /// Gets result string if Ok clicked and result validated.
        /// </summary>
        string Result { get; }
    }
}
