using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Svg;

namespace Solnolia.Controls.UserControls.CustomProperty.SVG
{
    /// <summary>
    /// Keeps each vector graphic file rendered once; an entry is read again when the file's size
    /// or write time has changed. Get returns null for a missing file.
    /// </summary>
    public static class SVGCacheMgr
    {
        private static readonly Dictionary<string, SVGCacheItem> Items =
            new Dictionary<string, SVGCacheItem>(StringComparer.OrdinalIgnoreCase);

        public static SVGCacheItem Get(string svgPath)
        {
            if (string.IsNullOrEmpty(svgPath) || !File.Exists(svgPath))
            {
                return null;
            }

            var fileInfo = new FileInfo(svgPath);
            lock (Items)
            {
                SVGCacheItem item;
                if (!Items.TryGetValue(fileInfo.FullName, out item) ||
                    item.FileInfo.Length != fileInfo.Length ||
                    item.FileInfo.LastWriteTimeUtc != fileInfo.LastWriteTimeUtc)
                {
                    item = new SVGCacheItem(fileInfo);
                    Items[fileInfo.FullName] = item;
                }
                return item;
            }
        }
    }

    /// <summary>
    /// One cached file: its FileInfo, the document drawn at its own size, and thumbnails drawn
    /// from the document. A file that does not parse is kept as invalid (Image null).
    /// </summary>
    public class SVGCacheItem
    {
        private readonly SvgDocument _document;

        public SVGCacheItem(FileInfo fileInfo)
        {
            FileInfo = fileInfo;
            try
            {
                _document = SvgDocument.Open(fileInfo.FullName);
                Image = _document.Draw();
            }
            catch (Exception)
            {
                _document = null;
                Image = null;
            }
        }

        public FileInfo FileInfo { get; private set; }

        public System.Drawing.Image Image { get; private set; }

        public bool IsValid
        {
            get { return Image != null; }
        }

        /// <summary>
        /// Draws the document to fit width x height, keeping its aspect ratio.
        /// </summary>
        public System.Drawing.Image GetThumbnailImage(int width, int height)
        {
            if (!IsValid || width <= 0 || height <= 0)
            {
                return null;
            }
            SizeF size = _document.GetDimensions();
            float scale = Math.Min(width / size.Width, height / size.Height);
            return _document.Draw(Math.Max(1, (int)(size.Width * scale)), Math.Max(1, (int)(size.Height * scale)));
        }
    }
}
