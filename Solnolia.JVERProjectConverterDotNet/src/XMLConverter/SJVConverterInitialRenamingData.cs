/*
 * A mutable settings holder for renaming a converted file: old full name, new name, workspace
 * directory, conversion type and a directory-rename flag.
 */
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal struct SJVConverterInitialRenamingData
    {
        internal bool RenameDirectory { get; set; }
        internal ConversionType ConversionType { get; set; }
        internal string OldFullFileName { get; set; }
        internal string NewFileName { get; set; }
        internal string WorkspaceDir { get; set; }
    }
}
