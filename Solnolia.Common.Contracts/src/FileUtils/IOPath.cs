using System;
using System.IO;

namespace Solnolia.Common.Contracts.FileUtils
{
    public static class IOPath
    {
        /// <summary>
        /// returns the directory part of a given filepath. If a directory is given, the parameter
        /// will be transferred without modification to the caller
        /// </summary>
        /// <param name="filePath">a filepath nor directory path</param>
        /// <returns></returns>
        public static string GetDirectoryPath(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                // Empty or whitespace input is rejected before any Path call.
                throw new ArgumentException("filePath is null or empty");
            }

            if (Path.HasExtension(filePath))
            {
                return Path.GetDirectoryName(filePath);
            }

            string fullPath = Path.GetFullPath(filePath);
            if (fullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                return Path.GetDirectoryName(filePath);
            }

            return Path.GetFullPath(filePath);
        }

        /// <summary>
        /// Checks if the parent directory/filepath is contained in the subdirectory/filepath
        /// 
        /// For example:
        /// 
        /// "C:\folA\folB\folC" is subpath of "C:\folA\folB"
        /// 
        /// Additional constraint:
        ///   The given parentFileOrDirectoryPath or subFileOrDirecoryPath parameters have three possibilities:
        ///    (1) A complete directory path, e.g "C:\newFolderParent\newFolderSubdir1\newFolderSubdir2\"
        ///    (2) A complete filepath, e.g "C:\newFolderParent\newFolderSubdir1\newFolderSubdir2\file.ext"
        ///    (3) A complete filepath, e.g "C:\newFolderParent\newFolderSubdir1\newFolderSubdir2\inexistentFile.pdf",
        ///        but where "newFolderSubdir2" represents a directory. In this signation the function still works.
        ///        This format encompass the (1) because the SaveDialog let the director part of the user-selected path
        ///        untouched but appends a file name in case it can't find one in the overgiven path.
        /// </summary>
        /// <param name="parentFileOrDirectoryPath">see description</param>
        /// <param name="subFileOrDirecoryPath">see description</param>
        /// <returns></returns>
        public static bool IsParentpathPartOfSubpath(string parentFileOrDirectoryPath, string subFileOrDirecoryPath)
        {
            if (string.IsNullOrWhiteSpace(parentFileOrDirectoryPath))
            {
                throw new ArgumentException("parentFileOrDirectoryPath is null or empty");
            }

            if (string.IsNullOrWhiteSpace(subFileOrDirecoryPath))
            {
                throw new ArgumentException("subFileOrDirecoryPath is null or empty");
            }

            // create the (sub-)directory paths
            string parentDirectoryPath = GetDirectoryPath(parentFileOrDirectoryPath);
            string subDirectoryPath    = GetDirectoryPath(subFileOrDirecoryPath);

            if (string.IsNullOrWhiteSpace(parentDirectoryPath))
            {
                throw new NullReferenceException("parentDirectoryPath is null or empty (must be a invalid filepath or root)");
            }

            if (string.IsNullOrWhiteSpace(subDirectoryPath))
            {
                throw new NullReferenceException("subDirectoryPath is null or empty (must be a invalid filepath or root)");
            }

            // parentDirectoryPath itself is compared on a separator boundary, so for "C:\A\B" only
            // "C:\A\B" and paths below it match, not "C:\A\BC" or "C:\A\C".
            return (subDirectoryPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)
                .StartsWith(parentDirectoryPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
        }
    }
}
