/*
 * Acts as the top node of the alarm configuration tree, owning a priority list stored alongside it
 * and relaying tree items' object pool reference changes through one event. Reading from XML first
 * clears children and priorities, loads the priority list from its own child element, lets the
 * composite base read the rest, and resets Modified on success. Writing appends the priority list
 * beneath the element the base produced. Copying merges the other root's priorities into this one
 * before the shared attributes are copied.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Solnolia.Common.Components.Generics;
using Solnolia.Common.Components.Extensions;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems
{
    [Serializable]
    [DisplayName("Root")]
    public class RootItem : TreeCompositeBaseItem
    {
        #region Generic-IEquatable-Implementation

        /// <summary>
        /// Built through the same constructor, so even the sentinel owns an empty priority list.
        /// </summary>
        private static readonly RootItem Empty = new RootItem(null);

        #endregion

        #region Member-Variables

        internal const string ItemName = "Root";

        /// <summary>
        /// Raised only through OnObjectPoolItemReferenceChanged; subscribers receive the changed
        /// item as sender, not the root.
        /// </summary>
        internal event EventHandler<ObjectPoolItemReferenceChangedEventArgs> ObjectPoolItemRefernceChanged;

        #endregion


        #region TreeBaseItem(enforce specific implementation)
        #region EmptyElement
        public override TreeBaseItem EmptyElement
        {
            get { return Empty; }
        }
        #endregion

        #region ItemName

        public override string ItemTypeName
        {
            get { return ItemName; }
        }

        #endregion

        internal RootItem(AlarmServiceFile alarmServiceFile)
            : base(alarmServiceFile)
        {
            // Guarantees PriorityList is non-null right after construction, which CopyMembersFrom
            // relies on.
            Initialize();
        }

        private void Initialize()
        {
            PriorityList = new PriorityList();
        }

        public override TreeBaseItem Clone(bool deepCopy)
        {
            return new RootItem(AlarmServiceFile).CopyMembersFrom(this, deepCopy);
        }

        public override TreeBaseItem CopyMembersFrom(TreeBaseItem other, bool deepCopy)
        {
            // Null for a missing or non-root source, so Clone then also yields null.
            if (other == null) { return null; }
            if (!(other is RootItem)) { return null; }
            RootItem otherRootItem = other as RootItem;

            // Copy all Priorities, if there are any identical-, ignore them
            PriorityList.CopySecondCollectionIntoFirst(otherRootItem.PriorityList, false, true);

            // copy all attributes.
            return base.CopyMembersFrom(other, deepCopy);
        }
        #endregion

        #region Notification Members

        public PriorityList PriorityList { get; private set; }

        #endregion

        #region IXmlNodeSerializable Members

        public override bool ReadFromXml(XmlDocument doc, XmlNode myNode, Guid guidProject)
        {
            if (doc == null || myNode == null) { return false; }

            // Clearing first makes a read into an existing root replace its content instead of
            // appending to it.
            Children.Clear();
            if (PriorityList == null)
            {
                PriorityList = new PriorityList();
            }
            else
            {
                PriorityList.Clear();
            }

            // The child element is looked up by the list's type name, and its result is ignored,
            // so only the base read decides the return value.
            PriorityList.ReadFromXml(doc, myNode.SelectSingleNode("child::" + PriorityList.GetType().Name), guidProject);
            bool returnVal = base.ReadFromXml(doc, myNode, guidProject);
            // The base read assigns Name, whose setter flags Modified; resetting it here marks a
            // freshly loaded root as unchanged.
            if (returnVal) { Modified = false; }
            return returnVal;
        }

        public override XmlElement WriteToXml(XmlDocument doc, XmlElement parentElement, bool suppressWritingChildren)
        {
            if (doc == null || parentElement == null) { return null; }

            XmlElement xmlElement = base.WriteToXml(doc, parentElement, suppressWritingChildren);
            if (xmlElement == null) { return null; }

            // With a list present, a failed list write makes the whole write return null; with no
            // list, the base element alone is the result.
            return PriorityList != null ? PriorityList.WriteToXml(doc, xmlElement, suppressWritingChildren) != null ? xmlElement : null : xmlElement;
        }

        #endregion

        #region Methods

        internal override IEnumerable<Type> GetPossibleChildTypes()
        {
            // A root accepts categories on top of the base types.
            return base.GetPossibleChildTypes().Union(typeof(CategoryItem).ToEnumerable());
        }

        internal void OnObjectPoolItemReferenceChanged(TreeBaseItem treeBaseItem, JetComponentFactory.Managed.ObjectPoolItem itemAdded, JetComponentFactory.Managed.ObjectPoolItem itemRemoved)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list if a subscriber detaches in between.
            EventHandler<ObjectPoolItemReferenceChangedEventArgs> handler = ObjectPoolItemRefernceChanged;
            if (handler != null)
                handler(treeBaseItem, new ObjectPoolItemReferenceChangedEventArgs(itemAdded, itemRemoved));
        }

        #endregion
    }
}
