/*
 * Looks up a library component by a path of names and hands it both to an optional callback and to
 * the caller. Execute waits for the library manager to finish initializing and then fetches the
 * library named by the first path segment. It either returns that library or, under the library's
 * Gate lock, searches its descendants for the remaining segments. The callback gets null when the
 * wait times out or no library is found.
 */
namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    using System;
    using System.Linq;

    using Solnolia.Common.Components.CommandTaskHandler;
    using Solnolia.Common.Contracts.Extensions;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;

    internal class CmdFindComponent<TType> : Command<TType>
        where  TType : JVLibComponent
    {
        #region

        /// <summary>
        /// The library name comes first, then each descendant; for { "Lib", "Folder", "Item" } the
        /// library is "Lib" and FindDescendant gets { "Folder", "Item" }.
        /// </summary>
        public string[] Path { private get; set; }

        public Action<TType> ResultAction { private get; set; }

        public TimeSpan WaitForinitializationTime { private get; set; }

        #endregion

        public override TType Execute()
        {
            try
            {
                // The same timeout bounds both this wait and the GetLibrary call; if the wait
                // fails, nothing is searched.
                if (LibraryManager.Instance.Initialized.WaitOne(this.WaitForinitializationTime))
                {
                    var libResult = LibraryManager.Instance.GetLibrary(Path.FirstOrDefault(), this.WaitForinitializationTime);
                    if (libResult != null)
                    {
                        if (Path.Length == 1)
                        {
                            return this.HandleResult(libResult as TType);
                        }

                        // When a Library is requested, any path segments after the first are
                        // ignored.
                        if (typeof(TType) == typeof(Library))
                        {
                            return this.HandleResult(libResult as TType);
                        }

                        lock (libResult.Gate)
                        {
                            var nextComponentResult = libResult.FindDescendant(Path.Skip(1).ToList(), typeof(TType));
                            return this.HandleResult(nextComponentResult as TType);
                        }
                    }
                }

                // found no matching components
                if (this.ResultAction != null)
                {
                    this.ResultAction(null);
                }
            }
            catch (Exception ex)
            {
                LibraryManager.LibTracer.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, ex.ToString());
            }

            return null;
        }


        /// <summary>
        /// Every return path with a library goes through here, so the callback also receives null
        /// when the as-cast to TType fails.
        /// </summary>
        private TType HandleResult(TType component)
        {
            if (this.ResultAction != null)
            {
                this.ResultAction(component);
            }
            return component;
        }
    }
}
