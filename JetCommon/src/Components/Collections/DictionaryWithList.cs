using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Solnolia.Common.Components.Collections
{
    /// <summary>
    /// Help class to simplify the task of associating a key value with a list of values
    /// It allows to have the same key value associated to multiple values. It also provides several
    /// functions to fetch one or all values associated to a given key value.
    /// </summary>
    /// <typeparam name="KeyType">Key Type</typeparam>
    /// <typeparam name="ListValueType">Type of list Values</typeparam>
    public class DictionaryWithList<KeyType, ListValueType> where ListValueType : IEquatable<ListValueType>
    {
        /// <summary>
        /// Clears all entries
        /// </summary>
        public void Clear()
        {
            _Map.Clear();
        }


        /// <summary>
        /// Retrieves a IEnumerable for all values associated with a key.
        /// </summary>
        /// <param name="key">Key for which to retrieve the values.</param>
        /// <returns></returns>
        public IEnumerable<ListValueType> GetEnumerableValues(KeyType key)
        {
            // Being an iterator, the lookup only happens when enumeration starts, and an unknown
            // key gives an empty sequence rather than null.
            List<ListValueType> listValueType = null;

            if (!_Map.TryGetValue(key, out listValueType))
            {
                yield break;
            }

            foreach (var item in listValueType)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Retrieves a read-only list with all values associated with a key.
        /// </summary>
        /// <returns>Read-Only list or null if the key is not found</returns>
        public ReadOnlyCollection<ListValueType> GetValues(KeyType key)
        {
            List<ListValueType> listValueType = null;

            if (!_Map.TryGetValue(key, out listValueType))
            {
                return null;
            }

            // The wrapper is a live view over the stored list, so later AddValue or RemoveValue
            // calls show through it.
            return new ReadOnlyCollection<ListValueType>(listValueType);
        }


        /// <summary>
        /// Retrieves the list with all values associated with a key.
        /// </summary>
        /// <returns>List containing all values for key. Null is returned id the key is not found.</returns>
        public List<ListValueType> GetValueList(KeyType key)
        {
            List<ListValueType> listValueType = null;

            if (!_Map.TryGetValue(key, out listValueType))
                return null;

            // The stored list is returned itself; changes made by the caller change the dictionary
            // contents and can break the sorted order kept by DictionaryWithComparableList.
            return listValueType;
        }


        /// <summary>
        /// Associates a list value (value) to key. If value already exists for this key
        /// does not add it.
        /// </summary>
        public void AddValue(KeyType key, ListValueType value)
        {
            // Duplicates per key are rejected through IEquatable, with a linear Contains scan for
            // each add.
            List<ListValueType> listValueType = null;

            if (_Map.TryGetValue(key, out listValueType))
            {
                if (!listValueType.Contains(value))
                {
                    // Add the value at the end
                    listValueType.Add(value);
                }
            }
            else
            {
                listValueType = new List<ListValueType>();
                listValueType.Add(value);

                _Map.Add(key, listValueType);
            }
        }


        /// <summary>
        /// Removes all values associated with key from the container.
        /// </summary>
        public void RemoveKey(KeyType key)
        {
            _Map.Remove(key);
        }


        /// <summary>
        /// If a value exists for the key, it removes it from the 
        /// list of values associated with key. 
        /// </summary>
        public virtual void RemoveValue(KeyType key, ListValueType value)
        {
            List<ListValueType> listValueType = null;

            if (!_Map.TryGetValue(key, out listValueType))
                return;

            // Only the first equal value is removed; an emptied list stays under its key.
            int keyIndex = listValueType.IndexOf(value);

            if (keyIndex >= 0)
                listValueType.RemoveAt(keyIndex);
        }

        protected Dictionary<KeyType, List<ListValueType>> _Map = new Dictionary<KeyType, List<ListValueType>>();
    }


    /// <summary>
    /// Keeps each key's list sorted so BinarySearch can be used for insert and remove; mixing in
    /// AddValue, which appends at the end, breaks that order.
    /// </summary>
    public class DictionaryWithComparableList<KeyType, ListValueType> : DictionaryWithList<KeyType, ListValueType>
                                                                        where ListValueType : IEquatable<ListValueType>, IComparable<ListValueType>
    {
        /// <summary>
        /// Insert the value if the key does not have it. Values for the same key are inserted in order.
        /// </summary>
        public void InsertValue(KeyType key, ListValueType value)
        {
            List<ListValueType> listValueType = null;
            
            if (_Map.TryGetValue(key, out listValueType))
            {
                // BinarySearch returns a non-negative index when an equal value exists, so
                // duplicates are skipped.
                var index = listValueType.BinarySearch(value);
                
                if (index < 0)
                {
                    // The bitwise complement of a negative result is the insertion point; for list
                    // 1,3,5 and value 4 the result is ~3, giving index 3... rather index 2, which
                    // keeps the list sorted.
                    index = ~index;
                    listValueType.Insert(index, value);
                }
            }
            else
            {
                listValueType = new List<ListValueType>();
                listValueType.Add(value);

                _Map.Add(key, listValueType);
            }
        }

        public override void RemoveValue(KeyType key, ListValueType value)
        {
            List<ListValueType> listValueType = null;

            if (!_Map.TryGetValue(key, out listValueType))
                return;

            // Correct only while the list is sorted.
            var keyIndex = listValueType.BinarySearch(value);

            if (keyIndex >= 0)
                listValueType.RemoveAt(keyIndex);
        }
    }
}
