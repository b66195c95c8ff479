/*
 * Forwards every IJvsCallback call to WrappedCallback, except Base64Decode, which is handled
 * locally and does not need the wrapped callback. WrappedCallback must be set before any forwarded
 * call, since the methods call it without a null check.
 */
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVERCompilerDotNet.Contracts;
using System;

namespace Solnolia.JVERCompilerDotNet.Utils
{
    /// <summary>
    /// Provide an IJvsCallback callback interface.
    /// </summary>
    public class JvsCallback : IJvsCallback
    {
        /// <summary>
        /// Settable at any time, so later calls go to whichever callback was assigned last.
        /// </summary>
        public IJvsCallback WrappedCallback { get; set; }

        public void SetPlatform(int platformId)
        {
            WrappedCallback.SetPlatform(platformId);
        }

        public string QueryInfo(string query)
        {
            return WrappedCallback.QueryInfo(query);
        }

        public void LogInfo(LogInfoType type, string text, int objectId)
        {
            WrappedCallback.LogInfo(type, text, objectId);
        }

        public void SetErrorCount(int errorCount)
        {
            WrappedCallback.SetErrorCount(errorCount);
        }

        public int FindTransparentColor(string imageFilePath)
        {
            return WrappedCallback.FindTransparentColor(imageFilePath);
        }

        public bool ConvertImage(string sourceFilePath, string targetFilePath, double width, double height, bool transparent, int transparentColor)
        {
            return WrappedCallback.ConvertImage(sourceFilePath, targetFilePath, width, height, transparent, transparentColor);
        }

        public bool CopyImage(string sourceFilePath, string targetFilePath, bool checkValidForQt)
        {
            return WrappedCallback.CopyImage(sourceFilePath, targetFilePath, checkValidForQt);
        }

        public string GetCompilerSettings()
        {
            return WrappedCallback.GetCompilerSettings();
        }

        public void WriteBuildInfo(string text)
        {
            WrappedCallback.WriteBuildInfo(text);
        }

        /// <summary>
        /// Null or whitespace input returns null. Otherwise the Base64 bytes are read as UTF-16
        /// little-endian text and trailing NUL characters are removed. Example: "QQAAAA==" gives
        /// bytes 41 00 00 00, which is "A\0" and becomes "A". Text that is not valid Base64 makes
        /// Convert.FromBase64String throw FormatException.
        /// </summary>
        public string Base64Decode(string text)
        {
            var outText = string.IsNullOrWhiteSpace(text) ? null : System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(text));
            if (outText != null)
            {
                outText = outText.TrimEnd('\x0');
            }
            return outText;
        }

        public int GetObjectIDFromObjectPointer(Guid guidProject, int nObjectPointer)
        {
            return WrappedCallback.GetObjectIDFromObjectPointer(guidProject, nObjectPointer);
        }

    }
}
