using System.Drawing;
using System.Runtime.InteropServices;


namespace Solnolia.Controls.UserControls.TreeListView
{
    /// <summary>
    /// Описывает фреймы в gif-анимации
    /// </summary>
    [ComVisible(false)]
    public class GifFrame
    {

        /// <summary>
        /// Изображение для фрейма
        /// </summary>
        private Image _image;

        /// <summary>
        /// Задержка для фрейма
        /// </summary>
        private int _delay;

        /// <summary>
        /// Изображение для фрейма
        /// </summary>
        public Image Image
        {
            get { return this._image; }
        }

        /// <summary>
        /// Задержка для фрейма
        /// </summary>
        public int Delay
        {
            get { return this._delay; }
        }


        /// <summary>
        /// Stores the image reference as given, without copying it. The delay is held as passed,
        /// with no unit or range check.
        /// </summary>
        public GifFrame(Image im, int del)
        {
            this._image = im;
            this._delay = del;
        }
    }
}
