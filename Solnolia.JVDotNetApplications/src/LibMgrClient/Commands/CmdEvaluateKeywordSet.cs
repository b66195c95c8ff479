/*
 * Is a command whose three properties must be set before Execute. It builds ListViewData for Root,
 * evaluates the keyword set against it and passes it to the client view.
 */
using Solnolia.Common.Components.CommandTaskHandler;
using Solnolia.Common.Components.Keywords;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.JVDotNetApplications.LibMgrClient.Classes;

namespace Solnolia.JVDotNetApplications.LibMgrClient.Commands
{
    /// <summary>
    /// Collects the components under Root that match the keyword set and shows them in the
    /// client's component list.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class CmdEvaluateKeywordSet : Command
    {
        public ClientLibraryManager LibraryManager { get; set; }

        public JVLibComposite Root { get; set; }

        public KeywordSet KeywordSet { get; set; }

        public override void Execute()
        {
            var view = LibraryManager?.LibraryClientView;
            // A missing manager, view, root or keyword set makes Execute return silently without
            // changing the view.
            if (view == null || Root == null || KeywordSet == null)
            {
                return;
            }

            // Root and PathSeparator are set before Initialize runs, so the evaluation can use
            // both. The separator comes from a new library manager context.
            var data = new ListViewData
            {
                Root = Root,
                PathSeparator = LibraryManager.CreateContext().PathSeparator
            };
            data.Initialize(KeywordSet);
            view.SetComponents(data);
        }
    }
}
