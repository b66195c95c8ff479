/*
 * Copies each image named in a newline-separated list into a local folder and returns the
 * resulting paths, one line per input name, in input order. For each name, the helper creates the
 * folder if needed. It returns the original path when the source file does not exist. Otherwise it
 * returns the local target path, even when the copy fails with an IOException, such as when the
 * target already exists.
 */
using System;
using System.IO;
using System.Text;

namespace Solnolia.Common.Components.Imaging
{
    public class CopyImagesToLocalProject
    {
        public string CopyImagesToLocalPath(string localPath, string oldImagesFullFileNames)
        {
            // Both CR and LF are separators and empty entries are dropped, so "a\r\nb" and
            // "a\n\nb" each give exactly two names.
            string[] split = oldImagesFullFileNames.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            var  result = new StringBuilder();
            foreach (var imageFullFileName in split)
            {
                result.AppendLine(CopyImageToLocalPath(localPath, imageFullFileName));
            }
            // AppendLine ends every entry with Environment.NewLine, and trimming removes only the
            // final terminator, so "x" comes back as "x" with no newline.
            return result.ToString().TrimEnd('\n', '\r');
        }

        private string CopyImageToLocalPath(string localPath, string oldImageFullFileName)
        {
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }

            if (!File.Exists(oldImageFullFileName))
            {
                return oldImageFullFileName;
            }

            var fileName = Path.GetFileName(oldImageFullFileName);
            if (fileName == null)
            {
                return oldImageFullFileName;
            }

            // For example, localPath "img" and "C:\old\p.png" give the absolute path of
            // "img\p.png" under the current directory.
            var newImageFullFileName = Path.GetFullPath(Path.Combine(localPath, fileName));
            try
            {
                // File.Copy without overwrite throws IOException for an existing target; that case
                // is ignored and the target path is still returned.
                File.Copy(oldImageFullFileName, newImageFullFileName);
            }
            catch (IOException)
            {
            }
            
            return newImageFullFileName;
        }
    }
}
