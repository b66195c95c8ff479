/*
 * Abstract base for library commands; its static LibraryManager property returns
 * LibraryManager.Instance, so every derived command reaches the same manager.
 */
namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    using Solnolia.Common.Components.CommandTaskHandler;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;

    /// <summary>
    /// The cmd library manager.
    /// </summary>
    internal abstract class CmdLibraryManager : Command
    {
        internal static LibraryManager LibraryManager
        {
            get
            {
                return LibraryManager.Instance;
            }
        }
    }
}
