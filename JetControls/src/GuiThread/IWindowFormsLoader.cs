using System;

using System.Runtime.InteropServices;

using Solnolia.Common.Contracts.COM;

namespace Solnolia.Controls.GuiThread
{
    /// <summary>
    /// Wrapper class for loading .Net Windows into CPP applications
    /// </summary>

    [ComVisible(false)]
    public interface IWindowFormsLoader : IComObjectLoader, IDisposable
    {
        /// <summary>
        /// Create a new window with the given parent window and pass it to the ShowWindow() method
        /// </summary>
        /// <param name="parentWnd">Hwnd handle</param>
        /// <returns>Pointer value to the COM object</returns>
        IntPtr CreateAndShowDotNetWindow ( IntPtr parentWnd );
        /// <summary>
        /// Creates and initializes a system dialog window held in this wrapper class.
        /// </summary>
        int CreateAndShowDotNetDialog(IntPtr parentHwnd);

        /// <summary>
        /// Is called when the form is currently docked
        /// </summary>
        void OnWindowDocking();
        /// <summary>
        /// Is called when the form is currently floated
        /// </summary>
        void OnWindowFloating();
    }
}
