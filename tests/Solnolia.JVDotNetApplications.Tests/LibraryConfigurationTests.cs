using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Solnolia.JVDotNetApplications.Tests
{
    [Collection("Host")]
    public class LibraryConfigurationTests
    {
        private readonly WorkspaceHost.MainWindow _window;

        public LibraryConfigurationTests(Host host)
        {
            _window = host.Window;
        }

        /// <summary>
        /// Opens the host's library configuration and acts on its frame there (the .NET side's GUI thread),
        /// keeping the host's own messages going until the frame has closed.
        /// </summary>
        private string OnConfiguration(Func<Form, string> act)
        {
            _window.Controls.OfType<MenuStrip>().Single().Items.OfType<ToolStripMenuItem>()
                .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Text == "Library configuration").PerformClick();
            Form frame = null;
            string result = null;
            Stopwatch time = Stopwatch.StartNew();
            while ((frame == null || !frame.IsDisposed) && time.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                Thread.Sleep(20);
                if (frame == null && (frame = Host.OpenForm(f => f.Text == "Library configuration" && f.Visible)) != null)
                    result = (string)frame.Invoke(new Func<string>(() => act(frame)));
            }
            return result;
        }

        // The host's Library configuration shows the configuration window; an author typed there is saved
        // with OK and shown when the window opens again.
        [Fact]
        public void LibraryConfiguration_SavesTheAuthorWithOK()
        {
            string author = "Author " + Guid.NewGuid().ToString("N");
            OnConfiguration(frame =>
            {
                frame.Controls.Find("Author", true).Single().Text = author;
                frame.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                return null;
            });
            Assert.Equal(author, OnConfiguration(frame =>
            {
                string shown = frame.Controls.Find("Author", true).Single().Text;
                frame.Close();
                return shown;
            }));
        }
    }
}
