/*
 * Builds two filter strings by joining resource entries with '|' separators, one for raster image
 * formats and one for vector graphics. The methods only concatenate, so each resource entry must
 * already be in the form the consumer of the string expects. Both strings end with the all-files
 * entry.
 */
using System.Text;

using Solnolia.Common.Contracts.Resources;

namespace Solnolia.Common.Contracts.FileUtils
{
    public static class FileExtensionFilters
    {
        /// <summary>
        /// The order of appends sets the order of the choices: the combined all-images entry comes
        /// first, then one entry per format.
        /// </summary>
        public static string GetBitmapFilterString()
        {
            StringBuilder filterString = new StringBuilder();
            filterString.Append(ResFile.FILTER_ALL_IMAGES);
            filterString.Append('|');
            filterString.Append(ResFile.FILTER_BMP);
            filterString.Append('|');
            filterString.Append(ResFile.FILTER_ICO);
            filterString.Append('|');
            filterString.Append(ResFile.FILTER_GIF);
            filterString.Append('|');
            filterString.Append(ResFile.FILTER_JPG);
            filterString.Append('|');
            filterString.Append(ResFile.FILTER_PNG);
            filterString.Append('|');
            filterString.Append(ResFile.FILTER_ALL_FILES);

            return filterString.ToString();
        }

        public static string GetVectorGraphicsFilterString()
        {
            StringBuilder filterString = new StringBuilder();
            filterString.Append(ResFile.FILTER_SVG);
            filterString.Append('|');
            filterString.Append(ResFile.FILTER_ALL_FILES);

            return filterString.ToString();
        }
    }
}
