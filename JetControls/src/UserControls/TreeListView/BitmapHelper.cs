/*
 * Sets the alpha byte of every pixel in a 32-bit ARGB bitmap in place. It locks the whole image
 * for read-write, walks the locked memory through a pointer to a four-byte pixel struct,
 * overwrites only the A field and unlocks the bits again.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;


namespace Solnolia.Controls.UserControls.TreeListView
{
    /// <summary>
    /// Описывает вспомогательные функциии для работы с bitmap-ами
    /// </summary>
    [ComVisible(false)]
    public static class BitmapHelper
    {

        /// <summary>
        /// Данная структура описывает пиксель 
        /// </summary>
        [ComVisible(false)]
        struct PixelData
        {
            /// <summary>
            /// The field order B, G, R, A matches how Format32bppArgb pixels lie in memory, so each
            /// struct covers one pixel and A is its fourth byte.
            /// </summary>
            public byte B;
            public byte G;
            public byte R;
            public byte A;
        }



        /// <summary>
        /// Выставляет значение альфа-канала для каждого пикселя в указанном изображении
        /// </summary>
        /// <param name="image">Целевое изображение</param>
        /// <param name="value">Значение, которое будет выставлено</param>
        public static unsafe void SetAlphaChanelValue(Bitmap image, byte value)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            // Only this format is accepted, so every pixel is four bytes with an alpha byte and
            // the lock below needs no format conversion.
            if (image.PixelFormat != PixelFormat.Format32bppArgb)
            {
                throw new ArgumentException("Wrong PixelFormat");
            }

            BitmapData sourceData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height),
                                       ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            PixelData* pPixel = (PixelData*)(void*)sourceData.Scan0;

            for (int y = 0; y < sourceData.Height; y++)
            {
                for (int x = 0; x < sourceData.Width; x++)
                {
                    (*pPixel).A = value;
                    pPixel++;
                }
                pPixel += sourceData.Stride - sourceData.Width * 4;
            }

            // Unlocking writes the changed alpha bytes back into the bitmap.
            image.UnlockBits(sourceData);
        }

    }
}
