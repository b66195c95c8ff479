/*
 * Names three kinds of file and folder lists, with fixed values 0 to 2 that stored or cast numbers
 * map to.
 */
using Solnolia.Common.Contracts.Enum;

// ReSharper disable once CheckNamespace
namespace Solnolia.Common.Components.FileUtils
{
    public enum ProtectedFilesAndFoldersType
    {
        ProtectedFilesAndFolders = 0,
        ExcludedDeploymentFilesAndFolders = 1,
        ProjectSettingsFile = 2
    }
}
