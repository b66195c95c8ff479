/*
 * Replaces a library's contents from an external file by copying the import file over the
 * library's own file and then letting the parser import the library again. Errors are traced, not
 * rethrown.
 */
namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    using System;
    using System.IO;

    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;

    internal class CmdImportLibrary : CmdLibraryManager
    {
        public Library Library
        {
            private get
            {
                return this.Context as Library;
            }

            set
            {
                this.Context = value;
            }
        }

        public string ImportfilePath { private get; set; }

        public override void Execute()
        {
            try
            {
                // The paths are compared case-insensitively, so importing from the library's own
                // file skips the copy; copying a file onto itself would fail.
                if (!this.Library.File.FilePathName.Equals(this.ImportfilePath, StringComparison.OrdinalIgnoreCase))
                {
                    LibraryFileInfo.UseSafeFile(
                        this.Library.File.FilePathName,
                        filePathName =>
                            {
                                // The third argument allows replacing an existing file at the
                                // target path.
                                File.Copy(this.ImportfilePath, filePathName, true);
                            });
                }

                Xml.Parser.ImportLibrary(this.Library);
            }
            catch (Exception ex)
            {
                LibraryManager.LibTracer.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, ex.ToString());
            }
        }
    }
}
