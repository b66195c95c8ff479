/*
 * Equality comparer that counts two alarm events as the same when AlarmItemComparer.NameComparer
 * accepts them and their colours, macros, acknowledge settings, logging, dialog mode, category
 * priority and description all match. GetHashCode mixes the same settings so the comparer can
 * drive hash-based collections and Distinct.
 */
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using System;
using System.Collections.Generic;

namespace Solnolia.JVERCompilerDotNet.Items.AlarmServiceCompiler
{
    internal class AlarmEventComparer : IEqualityComparer<AlarmEventItem>
    {
        #region
        public bool Equals(AlarmEventItem first, AlarmEventItem second)
        {
            // Either argument being null, including both, counts as unequal.
            if (first == null)
                return false;
            if (second == null)
                return false;

            // Reference equality skips the field checks.
            if (first == second)
                return true;

            // Macros go through object.Equals, which accepts nulls on either side, while colours
            // and MustAck compare with ==.
            if(AlarmItemComparer.NameComparer.Equals(first, second) &&
                first.InactiveColor == second.InactiveColor &&
                first.ActiveColor == second.ActiveColor &&
                first.AckColor == second.AckColor &&
                object.Equals(first.ActiveMacro, second.ActiveMacro) &&
                object.Equals(first.InactiveMacro, second.InactiveMacro) &&
                object.Equals(first.AckMacro, second.AckMacro) &&
                first.MustAck == second.MustAck)
            {
               // Nullable Equals treats two missing AckUserLevel values as equal.
               if(first.AckUserLevel.Equals(second.AckUserLevel) &&
                    first.LogToFile == second.LogToFile &&
                    first.DialogMode == second.DialogMode &&
                    object.Equals(first.CategoryPriority, second.CategoryPriority) &&
                    object.Equals(first.Description, second.Description))
                {
                    return true;
                    //Do not check EventUIItemId and MessageTextSelection, because of missing visibility
                }
            }
            return false;
        }
        #endregion

        #region
        public int GetHashCode(AlarmEventItem item)
        {
            int hashCode = AlarmItemComparer.NameComparer.GetHashCode();
            // Each step multiplies the running value by 397 and XORs in the next field, so field
            // order changes the result; this relies on unchecked int arithmetic, where the product
            // wraps.
            hashCode = (hashCode * 397) ^ item.InactiveColor.GetHashCode();
            hashCode = (hashCode * 397) ^ item.AckColor.GetHashCode();
            hashCode = (hashCode * 397) ^ item.ActiveColor.GetHashCode();
            // Null references contribute 0, in line with object.Equals treating two nulls as
            // equal.
            hashCode = (hashCode * 397) ^ (item.ActiveMacro != null ? item.ActiveMacro.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (item.InactiveMacro != null ? item.InactiveMacro.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (item.AckMacro != null ? item.AckMacro.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ item.MustAck.GetHashCode();
            hashCode = (hashCode * 397) ^ (item.AckUserLevel.HasValue ? item.AckUserLevel.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ item.LogToFile.GetHashCode();
            hashCode = (hashCode * 397) ^ item.DialogMode.GetHashCode();
            hashCode = (hashCode * 397) ^ (item.CategoryPriority != null ? item.CategoryPriority.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (item.Description != null ? item.Description.GetHashCode() : 0);
            return hashCode;
            //no check for EventUIItemId and MessageTextSelection because of missing visibility
        }
        #endregion
    }
}
