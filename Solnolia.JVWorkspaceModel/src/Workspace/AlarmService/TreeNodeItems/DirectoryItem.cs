/*
 * Represents a folder node in the alarm configuration tree whose sort priority and allowed child
 * types follow its parent once it has one, so nested directories behave like the level they sit
 * in. Only a parentless directory falls back to its own type priority of 1 and to categories,
 * events and triggers, each set joined with whatever the composite base allows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Solnolia.Common.Components.Extensions;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems
{
    [Serializable]
    [DisplayName("Directory")]
    public class DirectoryItem : TreeCompositeBaseItem
    {
        #region Member-Variables

        internal const string ItemName = "Directory";

        #endregion

        #region Generic-IEquatable-Implementation

        /// <summary>
        /// Sentinel returned by EmptyElement, with no file and no parent; IsEmptyElement matches it
        /// by priority and path name, not by reference.
        /// </summary>
        private static readonly DirectoryItem Empty = new DirectoryItem(null);

        #endregion

        #region ItemName

        public override string ItemTypeName
        {
            get { return ItemName; }
        }

        #endregion

        #region EmptyElement

        public override TreeBaseItem EmptyElement
        {
            get { return Empty; }
        }

        #endregion

        #region Constructor

        public DirectoryItem(AlarmServiceFile alarmServiceFile)
            : base(alarmServiceFile)
        {
        }

        #endregion

        #region TreeBaseItem Members

        public override TreeBaseItem Clone(bool deepCopy)
        {
            return new DirectoryItem(AlarmServiceFile).CopyMembersFrom(this, deepCopy);
        }

        #region Members

        public override int ItemPriority
        {
            get
            {
                // Nested directories chain upward this way until an ancestor reports a priority of
                // its own.
                return Parent != null ? Parent.ItemPriority : GetPrioFromType(GetType());
            }
        }

        internal override IEnumerable<Type> GetPossibleChildTypes()
        {
            IEnumerable<Type> enumerable = base.GetPossibleChildTypes();

            IEnumerable<Type> returnVal;
            if (Parent == null)
            {
                returnVal = new[] { typeof(CategoryItem), typeof(AlarmEventItem), typeof(TriggerItem) };
            }
            else
            {
                returnVal = Parent.GetPossibleChildTypes();
            }
            // Union drops duplicates, so a type allowed by both the base and the parent appears
            // once.
            return enumerable.Union(returnVal);
        }

        #endregion

        #endregion
    }
}
