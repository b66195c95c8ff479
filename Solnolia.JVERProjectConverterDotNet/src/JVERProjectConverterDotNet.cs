/*
 * Declares the public interface for converter operations and a struct pairing a language name with
 * a locale ID. Most operations return a bool, and several report results through ref or out
 * parameters.
 */
namespace Solnolia.JVERProjectConverterDotNet
{
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.DataTypes.JetViewSystem;

    public interface IJverProjectConverterDotNet
    {
        bool DoCompressObjectPool(string strObjectPoolFullFileName);

        /// <summary>
        /// strNewWorkingDirectory is passed by ref, so the caller supplies a directory and may
        /// receive a changed value back.
        /// </summary>
        bool DoConvert(bool bIsWorkspace, string strOldProjectFullFileName, ref string strNewWorkingDirectory, ConversionType eConversionType);

        bool DoConvertJVER2STX(string strProjectFullFileName, PlatformType newPlatform);

        bool DoConvertJVER2STXVector(string strProjectFullFileName, PlatformType newPlatform);

        bool DoConvertJVERSTX2STXVector(string strProjectFullFileName, PlatformType newPlatform);

        bool DoConvertUnsupportedPlatforms(string strProjectOrWorkspaceFullFileName, bool bConverUnsupportedProjects, bool bIsWorkspace);

        /// <summary>
        /// Returns the result as a bool and the kind of conversion through the out parameter.
        /// </summary>
        bool IsConversionNeeded(string strOldProjectFullFileName, out ConversionType eConversionType);

        bool RenameWorkspace(string strOldWorkspaceFullFileName, string strNewWorkspaceFileName, bool bRenameDirectory, ref string strNewWorkspaceFullFileName);

        /// <summary>
        /// The new project's full path is handed back through the ref parameter.
        /// </summary>
        bool RenameProject(string strOldProjectFullFileName, string strNewProjectFileName, string strWorkspaceFullFileName, bool bRenameDirectory, ref string strNewProjectFullFileName);

        bool ShowDlgRenameWorkspaceOrProject(string strOldWorkspaceOrProjectFullFileName, ref string strNewWorkspaceOrProjectName, ref bool bRenameDirectory);

        string GetResourceString(string strResourceID);

        /// <summary>
        /// All four results come back through out parameters: warning, error and exception counts,
        /// and the log file's path.
        /// </summary>
        void GetMessageCounters(out int nWarnings, out int nErrors, out int nExceptions, out string logFileFullFilePath);
    }

    namespace XMLConverter
    {
        /// <summary>
        /// Holds one language name together with its locale ID.
        /// </summary>
        internal struct SJVResourceLanguage
        {
            public string m_strLanguageName;
            public string m_strLocaleID;
        }
    }
}
