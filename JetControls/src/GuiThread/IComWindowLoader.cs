using System.Runtime.InteropServices;

namespace Solnolia.Controls.GuiThread
{
    /// <summary>
    /// Wrapper class for loading .Net Windows into CPP applications
    /// </summary>
	[ComVisible(false)]
    public interface IComWindowLoader
    {
        /// <summary>
        /// Create a new window with the given parent window and pass it to the ShowWindow() method
        /// </summary>
        /// <param name="parentWnd">Hwnd handle</param>
        /// <returns>Pointer value to the COM object</returns>
        System.IntPtr CreateAndShowDotNetWindow(System.IntPtr parentWnd);
        /// <summary>
        /// The owner window may differ from the parent window.
        /// </summary>
        System.IntPtr CreateWindowWrapper(System.IntPtr parentWnd, System.IntPtr ownerWnd);
        /// <summary>
        /// Creates and initializes a system dialog window held in this wrapper class.
        /// </summary>
        int CreateAndShowDotNetDialog(System.IntPtr parentHwnd);

        /// <summary>
        /// Show the window
        /// </summary>
        void ShowWindow(bool bShow);

        /// <summary>
        /// Overload without a parent window.
        /// </summary>
        System.IntPtr CreateAndShowDotNetWindow();

        /// <summary>
        /// Needs to be called when the COM interface is terminated.
        /// Closes the Form window within the thread.
        /// </summary>
        void DisposeDotNetWindow();

        void Initialize();

        void SetComSink(System.IntPtr iUnknownSinkPtr);

        int GetMinimumWidth();
        /// <summary>
        /// Minimum client size for the native host's layout.
        /// </summary>
        int GetMinimumHeigth();
    }
}
