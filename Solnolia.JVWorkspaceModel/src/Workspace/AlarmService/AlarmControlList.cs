/*
 * Holds an alarm service file's alarm control property sets in a list guarded by a private lock,
 * and exposes them to callers as an enumerable snapshot. Items are found by object pool id or by
 * their object pool item. They are added or removed through overloads that lead into
 * Add(AlarmControlProperties) and Remove(AlarmControlProperties), which refuse duplicates and
 * raise the list's modified flag. ReadFromXml rebuilds the list from an EventControlList element,
 * and WriteToXml writes it back without the items marked for deletion. AlarmServiceFile must be
 * set before reading, because each new item is created with it and reads with its project id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JetComponentFactory.Managed;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    public sealed class AlarmControlList : IEnumerable<AlarmControlProperties>
    {
        #region Constants

        internal const String XmlElementName = "EventControlList";

        #endregion

        #region Member

        private bool _modified;
        private readonly object _syncObject = new Object();

        #endregion

        #region Constructor

        internal AlarmControlList()
        {
            EventControlPropertiesList = new List<AlarmControlProperties>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reports modified when the list's own flag is set or any contained item reports modified,
        /// so item edits count without notifying the list.
        /// </summary>
        internal bool Modified
        {
            get
            {
                if (!_modified)
                {
                    if (EventControlPropertiesList != null)
                    {
                        return EventControlPropertiesList.Any(prop => prop.Modified);
                    }
                    return false;
                }
                return true;
            }
            set
            {
                // Setting true marks only the list. Setting false also hands a reset of each
                // item's flag to Execute.
                _modified = value;
                if (_modified)
                {
                    return;
                }
                EventControlPropertiesList.Execute(prop => prop.Modified = false);
            }
        }

        /// <summary>
        /// Only this class reads it. It becomes the owner of each new property set and supplies the
        /// project id used while reading.
        /// </summary>
        internal AlarmServiceFile AlarmServiceFile { private get; set; }

        private List<AlarmControlProperties> EventControlPropertiesList { get; set; }

        #endregion

        #region IEnumerable<AlarmControlProperties> Members

        public IEnumerator<AlarmControlProperties> GetEnumerator()
        {
            lock (_syncObject)
            {
                // Enumerates a copy taken under the lock, so a caller can iterate while other
                // threads add or remove items without invalidating the enumerator.
                return EventControlPropertiesList.ToList().GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_syncObject)
            {
                return EventControlPropertiesList.ToList().GetEnumerator();
            }
        }

        #endregion

        #region Methods

        #region Persistency

        internal bool ReadFromXml(System.Xml.XmlDocument doc, System.Xml.XmlNode myNode)
        {
            if(myNode == null || doc == null)
            {
                return false;
            }
            if(!myNode.Name.Equals(XmlElementName, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // A null node or a node with another name has already returned false, leaving the list
            // as it was. From here on, existing items are dropped, so a read replaces the list
            // rather than merging into it.
            EventControlPropertiesList.Clear();
            foreach(System.Xml.XmlNode childNode in myNode.ChildNodes)
            {
                var eventControlProps = new AlarmControlProperties(AlarmServiceFile);
                // Child nodes that fail to read are skipped. Those that succeed are added, and
                // adding marks the list itself modified.
                if(eventControlProps.ReadFromXml(doc, childNode, AlarmServiceFile.Project.Guid))
                {
                    Add(eventControlProps);
                }
                // Each new item starts unmodified after loading, whether or not it was added.
                eventControlProps.Modified = false;
            }

            return true;
        }

        internal System.Xml.XmlElement WriteToXml(System.Xml.XmlDocument doc, System.Xml.XmlElement parentElement, bool suppressWritingChildren)
        {
            if (parentElement == null || doc == null)
            {
                return null;
            }

            var listNode = doc.CreateElement(XmlElementName);
            // Items marked for delete stay in memory but are left out of the written element.
            foreach (var eventControl in EventControlPropertiesList.Where(prop => !prop.MarkedForDelete))
            {
                eventControl.WriteToXml(doc, listNode, suppressWritingChildren);
            }
            // The list element is appended even when no item qualifies, so an empty
            // EventControlList can be written.
            parentElement.AppendChild(listNode);
            return listNode;
        }

        #endregion

        #region Direct AlarmControlList Access

        public AlarmControlProperties Find(int objectId)
        {
            // Zero and negative ids never match. For example, Find(-3) returns null, while Find(7)
            // searches for pool id 7.
            if (objectId > 0)
            {
                return (Find((uint) objectId));
            }

            return null;
        }

        public AlarmControlProperties Find(uint objectId)
        {
            lock (_syncObject)
            {
                return EventControlPropertiesList.Find(prop => prop.ObjectPoolId == objectId);
            }
        }

        #endregion

        #region Direct ObjectPoolItem Access

        public AlarmControlProperties Get(AlarmControlItem objectPoolItem)
        {
            if (objectPoolItem == null)
            {
                return null;
            }
            lock (_syncObject)
            {
                // Items without an object pool object are skipped, and matching uses the object
                // pool item's Equals.
                return EventControlPropertiesList.Find(prop =>
                                                       prop.ObjectPoolObject != null && prop.ObjectPoolObject.Equals(objectPoolItem));
            }
        }

        public AlarmControlProperties Add(AlarmControlItem objectPoolItem)
        {
            if (objectPoolItem == null)
            {
                return null;
            }

            lock (_syncObject)
            {
                // The lock is re-entrant for the same thread, so the nested Get and Add calls take
                // it again without blocking.
                var props = Get(objectPoolItem);
                if (props == null)
                {
                    props = new AlarmControlProperties(AlarmServiceFile) {ObjectPoolObject = objectPoolItem};
                }
                // When the item already has properties, Get returns that instance, Contains then
                // finds it, and the call returns null rather than the existing properties. A
                // properties object is returned only when it was actually added.
                return Add(props) ? props : null;
            }
        }

        public bool Remove(AlarmControlItem alarmControlItem)
        {
            if (alarmControlItem == null)
            {
                return false;
            }

            lock (_syncObject)
            {
                // An unknown item makes Get return null, and Remove(null) returns false.
                var eventControlProp = Get(alarmControlItem);
                return Remove(eventControlProp);
            }
        }

        #endregion

        #region Direct AlarmControlPropertyList Method

        public bool Add(AlarmControlProperties props)
        {
            if (props == null)
            {
                return false;
            }
            lock (_syncObject)
            {
                // A duplicate, as judged by the properties' equality, is refused and nothing is
                // marked modified.
                if (EventControlPropertiesList.Contains(props))
                {
                    return false;
                }
                EventControlPropertiesList.Add(props);
                Modified = true;
                return true;
            }
        }

        public bool Remove(AlarmControlProperties props)
        {
            if (props == null)
            {
                return false;
            }
            lock (_syncObject)
            {
                // The flag is raised only when an element was actually removed.
                if (EventControlPropertiesList.Remove(props))
                {
                    Modified = true;
                    return true;
                }
                return false;
            }
        }
        #endregion
        #endregion
    }
}
