/*
 * Holds process-wide library settings in a lazily created single instance, starting with a maximum
 * supported library version of 1.0 and an empty user path. LibraryFileInfo reads BackupLibraries
 * and CompressLibraries each time it writes a library.
 */
using System;

namespace Solnolia.Common.JetViewSystem.Library.DataClasses
{
    public class LibraryManagerState
    {
        private static readonly Version MinVersion = new Version(1, 0);
        private static LibraryManagerState _libraryManagerState;

        private LibraryManagerState()
        {
        }

        public static LibraryManagerState Instance
        {
            get
            {
                if (_libraryManagerState == null)
                {
                    _libraryManagerState = new LibraryManagerState();
                    _libraryManagerState.MaxSupportedLibraryVersion = LibraryManagerState.MinVersion;
                    _libraryManagerState.UserLibraryPath = string.Empty;
                }
                return _libraryManagerState;
            }
        }

        /// <summary>
        /// Both flags start false, so by default writes make no backup and store plain XML.
        /// </summary>
        public bool BackupLibraries { get; set; }
        public bool CompressLibraries { get; set; }
        public string UserLibraryPath { get; set; }

        public Version MaxSupportedLibraryVersion { get; set; }
    }
}
