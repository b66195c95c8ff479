/*
 * Saves libraries to their files. Duplicates in Libraries are dropped with Distinct, and only a
 * library marked IsModified is written. The manager is told the file path before the parser writes
 * it.
 */
namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    using Solnolia.Common.Components.Extensions;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;
    using Solnolia.Common.JetViewSystem.Library.Xml;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    internal class CmdWriteLibrary : CmdLibraryManager
    {
        public CmdWriteLibrary()
        {
        }

        /// <summary>
        /// Stored in the inherited Context; CommandHandler.Write wraps a single library into this
        /// sequence.
        /// </summary>
        public IEnumerable<Library> Libraries
        {
            private get
            {
                return Context as IEnumerable<Library>;
            }

            set
            {
                Context = value;
            }
        }

        public override void Execute()
        {
            try
            {
                Libraries.Distinct().Execute(WriteLibrary);
            }
            catch (Exception ex)
            {
                LibraryManager.LibTracer.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            }
        }

        private static void WriteLibrary(Library library)
        {
            if (library.IsModified)
            {
                // write before only to avoid wrong informations to a possible second write call
                library.IsModified = false;
                // Raised before the write itself, with the path of the file about to be written.
                LibraryManager.OnLibraryFileChangedByWriter(library.File.FilePathName);
                Solnolia.Common.JetViewSystem.Library.Xml.Parser.Write(library);
            }
        }
    }
}
