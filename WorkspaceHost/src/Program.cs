// WorkspaceHost stands in for the native main window that loads the .NET side of the design tool
// (that program is not in this repository): the program's start.
using System;
using System.Threading;
using System.Windows.Forms;
using Solnolia.Controls.GuiThread;

namespace WorkspaceHost
{
    static class Program
    {
        /// <summary>
        /// As in the product, the main window, and with it every view, page and dialog, lives on JetControls's GUI thread, so
        /// that one thread runs a message loop on the display (Mono's X11 driver has one connection for all threads,
        /// and a second loop takes the events a scroll waits for). This thread starts the GUI thread, has it open the
        /// window, and ends it after the window is gone.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            GuiThread gui = GuiThread.Instance;
            // Returns once the GUI thread's control exists (a request sent before does nothing); a zero sink sets none.
            gui.SetJvsCallbackSink(IntPtr.Zero);
            ManualResetEvent closed = new ManualResetEvent(false);
            // A shown window that closes disposes itself; Mono also disposes it, with no closed event, after an exception
            // that no handler takes (the window's Dispose then stops the host).
            gui.EndInvoke(gui.ExecuteRequest(new Action(() =>
            {
                MainWindow window = new MainWindow();
                window.Disposed += (s, e) => closed.Set();
                window.Start(args.Length > 0 ? args[0] : null);
                window.Show();
            })));
            closed.WaitOne();
            // Forms that were shown and never disposed are finalized now, while the window's resources (GDI+) are
            // still there: finalized at the process's end, they fail.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The window's Stop disposed Solnolia.JVDotNetApplications's singletons on the GUI thread itself, which leaves that foreground thread running.
            GuiThread.WaitWhileDispose(Timeout.InfiniteTimeSpan);
        }
    }
}
