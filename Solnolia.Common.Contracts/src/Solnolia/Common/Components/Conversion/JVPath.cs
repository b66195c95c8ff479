namespace Solnolia.Common.Components.Conversion
{
    public class JVPath
    {
        /// <summary>
        /// Compares 2 paths and returns if they are equal.
        /// </summary>
        /// <param name="sPath1">Path 1</param>
        /// <param name="sPath2">Path 2</param>
        /// <returns>True, if they are equal. False, if they are different.</returns>
        public static bool IsEqual(string sPath1, string sPath2)
        {
            // Slashes are normalised and case is ignored, so "C:/A/b" equals "c:\a\B". Null
            // arguments throw; no other normalisation such as trailing separators or ".." is done.
            return sPath1.Replace('/', '\\').Equals(sPath2.Replace('/', '\\'), System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Calculate the absolute path for a path entry that might contain relative path elements (..).
        /// </summary>
        /// <param name="sPath">The path string to be calculated.</param>
        /// <returns>
        /// The resulting absolute path.
        /// On error it's a empty string.
        /// </returns>
        public static string Canonicalize(string sPath)
        {
            // Null and empty are returned as they are, so callers can get null back.
            if (string.IsNullOrEmpty(sPath))
            {
                return sPath;
            }

            try
            {
                // FileInfo throws on invalid characters or overlong paths; any such exception
                // leads to the empty-string result below.
                System.IO.FileInfo fi = new System.IO.FileInfo(sPath);
                if (fi != null)
                {
                    // FullName resolves relative elements against the current working directory.
                    return fi.FullName;
                }
            }
            catch
            {
            }

            return string.Empty;
        }
    }
}
