/*
 * Maps file paths to workspace item types and back, using one static table of known extensions.
 * GetFileTypeFromPath checks the file system and the extension, and
 * TryGetExtensionFromWorkspaceItemType searches the same table by value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVWorkspaceModel
{
    /// <summary>
    /// Lookup keys are lower-case extensions without the dot, because GetFileTypeFromPath
    /// normalizes input to that form before searching. Several extensions share ItemBitmap, so the
    /// table is not one-to-one.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class JVTypes
    {

        #region private members

        /// <summary>
        /// Dictionary with all supported JetVis file extensions
        /// </summary>
        protected static Dictionary<string, WorkspaceItemType> m_dictFileExtensions = 
            new Dictionary<string, WorkspaceItemType> {
                                                          {"jvw", WorkspaceItemType.JvWorkspaceFile},
                                                          {"jvp", WorkspaceItemType.JvProjectFile},
                                                          {"jvi", WorkspaceItemType.JvDisplayFile},
                                                          // new for data source
                                                          {"jcs", WorkspaceItemType.JvDataSourceFile},
                                                          // new for remote control
                                                          {"jrc", WorkspaceItemType.JvRemoteControlFile}, 
                                                          {"jde", WorkspaceItemType.JvDisplayElementFile},

                                                          {"bmp", WorkspaceItemType.ItemBitmap},
                                                          {"jpg", WorkspaceItemType.ItemBitmap},
                                                          {"jpeg", WorkspaceItemType.ItemBitmap},
                                                          {"gif", WorkspaceItemType.ItemBitmap},
                                                          {"png", WorkspaceItemType.ItemBitmap},
                                                          {"tif", WorkspaceItemType.ItemBitmap},
                                                          {"tiff", WorkspaceItemType.ItemBitmap},

                                                          {"htm", WorkspaceItemType.JvHtmlFile},
                                                          {"js", WorkspaceItemType.JvJavaScriptFile},
                                                          {"css", WorkspaceItemType.JvStyleSheetFile},
                                                          {"h", WorkspaceItemType.JvHeaderFile},
                                                          {"dll", WorkspaceItemType.JvAssemblyFile}
                                                      };
        #endregion


        /// <summary>
        /// Returns the WorkspaceItemType from a file path
        /// </summary>
        /// <param name="sPath">path of the file</param>
        /// <returns>WorkspaceItemType of the file path</returns>
        /// <remarks>
        /// Directories will be identified as Folders, not as EthernetFolder.
        /// </remarks>
        public static WorkspaceItemType GetFileTypeFromPath(string sPath)
        {
            // A null or empty path returns ItemNone before Path or Directory is called.
            if (string.IsNullOrEmpty(sPath))
                return WorkspaceItemType.ItemNone;

            // The extension is lower-cased so the match ignores case. For example,
            // "C:\\Prj\\Logo.PNG" gives ".png", and the next line turns that into "png".
            string sExt = Path.GetExtension(sPath).ToLower();
            sExt = sExt.TrimStart(new[] { '.' });

            // The directory check comes before the extension lookup and queries the file system. A
            // directory named "Data.jvp" is therefore reported as Folder, not as a project file.
            if (Directory.Exists(sPath))
                return WorkspaceItemType.Folder;

            // A path with no extension counts as a folder even if nothing exists there.
            if (string.IsNullOrEmpty(sExt))
                return WorkspaceItemType.Folder;

            // An extension not in the table, such as "txt", falls through to ItemNone.
            if (m_dictFileExtensions.ContainsKey(sExt))
                return m_dictFileExtensions[sExt];

            return WorkspaceItemType.ItemNone;
        }

        /// <summary>
        /// Try to get an extension from a workspace item type.
        /// </summary>
        /// <param name="type">item type</param>
        /// <param name="extension">if sucessfull: file extension</param>
        public static bool TryGetExtensionFromWorkspaceItemType(WorkspaceItemType type, out string extension)
        {
            // On failure the out value stays empty.
            extension = "";
            // The search is linear and returns the first entry whose value matches. For
            // ItemBitmap, which has seven extensions, the result is whichever of them the
            // dictionary enumerates first.
            foreach(var pair in m_dictFileExtensions)
            {
                if(pair.Value == type)
                {
                    extension = pair.Key;
                    return true;
                }
            }
            return false;
        }
    }
}
