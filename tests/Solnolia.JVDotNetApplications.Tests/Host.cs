using System;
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
