/*
 * Renames a library or a component after checking the requested name against the names already in
 * use. It then rebuilds the component's path and raises OnComponentsRenamed. Library names are
 * checked against all library names and other components against their siblings' names. Only
 * non-library components are re-sorted within their parent afterwards.
 */
namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    using System;

    using Solnolia.Common.Contracts.Extensions;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;

    internal class CmdRenameComponent : CmdLibraryManager
    {
        public string NewName { private get; set; }

        public JVLibComponent Component
        {
            private get
            {
                return Context as JVLibComponent;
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
                lock (this.Component.Gate)
                {
                    var newName = string.Empty;
                    var lib = this.Component as Library;
                    if (lib != null)
                    {
                        // Example: with libraries A, B and C, renaming B checks the requested name
                        // against A and C only.
                        var usedNames = LibraryManager.LibraryNames;
                        // The library's own current name does not block it from keeping that name.
                        usedNames.Remove(lib.Name);
                        newName = ComponentNameHandler.CheckName(usedNames, this.NewName, this.Component.ToDescription());
                        // The library file is deleted only when the checked name differs from
                        // the current library name.
                        if (!newName.Equals(this.Component.Name))
                        {
                            // Runs only for a library whose checked name differs from its current
                            // one.
                            lib.File.DeleteLibrary();
                        }
                    }
                    else
                    {
                        newName = ComponentNameHandler.CheckName(Component.Parent.GetChildNames(), this.NewName, this.Component.ToDescription());
                    }

                    this.Component.Name = newName;
                    // Runs after Name is set, so the path is rebuilt from the new name.
                    this.Component.RecreatePath();
                    if (lib == null)
                    {
                        // Libraries have no sibling list to re-sort here; only the parent of an
                        // ordinary component is sorted.
                        this.Component.Parent.Sort(false);
                    }
                }

                // Raised outside the Gate lock, once the name and path are final.
                LibraryManager.OnComponentsRenamed(new[] { this.Component });
            }
            catch (Exception ex)
            {
                LibraryManager.LibTracer.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, ex.ToString());
            }
        }
    }
}
