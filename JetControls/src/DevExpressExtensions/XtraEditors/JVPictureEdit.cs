/*
 * Extends the picture editor with a checkered background and with a paste path that records the
 * chosen file name. The default constructor loads cell sizes and colors into a static GridOptions,
 * reloading them from the workspace model only when the last successful load is more than two
 * seconds old. It redraws the checkerboard whenever the client size changes, using one static
 * cached bitmap shared by all instances. The custom menu intercepts pasted images, reads the file
 * dialog's last name and stores it on the editor. It can also swap the pasted image for a
 * thumbnail sized to the editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Solnolia.Common.Components.Imaging;
using Solnolia.JVWorkspaceModel;
using Svg;

namespace Solnolia.Controls.DevExpressExtensions.XtraEditors
{
    public class JVPictureEdit : PictureEdit
    {
        #region Backgroung data


        /// <summary>
        /// Shared by every instance; its TimeStamp records the last successful load of the
        /// settings, so editors created within two seconds of that load reuse it.
        /// </summary>
        private static readonly GridOptions m_GridOptions = new GridOptions();
        /// <summary>
        /// Single-entry cache of the last drawn checkerboard, shared by every instance and matched
        /// on width, height and the options object.
        /// </summary>
        private static readonly BackgroundImage m_currentBackgroundImage = new BackgroundImage();

        #endregion

        #region Overriden members
        private PictureMenu _pictureMenu;

        [DefaultValue(false)]
        public bool UseThumbnail { get; set; }

        public string FileName { get; set; }

        protected override PictureMenu Menu
        {
            // Built on first access with the UseThumbnail value at that moment, so a later change
            // to UseThumbnail does not reach a menu that already exists.
            get { return _pictureMenu ?? (_pictureMenu = new JVPictureMenu(this, UseThumbnail)); }
        }

        public JVPictureEdit()
        {
            InitBackgroundOptions();
            Properties.Appearance.BackColor = Color.Transparent;
            Properties.Appearance.Options.UseBackColor = true;
            this.ClientSizeChanged += (sender, args) =>
            {
                // Zero-sized clients are skipped because a Bitmap cannot be created with a zero
                // dimension.
                if (this.Width > 0 && this.Height > 0)
                {
                    // use background with trasparency
                    this.BackgroundImage = CreateBackgroundImage(this.Width, this.Height);
                }
            };
        }

        /// <summary>
        /// Only sets the image rendered from the SVG document; this constructor applies none of the
        /// background settings, transparent back color or resize handler.
        /// </summary>
        public JVPictureEdit(Svg.SvgDocument svgDoc)
        {
            Image = svgDoc.Draw();
        }

        private void InitBackgroundOptions()
        {
            if (m_GridOptions.TimeStamp > DateTime.Now.AddSeconds(-2))
                return;
            uint clBackgroundEven, clBackgroundOdd;
            int bgRectHeight, bgRectWidth;
            Model.Instance.ComSink.GetCompEditorBackgroundSettings(out clBackgroundEven, out clBackgroundOdd, out bgRectWidth, out bgRectHeight);
            // Non-positive cell sizes from the model are ignored, which keeps the previous values
            // (initially 10 by 10, white and light gray) and the old TimeStamp, so the next editor
            // asks the model again.
            if (bgRectWidth > 0 && bgRectHeight > 0)
            {
                m_GridOptions.Height = bgRectHeight;
                m_GridOptions.Width = bgRectWidth;
                // The model returns Win32 COLORREF values as unsigned integers; the cast keeps the
                // bits and FromWin32 reads them as red, green and blue bytes.
                m_GridOptions.ForeColor = ColorTranslator.FromWin32((int)clBackgroundEven);
                m_GridOptions.BackColor = ColorTranslator.FromWin32((int)clBackgroundOdd);
                m_GridOptions.TimeStamp = DateTime.Now;
            }
        }

        public Image CreateBackgroundImage(int nWidth, int nHeight)
        {
            // Options is compared by reference, and the cache stores the shared static options
            // object itself, so after the first draw a hit depends on width and height alone.
            if (m_currentBackgroundImage.Width == nWidth
                && m_currentBackgroundImage.Height == nHeight
                && m_GridOptions == m_currentBackgroundImage.Options)
                return m_currentBackgroundImage.Image;

            var res = new Bitmap(nWidth, nHeight);
            var gr = Graphics.FromImage(res);
            var nRow = 0;
            // The loops run while the coordinate is at most the size, so cells at the edges are
            // clipped; for a width of 25 and a cell width of 10, cells start at x 0, 10 and 20.
            for (var y = 0; y <= nHeight; y += m_GridOptions.Height)
            {
                // Even rows start with ForeColor and odd rows with BackColor, and the colors
                // alternate along each row, which gives a checkerboard.
                var bFlag = (nRow % 2) != 0;
                for (var x = 0; x <= nWidth; x += m_GridOptions.Width)
                {
                    var clFill = bFlag ? m_GridOptions.BackColor : m_GridOptions.ForeColor;
                    gr.FillRectangle(new SolidBrush(clFill), x, y, m_GridOptions.Width, m_GridOptions.Height);
                    bFlag = !bFlag;
                }
                nRow++;
            }
            m_currentBackgroundImage.Width = nWidth;
            m_currentBackgroundImage.Height = nHeight;
            m_currentBackgroundImage.Options = m_GridOptions;
            m_currentBackgroundImage.Image = res;
            return res;
        }

        #endregion
    }

    #region Other classes

    public class GridOptions
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public DateTime TimeStamp { get; set; }

        public GridOptions()
        {
            Width = 10;
            Height = 10;
            ForeColor = Color.White;
            BackColor = Color.LightGray;
            TimeStamp = DateTime.MinValue;
        }
    }

    public class BackgroundImage
    {
        public Image Image { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public GridOptions Options { get; set; }

        public BackgroundImage()
        {
            Image = new Bitmap(1, 1);
            Width = 0;
            Height = 0;
            Options = new GridOptions();
        }
    }

    public class JVPictureMenu : PictureMenu
    {
        private readonly bool _useThumbnail;

        public JVPictureMenu(IPictureMenu menuControl, bool useThumbnail)
            : base(menuControl)
        {
            _useThumbnail = useThumbnail;
        }

        protected override void PasteImage(Image image)
        {
            // The base class keeps its file dialog in a private field named openFile, read here by
            // reflection; if the field cannot be found, the method returns and nothing is pasted.
            FieldInfo openFileFieldInfo = typeof(PictureMenu).GetField("openFile",
                BindingFlags.NonPublic | BindingFlags.Instance);
            if (openFileFieldInfo == null)
                return;

            var openFileDialog = openFileFieldInfo.GetValue(this) as OpenFileDialog;

            if (openFileDialog != null)
            {
                var fileName = openFileDialog.FileName;
                // The dialog keeps its last name, so it is cleared once read.
                openFileDialog.FileName = string.Empty;

                // If the menu does not belong to a JVPictureEdit, the method also returns without
                // pasting.
                var control = MenuControl as JVPictureEdit;
                if (control == null)
                    return;

                control.FileName = fileName;
                
                // The thumbnail is loaded from the file and sized to the editor, replacing the
                // image passed in; an empty name keeps the original image.
                if (_useThumbnail && !string.IsNullOrEmpty(fileName))
                {
                    image = ImageUtils.GetThumbnailImage(
                        fileName, new Size(control.Width, control.Height));
                }
            }

            // Reached when the field holds no dialog, or after the file name has been recorded.
            base.PasteImage(image);
        }
    }

    #endregion
}
