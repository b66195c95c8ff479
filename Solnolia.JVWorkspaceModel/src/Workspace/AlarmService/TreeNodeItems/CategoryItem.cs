/*
 * Models an alarm category node that owns a Priority, sorts by it and accepts alarm events as
 * children. The priority is registered in the root's shared priority list whenever it is assigned,
 * read from XML, or the node gets a new parent. If the list already has it, the category switches
 * to the list's object so its events share that instance. The priority is written as a child
 * element of the category element and read back from the child named after the Priority type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Xml;
using Solnolia.Common.Components.Extensions;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems
{
    [Serializable]
    [DisplayName("Category")]
    [ComVisible(false)]
    [SecurityPermission(SecurityAction.Demand, Infrastructure = true, RemotingConfiguration = true, SerializationFormatter = true)]
    [SecurityPermission(SecurityAction.LinkDemand, Infrastructure = true, RemotingConfiguration = true, SerializationFormatter = true)]
    public class CategoryItem : TreeCompositeBaseItem
    {
        internal const string ItemName = @"Category";

        [Browsable(false)]
        public override string ItemTypeName
        {
            get
            {
                return ItemName;
            }
        }

        /// <summary>
        /// Starts as a fresh Priority rather than null, so a new category has an object to read
        /// into.
        /// </summary>
        private Priority _priority = new Priority();

        #region Con-/Destructors

        public CategoryItem(AlarmServiceFile alarmServiceFile)
            : base(alarmServiceFile)
        {
        }
        #endregion

        #region Item Sorting

        /// <summary>
        /// Same ordering as alarm events: the priority difference, taken in long, decides, so Prio
        /// 1 against Prio 4 gives -3. A non-category item, a missing priority or equal priorities
        /// fall back to the base comparison.
        /// </summary>
        protected override int TypedItemComparer(TreeBaseItem other)
        {
            var otherCategoryItem = other as CategoryItem;
            if (otherCategoryItem == null)
            {
                return base.TypedItemComparer(other);
            }

            if ((Priority != null) && (otherCategoryItem.Priority != null))
            {
                long prioDiff = (long)Priority.Prio - (long)otherCategoryItem.Priority.Prio;
                
                if (prioDiff != 0)
                {
                    return (int)prioDiff;
                }
            }
            return base.TypedItemComparer(other);
        }
        #endregion

        private static readonly CategoryItem Empty = new CategoryItem(null);

        #region Cloneable

        public override TreeBaseItem Clone(bool deepCopy)
        {
            return new CategoryItem(AlarmServiceFile).CopyMembersFrom(this, deepCopy);
        }

        /// <summary>
        /// Checks the source before the base copy runs, so a null or non-category source leaves
        /// this item untouched. The Priority reference is shared with the source whatever deepCopy
        /// says, and the setter then registers it in this item's root list.
        /// </summary>
        public override TreeBaseItem CopyMembersFrom(TreeBaseItem other, bool deepCopy)
        {
            if (other == null)
            {
                return null;
            }
            var otherElement = other as CategoryItem;
            if (otherElement == null)
            {
                return null;
            }

            if (base.CopyMembersFrom(other, deepCopy) == null)
            {
                return null;
            }

            Priority = otherElement.Priority;
            
            return this;
        }

        #endregion

        internal override IEnumerable<Type> GetPossibleChildTypes()
        {
            return base.GetPossibleChildTypes().Union(typeof(AlarmEventItem).ToEnumerable());
        }

        [Browsable(false)]
        public override TreeBaseItem EmptyElement
        {
            get { return Empty; }
        }

        public Priority Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                // Compared by reference, not by value, so assigning an equal but distinct Priority
                // still counts as a change.
                if (!ReferenceEquals(_priority, value))
                {
                    _priority = value;
                    AddCategoryPriorityToPriorityList();
                    Modified = true;
                }
            }
        }

        #region XML Serialize

        public override bool ReadFromXml(XmlDocument doc, XmlNode myNode, Guid guidProject)
        {
            if ((doc == null) || (myNode == null))
            {
                return false;
            }

            if (!base.ReadFromXml(doc, myNode, guidProject))
            {
                return false;
            }
            if (Priority == null)
            {
                Priority = new Priority();
            }
            // The child element is looked up by the Priority type's name, matching what
            // Priority.WriteToXml adds under this element.
            Priority.ReadFromXml(doc, myNode.SelectSingleNode("child::" + Priority.GetType().Name), guidProject);
            AddCategoryPriorityToPriorityList();

            return true;
        }

        /// <summary>
        /// Does nothing while there is no priority or no root, which is why AfterParentChanged
        /// calls it again. When the list already reports an index, the category adopts the list's
        /// object. That assignment re-enters this method through the setter, finds the same
        /// reference and stops, so the recursion ends after one step.
        /// </summary>
        private void AddCategoryPriorityToPriorityList()
        {
            if (Priority == null)
            {
                return;
            }

            var root = Root;
            if (root == null)
            {
                return;
            }
            var index = root.PriorityList.GetIndex(Priority);

            // not in list, add it
            if (index < 0)
            {
                root.PriorityList.Insert(Priority);
            }

            // already in list, replace reference, so all alarm events using this
            // category points to the object in the list, not in the category
            else
            {
                Priority = root.PriorityList[index];
            }
        }

        public override XmlElement WriteToXml(XmlDocument doc, XmlElement parentElement, bool suppressWritingChildren)
        {
            var myElem = base.WriteToXml(doc, parentElement, suppressWritingChildren);
            if (myElem == null)
            {
                return null;
            }

            if (Priority != null)
            {
                Priority.WriteToXml(doc, myElem, suppressWritingChildren);
            }
            return myElem;
        }

        /// <summary>
        /// Registers again after a move, because the new parent may give the item a root and with
        /// it a priority list.
        /// </summary>
        protected override void AfterParentChanged(TreeCompositeBaseItem oldParent)
        {
            base.AfterParentChanged(oldParent);
            AddCategoryPriorityToPriorityList();
        }

        #endregion
    }
}
