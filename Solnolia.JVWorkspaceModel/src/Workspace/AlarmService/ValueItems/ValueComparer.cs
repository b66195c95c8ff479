/*
 * Orders alarm value items by their plain values, resolving resource items to their localized text
 * first. CanCompare tells callers whether both items are static. Compare does not check this
 * itself; it passes both values to the non-generic default comparers and uses the case-insensitive
 * one when CompareNoCase is set.
 */
namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Common.Contracts.Enum;
    using Solnolia.JetComponentFactory.Managed;

    public class ValueComparer : IComparer<ValueItem>
    {
        /// <summary>
        /// Needed only when a ResourceValue is compared, to find its project.
        /// </summary>
        public ObjectPool ObjectPool { get; set; }
        /// <summary>
        /// Whether strings are compared ignoring case.
        /// </summary>
        public bool CompareNoCase { get; set; }
        public bool CanCompare(ValueItem first, ValueItem second)
        {
            if(first == null) return false;
            if(second == null) return false;
            // Non-static items, such as tags or strings with nested values, have no fixed value to
            // compare.
            return first.IsStaticValue && second.IsStaticValue;
        }

        private object GetValue(ValueItem item)
        {
            if(item == null) return null;
            var resValue = item as ResourceValue;
            if(resValue == null)
            {
                // Every item other than a resource compares by its Value property.
                return item.Value;
            }

            if(ObjectPool == null)
            {
                // Throws only when a resource has to be resolved and no pool is set.
                throw new MissingMemberException("ObjectPool");
            }

            ResourceType resType;
            string result;
            int refs;
            // Resolves the project from the pool's project guid, not from the resource item's own
            // Project.
            Project.JVProjectItem project = Model.Instance.GetProjectFromGuid(ObjectPool.GetProjectGuid());

            if(project != null &&
                project.ResourceManager.GetResourceValueForActiveLanguage(
                    resValue.Id, out result, out resType, out refs))
            {
                return result;
            }
            // An unresolved resource gives null, and the default comparers place null before any
            // other value.
            return null;
        }

        public int Compare(ValueItem first, ValueItem second)
        {
            // A null first item sorts before the second, even when the second is also null.
            if(first == null) return -1;
            if(second == null) return 1;
            if(ReferenceEquals(first, second)) return 0;

            object firstValue = GetValue(first);
            object secondValue = GetValue(second);

            // Both comparers need matching comparable types. For example, a uint against a
            // string throws ArgumentException.
            return CompareNoCase ? CaseInsensitiveComparer.Default.Compare(firstValue, secondValue) : Comparer.Default.Compare(firstValue, secondValue);
        }
    }
}
