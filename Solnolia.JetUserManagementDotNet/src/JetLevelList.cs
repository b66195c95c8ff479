/*
 * A bindable list of levels that can be sorted in place by a named JetLevel property. SortByLevel
 * and SortByDescription look the property up by name through TypeDescriptor and pass it to the
 * sort core. The sort core then reorders the backing list directly with a PropertyComparer built
 * from that property and direction.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Solnolia.Common.Components.Collections;

namespace Solnolia.JetUserManagementDotNet
{
    /// <inheritdoc cref="BindingList{T}" />
    /// <summary>
    ///     Used for sorting JetLevels. This class must be public because it is used with the IJetLevelList interface.
    /// </summary>
    public class JetLevelList : BindingList<JetLevel>
    {
        /// <inheritdoc />
        /// <summary>
        ///     Applies a specified sorting direction to a specified property.
        /// </summary>
        /// <param name="property">The property to sort.</param>
        /// <param name="direction">The direction to sort in.</param>
        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            // Get the list of JetLevels (the inner list)
            var jetLevels = Items as List<JetLevel>;

            // Sorting the inner list directly bypasses BindingList's insert and remove paths, so
            // the sort itself raises no ListChanged event. If Items is not a List, the null check
            // turns the sort into a no-op.
            var jetLevelComparer = new PropertyComparer<JetLevel>(property, direction);
            jetLevels?.Sort(jetLevelComparer);
        }

        /// <summary>
        ///     Sorts the JetLevelList based on the level in the JetLevels.
        /// </summary>
        /// <param name="direction">The direction to sort in.</param>
        public void SortByLevel(ListSortDirection direction)
        {
            // The property names come from resource strings, so they must match JetLevel's
            // property names for the lookup to find a descriptor.
            var allProperties = TypeDescriptor.GetProperties(typeof(JetLevel));

            ApplySortCore(allProperties[Properties.Resources.LEVEL], direction);
        }

        /// <summary>
        ///     Sorts the JetLevelList based on description in the JetLevels.
        /// </summary>
        /// <param name="direction">The direction to sort in.</param>
        public void SortByDescription(ListSortDirection direction)
        {
            var allProperties = TypeDescriptor.GetProperties(typeof(JetLevel));

            ApplySortCore(allProperties[Properties.Resources.DESCRIPTION], direction);
        }
    }
}
