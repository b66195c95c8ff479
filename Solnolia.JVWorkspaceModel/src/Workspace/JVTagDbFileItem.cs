/*
 * Workspace node for a tag database file, backed by a TagDBFile loaded for the project's platform
 * type. Trace messages from the file go to the model's trace, and created or deleted notifications
 * refresh this item's view. Watching for file changes starts only once the Model reports that the
 * workspace root item has loaded.
 */
namespace Solnolia.JVWorkspaceModel.Workspace
{
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.Workspace;
    using Solnolia.Common.JetViewSystem;
    using Solnolia.Common.JetViewSystem.TagDbFile;
    using System;
    using System.IO;

    public class JVTagDbFileItem : JVFileItem
    {
        public TagDBFile TagDBFile { get; private set; }
        /// <summary>
        /// While TagDBFile is still null, as during the base constructor, the name comes from
        /// ItemPath.
        /// </summary>
        public override string Name => Path.GetFileNameWithoutExtension(TagDBFile == null ? ItemPath : TagDBFile.FullFilePath);

        public JVTagDbFileItem(JVItemBase parent, string fullFilePath)
            : base(parent, 
                fullFilePath, 
                null, 
                WorkspaceItemType.TagDB)
        {
            TagDBFile = new TagDBFile(Project.PlatformType);
            // Subscribed before Load, so messages produced while loading reach the trace.
            TagDBFile.TraceNeeded += TagDBFile_TraceNeeded;
            TagDBFile.Load(fullFilePath);
            TagDBFile.Created += TagDBFile_Created;
            TagDBFile.Deleted += TagDBFile_Deleted;
            // Watching is deferred until the workspace root raises ItemLoaded, not started here.
            Model.Instance.ItemLoaded += OnItemLoaded;
        }

        private void TagDBFile_TraceNeeded(string text, JVTraceEventType traceEventType)
        {
            Model.Instance.TraceEvent(traceEventType, 0, text);
        }

        private void OnItemLoaded(JVItemBase itemBase)
        {
            // Loads of any other item are ignored.
            if (!(itemBase is JVWorkspaceItem) || TagDBFile == null)
            {
                return;
            }
            TagDBFile.StartWatchingForFileChanges();
        }

        private void TagDBFile_Created(object sender, EventArgs e)
        {
            Model.Instance.UpdateItemView(sender, this, ViewUpdateHint.ItemChanged);
        }

        private void TagDBFile_Deleted(object sender, EventArgs e)
        {
            Model.Instance.UpdateItemView(sender, this, ViewUpdateHint.ItemChanged);
        }
    }
}
