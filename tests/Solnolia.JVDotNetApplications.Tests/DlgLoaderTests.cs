using System;
using System.Threading;
using System.Windows.Forms;
using Solnolia.JVDotNetApplications.Dialogs.Base;
using Xunit;

namespace Solnolia.JVDotNetApplications.Tests
{
    [Collection("Host")]
    public class DlgLoaderTests
    {
        private readonly WorkspaceHost.MainWindow _window;

        public DlgLoaderTests(Host host)
        {
            _window = host.Window;
        }

        // The host opens "ISOFontStyle" by name over its main window; OK hands the style bits back
        // through the host's JVS callback sink (bits above 6 are dropped), and reports no close with NO.
        [Fact]
        public void DlgLoader_OpensADialogByName_AndAnswersThroughTheHostsSink()
        {
            _window.JvsSink.DlgParam = "133";
            int clicked = 0;
            // The dialog runs modal on the .NET side's GUI thread; the user presses OK there.
            using (new System.Threading.Timer(state =>
            {
                Form dialog = Host.OpenForm(f => f != _window && f.AcceptButton != null);
                if (dialog != null && Interlocked.Exchange(ref clicked, 1) == 0)
                    dialog.BeginInvoke(new Action(() => ((Button)dialog.AcceptButton).PerformClick()));
            }, null, 200, 200))
            {
                Assert.Equal((int)DialogResult.OK, new DlgLoader().CreateAndShowDotNetDialog("ISOFontStyle", _window.Handle));
            }
            Assert.Equal("5", _window.JvsSink.DlgParam);
            Assert.DoesNotContain("OnDlgClose", _window.JvsSink.Calls);
        }
    }
}
