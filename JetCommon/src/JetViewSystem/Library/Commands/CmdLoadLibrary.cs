/*
 * Loads or reloads a library from its file and falls back to the library's backup when the file
 * cannot be parsed. It then tells the manager's listeners about the library. A load failure is
 * only traced by the inner catch, so listeners are notified whether or not the load succeeded.
 */
namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;
    using Solnolia.Common.JetViewSystem.Library.Xml;
    using System;
    using System.Diagnostics;
    using System.IO;

    internal class CmdLoadLibrary : CmdLibraryManager
    {
        public Library Library
        {
            private get
            {
                return Context as Library;
            }

            set
            {
                Context = value;
            }
        }

        /// <summary>
        /// Chooses the notification: true raises OnComponentsChanged, false raises
        /// OnComponentsAdded.
        /// </summary>
        public bool Reload { private get; set; }

        public override void Execute()
        {
            try
            {
                try
                {
                    // is parsable file, then load the file
                    // else try to restore file from backup and then load the backup
                    // if not backup avalaible, the load will fail with an exception
                    if (!Parser.Load(Library, Reload))
                    {
                        if (Library.File.RestoreBackup())
                        {
                            LibraryManager.LibTracer.TraceEvent(
                                TraceEventType.Information, 0, "Successfully restored Backup from Library: " + Library.Name);
                            // The restored backup is parsed with the same Reload flag; a second
                            // failure ends in a FileLoadException, which the inner catch traces.
                            if (!Parser.Load(Library, Reload))
                            {
                                throw new FileLoadException("Failed to load Backupfile from Library: " + Library.Name);
                            }
                        }
                        else
                        {
                            throw new FileLoadException("Cannot restore backup file from Library: " + Library.Name);
                        }
                    }

                    // Reached only after the file or the restored backup was parsed, so a freshly
                    // loaded library starts unmodified.
                    Library.IsModified = false;
                }
                catch (Exception ex)
                {
                    LibraryManager.LibTracer.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                }

                if (Reload)
                {
                    LibraryManager.OnComponentsChanged(new[] { Library });
                    return;
                }

                LibraryManager.OnComponentsAdded(new[] { Library });
            }
            catch (Exception ex)
            {
                // The outer catch traces failures raised while notifying listeners.
                LibraryManager.LibTracer.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            }
        }
    }
}
