/*
 * Provides shared equality comparers for alarm tree items, so alarm entries are matched by content
 * rather than by reference. The static holder creates one instance of each comparer. The trigger
 * comparer reuses the name comparer for its name-and-priority check, so two triggers can only be
 * equal if they already match by name and priority.
 */
using System;
using System.Collections.Generic;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;

namespace Solnolia.JVERCompilerDotNet.Items.AlarmServiceCompiler
{
    internal static class AlarmItemComparer
    {

        /// <summary>
        /// A static constructor runs before the first access to any of the three properties. So
        /// NameComparer is always set by the time AlarmTriggerComparer.Equals calls it.
        /// </summary>
        static AlarmItemComparer()
        {
            TriggerComparer = new AlarmTriggerComparer();
            NameComparer = new AlarmNameComparer();
            EventComparer = new AlarmEventComparer();
        }

        internal static IEqualityComparer<AlarmEventItem> EventComparer { get; private set; }

        internal static IEqualityComparer<TriggerItem> TriggerComparer { get; private set; }

        internal static IEqualityComparer<TreeBaseItem> NameComparer
        {
            get; private set;
        }
    }

    class AlarmNameComparer : IEqualityComparer<TreeBaseItem>
    {
        /// <summary>
        /// A null on either side compares unequal, even when both are null. Identical references
        /// return true before any field is read.
        /// </summary>
        public bool Equals(TreeBaseItem first, TreeBaseItem second)
        {
            if (ReferenceEquals(first, null))
                return false;
            if (ReferenceEquals(second, null))
                return false;

            if (ReferenceEquals(first, second))
                return true;

            // Priority must match and names must match ordinally, so "Alarm" and "alarm" count as
            // different items.
            return first.ItemPriority.Equals(second.ItemPriority) &&
                   string.Equals(first.Name, second.Name, StringComparison.Ordinal);
        }

        public int GetHashCode(TreeBaseItem item)
        {
            // A null name hashes as 0. Only Name and ItemPriority feed the hash, the same two
            // fields Equals compares, so items that compare equal get equal hashes.
            var hashCode = item.Name?.GetHashCode() ?? 0;
            hashCode = (hashCode * 397) ^ item.ItemPriority.GetHashCode();
            return hashCode;
        }
    }

    class AlarmTriggerComparer : IEqualityComparer<TriggerItem>
    {
        public bool Equals(TriggerItem first, TriggerItem second)
        {
            if (ReferenceEquals(first, null))
                return false;
            if (ReferenceEquals(second, null))
                return false;

            if (ReferenceEquals(first, second))
                return true;

            // Besides name and priority, the four reference fields and both value fields must all
            // match. The chain stops at the first comparison that fails.
            return AlarmItemComparer.NameComparer.Equals(first, second) &&
                   Equals(first.Trigger, second.Trigger) &&
                   Equals(first.Source, second.Source) &&
                   Equals(first.Reset, second.Reset) &&
                   Equals(first.Comparer, second.Comparer) &&
                   first.AutoReset.Equals(second.AutoReset) &&
                   first.ResetUserLevel.Equals(second.ResetUserLevel);
        }

        public int GetHashCode(TriggerItem item)
        {
            var hashCode = ((object)AlarmItemComparer.NameComparer).GetHashCode();
            hashCode = (hashCode * 397) ^ (item.Trigger != null ? item.Trigger.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (item.Source != null ? item.Source.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (item.Reset != null ? item.Reset.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (item.Comparer != null ? item.Comparer.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ item.AutoReset.GetHashCode();
            hashCode = (hashCode * 397) ^ item.ResetUserLevel.GetHashCode();
            return hashCode;
        }
    }
}
