// WorkspaceHost stands in for the native main window that loads the .NET side of the design tool
// (that program is not in this repository): the program's start.
using System;
using System.Windows.Forms;

namespace WorkspaceHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            using (MainWindow window = new MainWindow())
            {
                window.Start(args.Length > 0 ? args[0] : null);
                Application.Run(window);
                // Forms that were shown and never disposed are finalized now, while the window's resources (GDI+) are
                // still there: finalized at the process's end, they fail.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
    }
}
