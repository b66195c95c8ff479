/*
 * Checks that FileSystemWatcherHandler.AddFileWatcherToSingleton refuses a file that does not
 * exist yet and accepts it once written. The watched item carries the FileSystemWatcher attribute
 * with the same '.jvw' extension as the temp file.
 */
using System;
using System.IO;
using Solnolia.Common.Components.FileUtils.FileWatcher;
using Xunit;

namespace JetCommon.Tests
{
    // Files watched through the FileSystemWatcherHandler singleton.
    public class FileWatcherTests
    {
        [Fact]
        public void AFileThatDoesNotExistYetIsNotWatched()
        {
            // The GUID gives each run its own file name in the temp folder.
            var item = new WatchedFile(Path.Combine(Path.GetTempPath(), "jetcommon-" + Guid.NewGuid().ToString("N") + ".jvw"));
            try
            {
                Assert.False(FileSystemWatcherHandler.AddFileWatcherToSingleton(item, null));

                File.WriteAllText(item.FilePath, "x");
                Assert.True(FileSystemWatcherHandler.AddFileWatcherToSingleton(item, null));
            }
            finally
            {
                // Disposing the singleton keeps its watchers from carrying over into other tests.
                // File.Delete does not throw if the file was never written.
                FileSystemWatcherHandler.DisposeSingleton();
                File.Delete(item.FilePath);
            }
        }

        [FileSystemWatcher(".jvw")]
        private sealed class WatchedFile : IFilePathItem
        {
            public WatchedFile(string filePath)
            {
                FilePath = filePath;
            }

            public string FilePath { get; }
        }
    }
}
