using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Contracts.Resources;
using Svg;


namespace Solnolia.Common.Contracts.FileUtils
{
    /// <summary>
    /// Both checks load the whole file. Passing null for errorText shows a message box; passing a
    /// string gets the message instead, with no dialog.
    /// </summary>
    public static class FileValidator
    {
        /// <summary>
        /// Validates if passed file is bitmap file.
        /// </summary>
        /// <param name="imageFullFileName">The file name to validate.</param>
        /// <param name="errorText"> If provided, do not show dialogs if image is invalid and buts string in errorText.</param>
        /// <returns>True, if image is bitmap image.</returns>
        public static bool IsValidBitmapFile(string imageFullFileName, ref string errorText)
        {
            bool isValidImage = false;

            try
            {
                // A null or empty name returns false with no message.
                if (!string.IsNullOrEmpty(imageFullFileName))
                {
                    // Try to load the file image to check if it's a valid image format.
                    using (Image.FromFile(imageFullFileName)) { }
                    isValidImage = true;
                }
            }
            catch (OutOfMemoryException)
            {
                string errorMsg = string.Format(ResFile.Message_FileValidator_IsValidBitmapSvgFile_Invalid_image, imageFullFileName, ResFile.IMAGE);

                if (errorText == null)
                {
                    MessageBox.Show(errorMsg,
                        ResFile.Caption_FileValidator_IsValidBitmapSvgFile_Invalid_image,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    errorText = errorMsg;
                }
            }
            catch (FileNotFoundException)
            {
                string errorMsg = string.Format(ResFile.Message_FileValidator_IsValidBitmapSvgFile_File_not_found, imageFullFileName);

                if (errorText == null)
                {
                    MessageBox.Show(errorMsg,
                        ResFile.Caption_FileValidator_IsValidBitmapSvgFile_File_not_found,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    errorText = errorMsg;
                }
            }
            catch (ArgumentException)
            {
                string errorMsg = string.Format(ResFile.Message_FileValidator_IsValidBitmapSvgFile_Filename_is_a_Uri, imageFullFileName);

                if (errorText == null)
                {
                    MessageBox.Show(errorMsg,
                        ResFile.Caption_FileValidator_IsValidBitmapSvgFile_Filename_is_a_Uri,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    errorText = errorMsg;
                }
            }

            return isValidImage;
        }

        /// <summary>
        /// Validates if passed file is vector graphics file.
        /// </summary>
        /// <param name="svgFullFileName">The file name to validate.</param>
        /// <param name="errorText"> If provided, do not show dialogs if image is invalid and buts string in errorText.</param>
        /// <returns>True, if image is vector graphics image.</returns>
        public static bool IsValidVectorGraphicsFile(string svgFullFileName, ref string errorText)
        {
            bool isValidImage = false;

            try
            {
                // Only XML and missing-file errors are caught here; other exceptions from
                // SvgDocument.Open reach the caller.
                if (!string.IsNullOrEmpty(svgFullFileName))
                {
                    // Try to open the svg file to check if it's a valid svg format.
                    SvgDocument.Open(svgFullFileName);
                    isValidImage = true;
                }
            }
            catch (XmlException)
            {
                string errorMsg = string.Format(ResFile.Message_FileValidator_IsValidBitmapSvgFile_Invalid_image, svgFullFileName, ResFile.SVG);

                if (errorText == null)
                {
                    MessageBox.Show(errorMsg,
                        ResFile.Caption_FileValidator_IsValidBitmapSvgFile_Invalid_image,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    errorText = errorMsg;
                }
            }
            catch (FileNotFoundException)
            {
                string errorMsg = string.Format(ResFile.Message_FileValidator_IsValidBitmapSvgFile_File_not_found, svgFullFileName);

                if (errorText == null)
                {
                    MessageBox.Show(errorMsg,
                        ResFile.Caption_FileValidator_IsValidBitmapSvgFile_File_not_found,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    errorText = errorMsg;
                }
            }

            return isValidImage;
        }
    }
}
