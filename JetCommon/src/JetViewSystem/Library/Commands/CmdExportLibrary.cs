/*
 * Copies a library's file to ExportFilePath, overwriting any existing file. The copy runs under
 * the library's Gate and under the per-file named mutex taken by UseSafeFile. If that mutex cannot
 * be obtained in time the copy is skipped silently, and other failures are traced.
 */
using System;
using System.Diagnostics;
using System.IO;
using Solnolia.Common.JetViewSystem.Library.DataClasses;

namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    internal class CmdExportLibrary : CmdLibraryManager
    {
        #region Constructor
        #endregion
        #region Properties
        public DataClasses.Library Library
        {
            private get { return Context as DataClasses.Library; }
            set { Context = value; }
        }

        /// <summary>
        /// Must be set before Execute; a null or invalid path makes File.Copy throw, and the error
        /// is only traced.
        /// </summary>
        public string ExportFilePath { private get; set; }
        #endregion
        #region Methods

        public override void Execute()
        {
            try
            {
                lock (Library.Gate)
                {
                    LibraryFileInfo.UseSafeFile(Library.File.FilePathName, (filePathName) =>
                    {
                        File.Copy(filePathName, ExportFilePath, true);
                    });

                    
                }
            }
            catch (Exception e)
            {
                JetViewSystem.Library.LibraryManager.LibraryManager.LibTracer.TraceEvent(TraceEventType.Error, 0, e.ToString());
            }

        }
        #endregion
    }
}
