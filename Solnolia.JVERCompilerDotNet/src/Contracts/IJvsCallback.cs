/*
 * Declares the operations the compiler calls on its host: platform and error-count reporting, text
 * queries and compiler settings, logging and build info, Base64 decoding, image conversion and
 * copying, and mapping object pointers to object ids.
 */
using Solnolia.Common.Contracts.Enum;
using System;

namespace Solnolia.JVERCompilerDotNet.Contracts
{
    public interface IJvsCallback
    {
        void SetPlatform(int platformId);

        string QueryInfo(string query);

        void LogInfo(Common.DataTypes.JetViewSystem.LogInfoType type, string text, int objectId);

        string Base64Decode(string sText);

        void SetErrorCount(int errorCount);

        int FindTransparentColor(string imageFilePath);

        string GetCompilerSettings();

        void WriteBuildInfo(string text);

        bool ConvertImage(string sourceFilePath, string targetFilePath, double width, double height, bool transparent, int transparentColor);

        bool CopyImage(string sourceFilePath, string targetFilePath, bool checkValidForQt);

        int GetObjectIDFromObjectPointer(Guid guidProject, int nObjectPointer);
    }
}
