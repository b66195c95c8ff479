using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Solnolia.Controls.DevExpressExtensions.XtraEditors;
using Solnolia.Controls.UserControls.CustomProperty.Image;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class PastePathTests
    {
        private readonly Host host;

        public PastePathTests(Host host) { this.host = host; }

        private static void CtrlV(Control control)
        {
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(Keys.Control | Keys.V) });
        }

        // A path pasted with Ctrl+V into an image path editor that showed no path: the image list
        // cell (UCImageAndPath, listened to by its grid) shows the pasted image under its path.
        [Fact]
        public void PastedPath_ShownAndTaken()
        {
            Directory.CreateDirectory(host.Folder);
            string png = Path.Combine(host.Folder, "Pasted.png");
            using (var bitmap = new Bitmap(4, 3))
                bitmap.Save(png, ImageFormat.Png);

            using (var form = new Form())
            {
                var image = new UCImageAndPath();
                form.Controls.Add(image);
                form.Show();

                image.EditValueChanged += (s, e) => { };
                Clipboard.SetText(png);
                CtrlV(Host.Find<ButtonEdit>(image));
                Assert.Equal(png, Host.Find<ButtonEdit>(image).Text);
                Assert.NotNull(Host.Find<JVPictureEdit>(image).Image);
            }
        }
    }
}
