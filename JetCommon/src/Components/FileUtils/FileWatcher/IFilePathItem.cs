namespace Solnolia.Common.Components.FileUtils.FileWatcher
{
    /// <summary>
    /// An item backed by a file; its type carries the FileSystemWatcherAttribute for its extension.
    /// </summary>
    public interface IFilePathItem
    {
        string FilePath { get; }
    }
}
