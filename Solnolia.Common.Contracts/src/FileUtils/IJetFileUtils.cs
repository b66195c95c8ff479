using System;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Contracts.FileUtils
{
    /// <summary>
    /// Interface JetFileUtils class COM
    /// </summary>
    [Guid("0A635670-2A9B-4330-AE51-D22BFE2E1696")]
    [ComVisible( true )]
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    public interface IJetFileUtils
    {
        /// <summary>
        /// Returns the relative path from the directory strFromDirectory to 
        /// the target File/Folder strToPath
        /// </summary>
        /// <param name="strFromDirectory">From directory, must be existent folder!</param>
        /// <param name="strToPath">To directory or file, does not have to exist</param>
        /// <returns>Relative path, possibly with /... prefixes or absolute path. Returns the original path if
        /// there's no valid relative path, i.e. the path is on a different root and does
        /// not have a common part.</returns>
        string RelativePathTo(string strFromDirectory, string strToPath);

        /// <summary>
        /// Creates an absolute path from a base path and a possibly relative file name
        /// </summary>
        /// <remarks>
        /// A file name with an extra prefix [@xxx:], where xxx is one of the well known folder IDs
        /// describes a file in the jetViewSoft folder with the appropriate meaning.
        /// Example: [@VisuFolder:]MyFolder\MyGraphic.svg
        /// </remarks>
        /// <param name="sRefPath">File name or path of a reference file. The file does not have to exist.</param>
        /// <param name="sFile">Relative path of a file or absolute file name. </param>
        /// <param name="bRefPathIsDir">when true: Reference path is always treated as directory
        /// even if it does actually have a file name in XYZ.vi format.
        /// Still directory paths have to end with a slash.</param>
        /// <returns>/ replaced with \ and only single backslashes. If sFile is not empty and sRefPath
        /// defines a directory, the result ends with a backslash. If Notes.txt is passed as sFile and
        /// C:\Test if passed as reference path, the result is C:\Test\Notes.txt.</returns>
        string MakeAbsolutePath(string sRefPath, string sFile, bool bRefPathIsDir = false);

        /// <summary>
        /// Extracts the file name from a file path without its extension
        /// </summary>
        /// <param name="sFileName">File name with or without extension and path</param>
        /// <returns>The raw file name without extension</returns>
        string GetBaseFilename(string sFileName);

        /// <summary>
        /// Replaces a file's extension with a new extension
        /// </summary>
        /// <param name="sFile">File name or path with extension</param>
        /// <param name="sNewExtension">New file name extension with or without dot</param>
        /// <returns>file name or path with new extension</returns>
        string ReplaceFileExtension(string sFile, string sNewExtension);

        /// <summary>
        /// The size is unsigned 64-bit, so negative values cannot reach this method, and anything
        /// up to ulong.MaxValue, 18446744073709551615, has to be formatted. The interface is dual,
        /// so the order in which members are declared fixes their vtable slots for COM callers. Add
        /// new members only after the last one.
        /// </summary>
        string FormatFileSize(ulong size);

        /// <summary>
        /// Works like Windows PathCanonicalize with additional features for the jetViewer:
        /// - adds support for reserved path containing logical information instead of physical
        /// - makes paths with these relative references to absolute paths <br />
        /// Note: delivers invalid result if path includes "../blubb"!
        /// </summary>
        /// <param name="sPath">String path</param>
        /// <returns>corrected String path</returns>
        string PathCanonicalizeJVS(string sPath);

        /// <summary>Opens a Folder in the Windows Explorer</summary>
        void OpenFolder(string sPath);

        /// <summary>
        /// Somehow the mask type is included in a valid .vim file (comprises all the possibilities
        /// for mask types: Graphic, Text, Alphanumeric, CombiMI, Compound, Graphaphical, Scroller,
        /// ScreenSaver, ...) but it's not quite clear 100% sure how. This function tries hard
        /// to retrieve that mask type from the XML. If XML is invalid or the document does not include
        /// the type info then "MaskType.unknown" is returned.
        /// Alternatively one could write the whole XML in an XmlDocument instance and then navigate through
        /// its nodes in a suitable manner; checking these functions means to check for instance a
        /// graphic mask - it is assumed that any mask having no graphical symbols on it is no
        /// pure graphical mask: And at last but not least the sanity of the XML file is tested at least a little bit;
        /// this is another goal of this function. This function duplicates in parts what's implemented in JetVis6ISO\JetFileUtils
        /// (Class JetViewIO) and JVIDocumentChecker
        /// </summary>
        MaskType GetMaskTypeFromJVIDoc(string sXmlFile);

        /// <summary>Brings the File specified in sFilePath in a valid XmlDom Object and checks if the document have a WorkspaceRoot tag</summary>
        bool IsWorkspaceDoc(string sFilePath);

        /// <summary>Retrieves the path for a file ID, considering the actual root directory</summary>
        string JVGetPath(FolderID folderID);

        /// <summary>
        /// The results are cached, so after the RestrictToProjectFolder setting changes, call
        /// ResetFileWriteProtectionCache or stale answers come back. By their names, showWarning
        /// lets the call show a message and removeWriteProtection lets it change the file instead
        /// of only checking it. Pass false for both to get a plain query.
        /// </summary>
        bool IsFileWriteProtected(string sFullFilePath, bool showWarning, bool removeWriteProtection);

        /// <summary>
        /// Resets the cache for IsFileWriteProtected, e.g. after change of 
        /// RestrictToProjectFolder setting.
        /// </summary>
        void ResetFileWriteProtectionCache();
    }
}
