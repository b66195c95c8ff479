/*
 * Fixed "Objects" node with an empty path under a mask; it is never written to the project or to
 * disk, and both save methods report success.
 */
namespace Solnolia.JVWorkspaceModel.Workspace
{
    using Solnolia.Common.DataTypes.JetViewSystem;
    using Solnolia.Common.JetViewSystem.Platforms;
    using Solnolia.JetComponentFactory.Managed;
    using Solnolia.JVWorkspaceModel.Workspace.Project;
    using System.Xml;

    public sealed class JVObjectsItem : JVWorkspaceItemBase
    {
        private readonly JVFileItem _maskItem;

        public JVObjectsItem(JVItemBase parent)
            : base(parent, "")
        {
            Name = "Objects";
            // Null when the parent is not a file item.
            _maskItem = parent as JVFileItem;
        }

        public JVFileItem MaskItem => _maskItem;

        public override void SaveToProjectFile(XmlElement parentElement, JVItemBase parentItem) { }

        public override bool SaveToFile(bool saveNativeObjects) { return true; }
    }
}
