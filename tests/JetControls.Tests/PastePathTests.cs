using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Solnolia.Controls.DevExpressExtensions.XtraEditors;
using Solnolia.Controls.UserControls.CustomProperty.Image;
using Solnolia.Controls.UserControls.CustomProperty.SVG;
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

        // A path pasted with Ctrl+V into an image or SVG path editor that showed no path: the image
        // list cell (UCImageAndPath, listened to by its grid) shows the pasted image under its path,
        // and the SVG editor's path box and Result take the pasted path.
        [Fact]
        public void PastedPath_ShownAndTaken()
        {
            Directory.CreateDirectory(host.Folder);
            string png = Path.Combine(host.Folder, "Pasted.png");
            using (var bitmap = new Bitmap(4, 3))
                bitmap.Save(png, ImageFormat.Png);
            string svg = Path.Combine(host.Folder, "Pasted.svg");
            File.WriteAllText(svg, "<svg xmlns='http://www.w3.org/2000/svg' width='10' height='10'><rect width='10' height='10'/></svg>");

            using (var form = new Form())
            {
                var image = new UCImageAndPath();
                var svgEdit = new UCEditSvg();
                form.Controls.AddRange(new Control[] { image, svgEdit });
                form.Show();

                image.EditValueChanged += (s, e) => { };
                Clipboard.SetText(png);
                CtrlV(Host.Find<ButtonEdit>(image));
                Assert.Equal(png, Host.Find<ButtonEdit>(image).Text);
                Assert.NotNull(Host.Find<JVPictureEdit>(image).Image);

                svgEdit.Init("", false, false, Guid.Empty);
                Clipboard.SetText(svg);
                CtrlV(Host.Find<ButtonEdit>(svgEdit));
                Assert.Equal(svg, svgEdit.Result);
            }
        }
    }
}
