/*
 * Disposes the library held as the command context while holding that library's Gate, so disposal
 * does not overlap other work locking the same gate. Failures, including a null Library when
 * Context is not a Library, are traced instead of thrown.
 */
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using System;
using System.Diagnostics;

namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    internal class CmdDisposeLibrary : CmdLibraryManager
    {
        #region Constructor
        #endregion

        #region Properties

        public DataClasses.Library Library
        {
            private get { return Context as DataClasses.Library; }
            set { Context = value; }
        }
        #endregion
        #region Methods

        public override void Execute()
        {
            try
            {
                lock (Library.Gate)
                {
                    Library.Dispose();
                }
            }
            catch (Exception e)
            {
                JetViewSystem.Library.LibraryManager.LibraryManager.LibTracer.TraceEvent(TraceEventType.Error,0, e.ToString());
            }
            
        }
        #endregion
    }
}
