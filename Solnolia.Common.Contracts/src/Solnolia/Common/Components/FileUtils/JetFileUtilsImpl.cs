using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.FileUtils
{
    /// <summary>
    /// Class to expose some methods of Solnolia.Common.Contracts.FileUtils.JetFileUtils
    /// </summary>
    [ComVisible(true)]
    [Guid("D6BE0B33-0757-4281-9482-B3066C6B073D")]
    [ClassInterface(ClassInterfaceType.None)]
    public class JetFileUtilsImpl : IJetFileUtils
    {
        /// <summary>
        /// Calculates the shortest relative path from one folder to another folder.
        /// </summary>
        /// <param name="strFromDirectory">Reference folder.</param>
        /// <param name="strToPath">Destination path</param>
        /// <returns>The relative path from strFromDirectory to strToPath.</returns>
        public string RelativePathTo(string strFromDirectory, string strToPath)
        {
            // Pure pass-through to the static JetFileUtils method; argument checks and error
            // behaviour are those of that method.
            return JetFileUtils.RelativePathTo(strFromDirectory, strToPath);
        }

        /// <summary>
        /// Converts a relative to an absolute path/filename on Windows
        /// </summary>
        /// <param name="sRefPath">Reference path or filename</param>
        /// <param name="sFile">Relative path or filename</param>
        /// <param name="bRefPathIsDir">Pass true if next parameter refers to a directory, a folder not file/path.</param>
        /// <returns>Returns the absolute path/filename</returns>
        public string MakeAbsolutePath(string sRefPath, string sFile, bool bRefPathIsDir = false)
        {
            // The default false means sRefPath is taken as a file path rather than a directory
            // unless the caller says otherwise.
            return JetFileUtils.MakeAbsolutePath(sRefPath, sFile, bRefPathIsDir);
        }

        /// <summary>
        /// Return the filenamne without leading path
        /// </summary>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public string GetBaseFilename(string sFileName)
        {
            return JetFileUtils.GetBaseFilename(sFileName);
        }

        /// <summary>
        /// Replace the extension to a new fileext. <see cref="JetFileUtils.ReplaceFileExtension(string, string)"/>
        /// </summary>
        /// <param name="sFile">Filename or filepath</param>
        /// <param name="sNewExtension">Pass a value with a leading dot-char.</param>
        /// <returns>The new file name.</returns>
        public string ReplaceFileExtension(string sFile, string sNewExtension)
        {
            // The new extension is expected with its leading dot, for example ".xml".
            return JetFileUtils.ReplaceFileExtension(sFile, sNewExtension);
        }
        /// <summary>
        /// Calls the method <see cref="JetFileUtils.PathCanonicalize(string)"/>
        /// </summary>
        /// <param name="sPath">Refer to <see cref="JetFileUtils.PathCanonicalize(string)"/></param>
        /// <returns>Refer to <see cref="JetFileUtils.PathCanonicalize(string)"/></returns>
        public string PathCanonicalizeJVS(string sPath)
        {
            // The JVS suffix keeps the COM-exposed name distinct; the work is done by
            // JetFileUtils.PathCanonicalize.
            return JetFileUtils.PathCanonicalize(sPath);
        }

        /// <summary>
        /// Calls the method <see cref="JetFileUtils.OpenFolder(string)"/>
        /// </summary>
        /// <param name="sPath">Refer to <see cref="JetFileUtils.OpenFolder(string)"/></param>
        public void OpenFolder(string sPath)
        {
            JetFileUtils.OpenFolder(sPath);
        }

        /// <summary>
        /// Calls the method <see cref="JetFileUtils.GetMaskTypeFromJVIDoc(string)"/>
        /// </summary>
        /// <param name="sXmlFile">Refer to <see cref="JetFileUtils.GetMaskTypeFromJVIDoc(string)"/></param>
        /// <returns>Refer to <see cref="JetFileUtils.GetMaskTypeFromJVIDoc(string)"/></returns>
        public MaskType GetMaskTypeFromJVIDoc(string sXmlFile)
        {
            return JetFileUtils.GetMaskTypeFromJVIDoc(sXmlFile);
        }

        /// <summary>
        /// Returns an absolute path to that special predefined folder that is represented with JetViewSystem.FolderID which must be passed.
        /// </summary>
        /// <param name="folderID"></param>
        /// <returns></returns>
        public string JVGetPath(FolderID folderID)
        {
            return JetFileUtils.JVGetPath(folderID);
        }

        /// <summary>
        /// Formats a filesize (byte) to a human readable format.
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public string FormatFileSize(ulong size)
        {
            // Size is unsigned, so callers cannot pass a negative byte count.
            return JetFileUtils.FormatFileSize(size);
        }

        /// <summary>
        /// Checks if this file is a workspace/project file.
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        public bool IsWorkspaceDoc(string sFilePath)
        {
            return JetFileUtils.IsWorkspaceDoc(sFilePath);
        }

        /// <summary>
        /// Checks whether a file is read-only
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="showWarning"></param>
        /// <param name="removeWriteProtection"></param>
        /// <returns></returns>
        public bool IsFileWriteProtected(string sFilePath, bool showWarning, bool removeWriteProtection)
        {
            // Both flags are handed on unchanged, so any warning dialog or change to the file's
            // attributes happens inside the static helper.
            return JetFileUtils.IsFileWriteProtected(sFilePath, showWarning, removeWriteProtection);
        }

        /// <summary>
        /// Forwards to the static helper, so a reset affects every caller that relies on the cached
        /// write-protection state.
        /// </summary>
        public void ResetFileWriteProtectionCache()
        {
            JetFileUtils.ResetFileWriteProtectionCache();
        }
    }
}
