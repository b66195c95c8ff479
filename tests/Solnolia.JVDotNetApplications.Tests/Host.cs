using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Solnolia.JVDotNetApplications.Tests
{
    /// <summary>
    /// The program's start, once for all tests that need it: the .NET side's singletons live for the whole
    /// process, as under the native host, and end when the host's window closes.
    /// </summary>
    public sealed class Host : IDisposable
    {
        public readonly WorkspaceHost.MainWindow Window = new WorkspaceHost.MainWindow();

        public Host()
        {
            Assert.True(Window.Start(null));
            Window.CreateControl();
        }

        /// <summary>
        /// The first open form that matches, or null when the .NET side's GUI thread added a form to OpenForms while
        /// this thread looked through it (the caller looks again).
        /// </summary>
        public static Form OpenForm(Func<Form, bool> match)
        {
            try
            {
                return Application.OpenForms.Cast<Form>().FirstOrDefault(match);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public void Dispose()
        {
            Window.Close();
            Window.Dispose();
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<Host>
    {
    }
}
