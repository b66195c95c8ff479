/*
 * Removes a mixed list of libraries and library components. Each library is deleted and announced
 * at once. Other components are grouped by their owning library and removed group by group through
 * CmdRemoveLibraryComponents. Each affected library is then written through CommandHandler.Write.
 */
namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    using Solnolia.Common.Components.Extensions;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    internal class CmdRemoveComponents : CmdLibraryManager
    {
        /// <summary>
        /// Maps each owning library to the components being removed from it, so each library is
        /// locked and written only once, however many of its components are listed.
        /// </summary>
        private readonly Dictionary<Library, List<JVLibComponent>> _libraryComponents =
            new Dictionary<Library, List<JVLibComponent>>();

        public List<JVLibComponent> Components
        {
            private get
            {
                return Context as List<JVLibComponent>;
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
                if (Components == null)
                {
                    return;
                }

                foreach (var component in Components)
                {
                    if (component is Library)
                    {
                        LibraryManager.DeleteLibrary(component as Library);
                        LibraryManager.OnComponentsRemoved(new[] { component });
                    }
                    else
                    {
                        List<JVLibComponent> components;
                        if (_libraryComponents.TryGetValue(component.Library, out components))
                        {
                            components.Add(component);
                        }
                        else
                        {
                            components = new List<JVLibComponent>();
                            components.Add(component);
                            _libraryComponents.Add(component.Library, components);
                        }
                    }
                }

                // Example: for [A in L1, B in L1, C in L2, L3], L3 is deleted in the first loop;
                // this loop then handles L1 with [A, B] and L2 with [C], giving two removal
                // commands and two writes.
                foreach (var libraryComponentList in _libraryComponents)
                {
                    lock (libraryComponentList.Key)
                    {
                        new CmdRemoveLibraryComponents { Components = libraryComponentList.Value }.Execute();

                        // Runs synchronously inside the same lock, right after the removal, so the
                        // written file includes the removal.
                        CommandHandler.Write(libraryComponentList.Key).Execute();
                    }
                }
            }
            catch (Exception ex)
            {
                LibraryManager.LibTracer.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            }
        }
    }
}
