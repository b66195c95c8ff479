/*
 * Keeps Priority objects in a List that is sorted lazily. Mutators that can break the order set
 * NeedsSorting, and every lookup first calls Sort, which sorts only when that flag is set. Lookups
 * then use BinarySearch with Priority.CompareTo, so an item is found by Prio and Name rather than
 * by reference. Clear and RemoveAt leave the flag unchanged, since removing items keeps the rest
 * in order. Reading XML merges child Priority elements into the list and skips those already
 * present; writing emits them in sorted order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Solnolia.Common.Contracts.AlarmService;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PriorityList : IList<Priority>, IXmlNodeSerializable
    {

        public PriorityList()
        {
            List = new List<Priority>();
            NeedsSorting = true;
        }

        /// <summary>
        /// Exposes the backing list directly; changes made through it do not set NeedsSorting.
        /// </summary>
        public List<Priority> List { get; private set; }

        private bool NeedsSorting { get; set; }

        public void Sort()
        {
            if (NeedsSorting == false)
            {
                return;
            }

            List.Sort();
            NeedsSorting = false;
        }

        public void Add(Priority item)
        {
            List.Add(item);
            NeedsSorting = true;
        }

        public void Clear()
        {
            List.Clear();
        }

        bool ICollection<Priority>.Contains(Priority item)
        {
            return Contains(item);
        }

        public void CopyTo(Priority[] array, int arrayIndex)
        {
            List.CopyTo(array, arrayIndex);
        }

        bool ICollection<Priority>.Remove(Priority item)
        {
            return Remove(item);
        }

        public int Count => List.Count;

        public bool IsReadOnly => false;

        public bool Contains(Priority prio)
        {
            return GetIndex(prio) >= 0;
        }

        public int GetIndex(Priority prio)
        {
            if (prio == null)
            {
                return -1;
            }
            Sort();
            // A missing item yields the bitwise complement of its insertion point, which is
            // negative; IndexOf passes this value through unchanged.
            return List.BinarySearch(prio);
        }
        
        /// <summary>
        /// Adds the item at its sorted position only when no equal item exists, and returns either
        /// the existing index or the new one; inserting Prio 4 into 1,3,5 returns 2.
        /// </summary>
        public int Insert(Priority prio)
        {
            var index = GetIndex(prio);
            if (index < 0)
            {
                index = ~index;
                Insert(index, prio);
            }
            return index;
        }
        public bool Remove(Priority prio)
        {
            if (prio == null)
            {
                return false;
            }

            // Sorts first, so the search also finds items added
            // since the last sort.
            Sort();
            var index = List.BinarySearch(prio);
            if (index < 0)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        public bool ReadFromXml(System.Xml.XmlDocument doc, System.Xml.XmlNode myNode, Guid guidProject)
        {
            if (myNode == null || doc == null)
            {
                return false;
            }
            if (!myNode.Name.Equals(GetType().Name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // One scratch instance is refilled for each child. The Where clauses run lazily per
            // element, so Contains sees the current child's values, and Clone gives each added
            // entry its own object. Existing entries are kept, and children that are not Priority
            // elements are skipped.
            var tmpPrio = new Priority();
            foreach (var childNode in myNode.ChildNodes.Cast<System.Xml.XmlNode>().Where(childNode => tmpPrio.ReadFromXml(doc, childNode, guidProject)).
            Where(childNode => !Contains(tmpPrio)))
            {
                Add(tmpPrio.Clone());
            }
            Sort();

            return true;
        }

        public System.Xml.XmlElement WriteToXml(System.Xml.XmlDocument doc, System.Xml.XmlElement parentElement, bool suppressWritingChildren)
        {
            if (doc == null || parentElement == null)
            {
                return null;
            }
            Sort();
            // The element is created with no namespace URI.
            var listElement = doc.CreateElement(@"PriorityList");
            foreach (var prio in List)
            {
                prio.WriteToXml(doc, listElement, suppressWritingChildren);
            }
            return parentElement.AppendChild(listElement) as System.Xml.XmlElement;
        }

        public IEnumerator<Priority> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(Priority item)
        {
            return GetIndex(item);
        }

        public void Insert(int index, Priority item)
        {
            List.Insert(index, item);
            NeedsSorting = true;
        }

        public void RemoveAt(int index)
        {
            List.RemoveAt(index);
        }

        public Priority this[int index]
        {
            get { return List[index]; }
            set { List[index] = value; NeedsSorting = true; }
        }

        public uint GetLastPriority()
        {
            Sort();
            // Returns the Id of the highest-ordered entry, which PriorityChecker uses as the upper
            // cap for ranges.
            return List.Last().Id;
        }
    }
}
