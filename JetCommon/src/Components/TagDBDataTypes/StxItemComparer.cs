namespace Solnolia.Common.Components.TagDBDataTypes
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using Solnolia.Common.Components.Comparer;
    using Solnolia.Common.Contracts.TagDB;

    /// <summary>
    /// A comparer for TagDBItems. By default it compares the search strings of the items;
    /// other sorting by name or register address can be selected.
    /// </summary>
    [ComVisible(false)]
    public class StxItemComparer : IComparer<IStxBaseItem>
    {
        /// <summary>
        /// The active sorting method, replaced as a whole by SetComparer under _syncObject.
        /// </summary>
        private Func<IStxBaseItem, IStxBaseItem, int> _activeComparer;
        private readonly object _syncObject = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="StxItemComparer"/> class.
        /// </summary>
        public StxItemComparer()
        {
            // The default is the plain search-string comparison without numeric ordering, ignoring
            // case.
            _activeComparer = StandardNameSorter;
            StringComparer = StringComparison.OrdinalIgnoreCase;
        }

        #region Public Properties

        /// <summary>
        /// Gets the active comparer, i.e. the comparing method that is set by <see cref="SetComparer(Solnolia.Common.Components.TagDBDataTypes.SortingParameter,bool)"/>.
        /// The standard comparer is <see cref="StandardNameSorter"/>.
        /// </summary>
        /// <value>
        /// The active comparer.
        /// </value>
        public Func<IStxBaseItem, IStxBaseItem, int> ActiveComparer
        {
            get
            {
                lock (this._syncObject)
                {
                    return _activeComparer;
                }
            }
        }

        /// <summary>
        /// Gets or sets the ignorance mode of case for string comparisons.
        /// </summary>
        /// <value>
        /// The case ignorance.
        /// </value>
        public StringComparison StringComparer
        {
            get;
            set;
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Compares the specified item with another.
        /// </summary>
        /// <param name="first">The first object to compare.</param>
        /// <param name="second">The second object to compare.</param>
        /// <returns>
        /// Value Condition Less than zerofirst is less than second.
        /// Zero first equals second.
        /// Greater than zerofirst is greater than second.
        /// </returns>
        public int Compare(IStxBaseItem first, IStxBaseItem second)
        {
            // Nulls sort after every item here, the opposite of StxBoolItem.Compare.
            if (first == null && second == null)
            {
                return 0;
            }

            if (first == null)
            {
                return 1;
            }

            if (second == null)
            {
                return -1;
            }

            // This is a reference comparison, because the interface has no == operator. Distinct
            // items still go to the active sorter and may compare equal.
            if (first != second)
            {
                return this.ActiveComparer(first, second);
            }

            return 0;
        }

        /// <summary>
        /// Sets the comparer.
        /// </summary>
        /// <param name="sorting">The sorting.</param>
        /// <param name="sortAscending">if set to <c>true</c> [sort ascending].</param>
        /// <returns></returns>
        public bool SetComparer(SortingParameter sorting, bool sortAscending)
        {
            Func<IStxBaseItem, IStxBaseItem, int> newComparer;
            switch (sorting)
            {
                case SortingParameter.Name:
                    {
                        if (sortAscending)
                        {
                            newComparer = AscendingNameSorter;
                        }
                        else
                        {
                            newComparer = DescendingNameSorter;
                        }

                        break;
                    }

                case SortingParameter.Address:
                    {
                        if (sortAscending)
                        {
                            newComparer = AscendingAddressSorter;
                        }
                        else
                        {
                            newComparer = DescendingAddressSorter;
                        }

                        break;
                    }

                // Any other sorting value falls back to the standard name sorter, whatever the
                // ascending flag says.
                default:
                    {
                        newComparer = this.StandardNameSorter;
                        break;
                    }
            }

            // Returns true only when the sorter actually changed. The check is repeated under the
            // lock so that two concurrent callers do not both report a change.
            if (newComparer != this._activeComparer)
            {
                lock (this._syncObject)
                {
                    if (newComparer != this._activeComparer)
                    {
                        this._activeComparer = newComparer;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Standards the name sorter. Uses the <see cref="IStxBaseItem.GetSearchString"/> method to determine the search string, then
        /// simply uses string.Compare with the current ignore case mode to determine the result
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns></returns>
        private int StandardNameSorter(IStxBaseItem first, IStxBaseItem second)
        {
            // This is a plain string ordering, so "a10" sorts before "a2". The ascending name
            // sorter orders numbers numerically instead.
            return string.Compare(first.GetSearchString(), second.GetSearchString(), this.StringComparer);
        }

        /// <summary>
        /// Compares the addresses of the two items
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns></returns>
        private int AscendingAddressSorter(IStxBaseItem first, IStxBaseItem second)
        {
            // Items are ordered by absolute address. Ties are broken by bit position, so "12.1"
            // comes before "12.3".
            var compareAbsoluteRegisterAddress = first.AbsoluteRegisterAddress.CompareTo(second.AbsoluteRegisterAddress);
            if (compareAbsoluteRegisterAddress == 0)
            {
                // If either item is not a bool item, the null handling in StxBoolItem.Compare
                // decides the order, so a non-bool item sorts before a bool item at the same
                // address.
                return StxBoolItem.Compare(first as StxBoolItem, second as StxBoolItem); // is null save
            }

            return compareAbsoluteRegisterAddress;
        }

        /// <summary>
        /// Descendings the address sorter.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns></returns>
        private int DescendingAddressSorter(IStxBaseItem first, IStxBaseItem second)
        {
            // The result is negated, which reverses the bit tie-break as well.
            return this.AscendingAddressSorter(first, second) * -1;
        }

        /// <summary>
        /// Compares the names of the two items
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        private int AscendingNameSorter(IStxBaseItem first, IStxBaseItem second)
        {
            // The numeric-aware comparer orders by the numbers inside names, as in "a2" before
            // "a10", under the current case mode.
            return NumericStringComparer.Compare(first.GetSearchString(), second.GetSearchString(), this.StringComparer);
        }

        /// <summary>
        /// Compares the names of the two items
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        private int DescendingNameSorter(IStxBaseItem first, IStxBaseItem second)
        {
            return this.AscendingNameSorter(first, second) * -1;
        }

        /// <summary>
        /// Sorter by the relative register address.
        /// </summary>
        /// <param name="first">The first IStxBaseItem.</param>
        /// <param name="second">The second IStxBaseItem.</param>
        /// <returns> Value Less than zero if first IStxBaseItem is in front of second IStxBaseItem; zero if they are equal; or greater than zero if second is in front.</returns>
        public static int RelativeAddressSorter(IStxBaseItem first, IStxBaseItem second)
        {
            // This method is static and not reachable through SetComparer. It compares relative
            // addresses only, with no bit tie-break and no null handling.
            var compareAddress = first.RelativeRegisterAddress.CompareTo(second.RelativeRegisterAddress);
            return compareAddress;
        }
        #endregion Public Methods
    }
}
