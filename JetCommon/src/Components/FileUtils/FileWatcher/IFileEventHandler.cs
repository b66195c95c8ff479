using System;
using System.IO;

namespace Solnolia.Common.Components.FileUtils.FileWatcher
{
    /// <summary>
    /// Receives the FileSystemWatcher events of a watched file.
    /// </summary>
    public interface IFileEventHandler
    {
        void AfterFileChanged(object sender, FileSystemEventArgs e);

        void AfterFileDeleted(object sender, FileSystemEventArgs e);

        void AfterFileRenamed(object sender, RenamedEventArgs e);

        void OnFileEventHandlerError(object sender, ErrorEventArgs e);

        void OnFileEventHandlerDisposed(object sender, EventArgs e);
    }
}
