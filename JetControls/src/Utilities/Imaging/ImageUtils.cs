/*
 * Converts images between GDI+ and WPF by passing them through in-memory PNG streams, and builds
 * scaled thumbnails from image files. The three methods share no state and return null for missing
 * input instead of throwing. Thumbnail creation also returns null when loading or drawing fails.
 * Each result is a new object owned by the caller, who must dispose the GDI+ images.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Solnolia.Common.Components.Imaging
{
    /// <summary>
    /// Conversions between GDI+ images, files and WPF bitmap sources.
    /// </summary>
    public static class ImageUtils
    {
        /// <summary>
        /// Loads the file and scales it to fit the size, keeping the aspect ratio; null when the
        /// file cannot be read.
        /// </summary>
        public static Image GetThumbnailImage(string fileName, Size size)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName) || size.Width <= 0 || size.Height <= 0)
            {
                return null;
            }

            try
            {
                // Read through a copy so the file is not kept locked.
                using (var source = Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName))))
                {
                    // Takes the smaller ratio so the whole image fits: a 400x200 source into
                    // 100x100 gives min(0.25, 0.5) = 0.25, so 100x50.
                    double scale = Math.Min((double)size.Width / source.Width, (double)size.Height / source.Height);
                    // Truncation can reach zero for very thin images, and a Bitmap cannot have a
                    // zero dimension, so each side is at least 1.
                    int width = Math.Max(1, (int)(source.Width * scale));
                    int height = Math.Max(1, (int)(source.Height * scale));
                    var thumbnail = new Bitmap(width, height);
                    using (var graphics = Graphics.FromImage(thumbnail))
                    {
                        graphics.DrawImage(source, 0, 0, width, height);
                    }
                    return thumbnail;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Null for a null image.
        /// </summary>
        public static BitmapSource GetBitmapSource(Image image)
        {
            if (image == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the image stays valid after
                // the using block disposes the stream; Freeze then lets other threads use it.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        public static Bitmap GetBitmap(BitmapSource bitmapSource)
        {
            if (bitmapSource == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                encoder.Save(stream);
                stream.Position = 0;
                // A Bitmap built from a stream needs that stream to stay open, so it is copied
                // into a new Bitmap that does not depend on the disposed stream.
                using (var loaded = new Bitmap(stream))
                {
                    return new Bitmap(loaded);
                }
            }
        }
    }
}
