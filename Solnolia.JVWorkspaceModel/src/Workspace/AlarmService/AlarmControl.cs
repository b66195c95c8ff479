/*
 * Holds the settings of one event list control: its object pool id, control type, inactive-event
 * flag and column list. It converts them to XML in three forms: a full "EventListControl" element
 * with columns, a compact compiler element, and an object element with property sheets. Every
 * setter raises Modified on a real change, and the Modified getter also reports true when any
 * column is flagged. The native wrapper behind ObjectPoolId and ObjectName is resolved lazily from
 * the project's object pool, under a lock. The constructor needs a non-null AlarmServiceFile,
 * because it fills in the default columns through that file's project.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Components.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;
using Solnolia.JVWorkspaceModel.Workspace.Project;


namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AlarmControl : IXmlNodeSerializable
    {
        public const string XmlPropertySheetName = "AlarmControl";
        public const string XmlAttributeObjectName = "ObjectName";
        public const string XmlAttributeId = "Id";

        public const string XmlAttributeShowOnlyActiveEvents = "OnlyActive";
        public const string XmlAttributeShowInactiveEvents = "Inactive";
        public const string XmlAttributeShowOnlyFirstInactiveEvent = "OnlyFirstInactive";
        public const string XmlAttributeShowAckInfo = "Ack";
        public const string XmlAttributeListType = "Type";

        /// <summary>
        /// Holds the id read from XML or set directly; once a wrapper is resolved, ObjectPoolId
        /// reports the wrapper's ObjectId instead.
        /// </summary>
        private uint _objectPoolId;
        private AlarmControlItem _nativeObjectWrapper;

        private bool _markedForDelete;

        /// <summary>
        /// The m_default* fields are snapshots taken by SetPropertGridDefaultValues. Until then
        /// they hold the type defaults, and the ShouldSerialize* methods compare against them.
        /// </summary>
        private AlarmControlType m_controlType;
        private AlarmControlType m_defaultControlType;

        private bool _showInactiveEvents;
        private bool _defaultShowInactiveEvents;

        private bool _modified;
        private readonly Object _syncObject = new Object();

        // @cond

        public AlarmControl(AlarmServiceFile alarmServiceFile)
        {
            // Must be assigned before ExtendListWithDefaultColumns runs, which throws
            // NullReferenceException when the file is null.
            AlarmServiceFile = alarmServiceFile;
            Columns = new List<AlarmControlColumn>();
            ExtendListWithDefaultColumns();
        }

        public override string ToString()
        {
            if (String.IsNullOrEmpty(ObjectName))
                return base.ToString();

            // With an id of 0 only the name is returned.
            return ObjectPoolId < 1
                ? ObjectName
                : ObjectName + " (Id: )" + ObjectPoolId;
        }

        // @endcond

        /// <summary>
        /// Gets the xml element name
        /// </summary>
        public virtual string XmlElementName
        {
            get { return "EventListControl"; }
        }

        /// <summary>
        /// Call this after the values are loaded or set, so the ShouldSerialize* methods report
        /// only later edits. Any value that differs from this snapshot counts as changed.
        /// </summary>
        public virtual void SetPropertGridDefaultValues()
        {
            m_defaultControlType = ControlType;
            _defaultShowInactiveEvents = ShowInactiveEvents;
        }

        public override int GetHashCode()
        {
            // Combines the two hashes with the multiplier 397 and XOR; a null part contributes 0.
            return ((_nativeObjectWrapper != null ? _nativeObjectWrapper.GetHashCode() : 0) * 397) ^ (AlarmServiceFile != null ? AlarmServiceFile.GetHashCode() : 0);
        }

        public AlarmServiceFile AlarmServiceFile { get; set; }

        public uint ObjectPoolId
        {
            get
            {
                lock (_syncObject)
                {
                    // Reading this goes through ObjectPoolObject, which can trigger the lazy
                    // lookup in the object pool.
                    return ObjectPoolObject == null ? _objectPoolId : ObjectPoolObject.ObjectId;
                }
            }
            set
            {
                lock (_syncObject)
                {
                    if (_objectPoolId != value)
                    {
                        _objectPoolId = value;
                        // Once ObjectPoolObject has produced a wrapper, changing the id throws
                        // instead of reaching Modified.
                        if (_nativeObjectWrapper != null)
                            throw new ApplicationException("Cannot set ObjectPool id");

                        Modified = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the object name
        /// </summary>
        /// <value>The name of the object.</value>
        public string ObjectName
        {
            get
            {
                lock (_syncObject)
                {
                    // An unresolved wrapper yields an empty name, which makes ToString fall back
                    // to the type name.
                    return ObjectPoolObject == null ? String.Empty : ObjectPoolObject.Name;
                }
            }
        }

        public AlarmControlItem ObjectPoolObject
        {
            get
            {
                lock (_syncObject)
                {
                    // Only a non-null result is cached, so a failed lookup is repeated on the next
                    // access. This requires AlarmServiceFile and its Project to be non-null.
                    return _nativeObjectWrapper ?? (_nativeObjectWrapper = AlarmControlItem.Get(_objectPoolId, AlarmServiceFile.Project.ObjectPool));
                }
            }
            internal set
            {
                lock (_syncObject)
                {
                    _nativeObjectWrapper = value;
                }
            }
        }

        /// <summary>
        /// Als "zum Löschen markiert" states für diese Liste zurückgegeben.
        /// </summary>
        /// <value><c>true</c> if [marked for delete]; otherwise, <c>false</c>.</value>
        public bool MarkedForDelete
        {
            get
            {
                return _markedForDelete;
            }
            set
            {
                if (_markedForDelete != value)
                {
                    _markedForDelete = value;
                    Modified = true;
                }
            }
        }

        public AlarmControlType ControlType
        {
            get { return m_controlType; }
            set
            {
                if (m_controlType != value)
                {
                    m_controlType = value;
                    Modified = true;
                }
            }
        }

        #region serializing

        /// <summary>
        /// Returns true only when ControlType differs from the value captured by
        /// SetPropertGridDefaultValues.
        /// </summary>
        public bool ShouldSerializeListType()
        {
            return !(m_defaultControlType == ControlType);
        }

        #endregion

        public bool ShowInactiveEvents
        {
            get { return _showInactiveEvents; }
            set
            {
                if (_showInactiveEvents != value)
                {
                    _showInactiveEvents = value;
                    Modified = true;
                }
            }
        }

        #region serializing

        public bool ShouldSerializeShowInactiveEvents()
        {
            return !(_defaultShowInactiveEvents == ShowInactiveEvents);
        }

        #endregion

        /// <summary>
        /// Gets the columns of this list.
        /// </summary>
        public List<AlarmControlColumn> Columns { get; private set; }

        /// <summary>
        /// Enumerates the columns.
        /// </summary>
        public IEnumerable<AlarmControlColumn> EnumerateColumns { get { return Columns; } }

        public virtual bool Modified
        {
            get
            {
                // A cleared own flag still reports true when any column is modified, so edits to
                // columns count as edits to the control.
                if (_modified == false)
                {
                    return Columns != null && Columns.Any(col => col.Modified);
                }
                return _modified;
            }
            set
            {
                _modified = value;
                // Clearing the flag also clears every column's flag, so a later read returns
                // false. Setting it to true leaves the columns untouched.
                if (_modified == false)
                {
                    if (Columns != null)
                        Columns.Execute(col => { col.Modified = false; });
                }
            }
        }

        public virtual bool ReadFromXml(XmlDocument doc, XmlNode myNode, Guid guidProject)
        {
            if (myNode == null || doc == null)
                return false;

            // Only an element named "EventListControl", matched without regard to case, is
            // accepted.
            if (myNode.Name.Equals(XmlElementName, StringComparison.OrdinalIgnoreCase) == false)
                return false;

            var elem = myNode as XmlElement;
            if (elem == null)
                return false;

            // The fields are written directly rather than through the properties, so loading alone
            // does not raise Modified.
            _objectPoolId = JVConvert.ConvertTo<uint>(elem.GetAttribute(XmlAttributeId));
            _showInactiveEvents = JVConvert.ConvertTo<bool>(elem.GetAttribute(XmlAttributeShowInactiveEvents));
            m_controlType = JVConvert.ConvertTo<AlarmControlType>(elem.GetAttribute(XmlAttributeListType));

            // The loaded columns replace the old list completely. Default columns are not added
            // here, so types missing from the XML stay missing until ExtendListWithDefaultColumns
            // is called.
            Columns = new List<AlarmControlColumn>();
            var xmlColList = myNode.SelectNodes("child::Column");
            if (xmlColList != null)
            {
                foreach (XmlNode xmlCol in xmlColList)
                {
                    var column = new AlarmControlColumn();
                    column.ReadFromXml(xmlCol, guidProject);
                    // The handler lets an edit to the column raise this control's Modified flag.
                    column.IsModified += OnColumnModified;

                    Columns.Add(column);
                }
            }

            return true;
        }

        private void OnColumnModified()
        {
            Modified = true;
        }

        public int IndexOf(AlarmControlColumn column)
        {
            if (column == null) return -1;
            return Columns.IndexOf(column);
        }

        public bool Remove(AlarmControlColumn column)
        {
            if (column == null) return false;
            if (Columns.Remove(column))
            {
                Modified = true;
                return true;
            }
            return false;
        }
        public bool Insert(int index, AlarmControlColumn column)
        {
            if (column == null)
                return false;

            // Index equal to Count is allowed and appends. Example: with 3 columns, index 3
            // appends and index 4 returns false.
            if (index < 0 || index > Columns.Count)
                return false;

            // A column already in the list is rejected, so each column appears at most once.
            if (!Columns.Contains(column))
            {
                Columns.Insert(index, column);
                Modified = true;
                return true;
            }
            return false;
        }

        public virtual XmlElement WriteToXml(XmlDocument doc, XmlElement parentElement, bool suppressWritingChildren)
        {
            if (doc == null || parentElement == null)
                return null;

            var myElem = doc.CreateElement(XmlElementName);
            // The element is attached to the parent before its attributes and columns are written.
            parentElement.AppendChild(myElem);

            myElem.SetAttribute(XmlAttributeId, ObjectPoolId.ToString(CultureInfo.InvariantCulture));
            // Booleans are written with ToString here, whereas the compiler form uses
            // ToIntegerString.
            myElem.SetAttribute(XmlAttributeShowInactiveEvents, ShowInactiveEvents.ToString());
            myElem.SetAttribute(XmlAttributeListType, ControlType.ToString());

            // Any stops at the first column whose write returns null. Columns before it are
            // already in the element when the XmlException is thrown.
            if (Columns != null && Columns.Any(column => column.WriteToXml(myElem) == null))
                throw new XmlException("Cannot write Column to xml");

            return myElem;
        }

        public XmlElement CreateAlarmServiceCompilerXml(XmlDocument doc)
        {
            if (doc == null) return null;

            // Unlike WriteToXml, the element is not appended anywhere and carries no columns; the
            // caller places it.
            var myElem = doc.CreateElement(XmlElementName);
            myElem.SetAttribute(XmlAttributeId, ObjectPoolId.ToString(CultureInfo.InvariantCulture));
            myElem.SetAttribute(XmlAttributeShowInactiveEvents, ShowInactiveEvents.ToIntegerString());
            myElem.SetAttribute(XmlAttributeListType, ControlType.ToValueString());

            return myElem;
        }

        public XmlElement CreateAlarmControlObjectXml(XmlDocument doc, uint id)
        {
            if (doc == null) return null;

            var objectNode = doc.CreateElement(ResXML.OBJECT);
            objectNode.SetAttribute(ResXML.CLASS, "CAlarmControl");
            objectNode.SetAttribute(ResXML.NAME, XmlPropertySheetName);
            objectNode.SetAttribute(ResXML.OBJECTNAME, ObjectName);
            objectNode.SetAttribute(ResXML.PINNED, "FALSE");
            objectNode.SetAttribute(ResXML.JVSID, id.ToString(CultureInfo.InvariantCulture));

            // 500 by 250 is used only when no object pool wrapper can be resolved.
            var dim = new JVSize(500.0, 250.0);
            if (ObjectPoolObject != null)
                dim = ObjectPoolObject.Dimension;

            var propertySheetNode = XmlUtils.CreateAndAppendPropertySheet(objectNode, XmlPropertySheetName);
            XmlUtils.CreateAndAppendProperty(propertySheetNode, ResXML.WIDTH, dim.Width.ToString(CultureInfo.InvariantCulture), false);
            XmlUtils.CreateAndAppendProperty(propertySheetNode, ResXML.HEIGHT, dim.Height.ToString(CultureInfo.InvariantCulture), false);
            XmlUtils.CreateAndAppendProperty(propertySheetNode, ResXML.VISIBLE, "1", false);

            // Both user level properties are written with the fixed value 255.
            var userLevelNode = XmlUtils.CreateAndAppendPropertySheet(objectNode, ResXML.USERLEVEL);
            XmlUtils.CreateAndAppendProperty(userLevelNode, ResXML.ENABLE, "255", false);
            XmlUtils.CreateAndAppendProperty(userLevelNode, ResXML.VISIBLE, "255", false);

            return objectNode;
        }

        internal static IEnumerable<EventColumnType> EnumerateMissingColumnTypes(IEnumerable<AlarmControlColumn> columColl)
        {
            if (columColl == null) return null;

            // Yields every nonzero enum value that no column in the collection has. Example: if
            // the columns cover only Err and Time, every other nonzero type is yielded.
            // SingleOrDefault throws InvalidOperationException when two columns share a type. The
            // query is lazy and rereads the collection on each enumeration.
            return Enum.GetValues(typeof(EventColumnType))
                         .Cast<EventColumnType>()
                         .Where(colType => colType != 0)
                         .Where(colType => columColl.Where(column => column.Type == colType).SingleOrDefault() == null);
        }

        /// <summary>
        /// Appends one inactive column for each missing type. If no column is active afterwards,
        /// the six default types are activated.
        /// </summary>
        public void ExtendListWithDefaultColumns()
        {
            if (AlarmServiceFile == null)
            {
                throw new NullReferenceException("No AlarmServiceFile set");
            }

            var project = AlarmServiceFile.Project;

            // extend list with all possible default column types
            foreach (EventColumnType colType in EnumerateMissingColumnTypes(Columns).ToList())
            {
                // add at least the default one
                var column = new AlarmControlColumn
                {
                    Activated = false,
                    Width = 50,
                    HorizontalAlign = HorizontalAlignment.Left,
                    Type = colType,
                    Header = StringValue.Create(colType.ToDescription(), project),
                    Modified = false
                };
                // The handler is attached after the initializer, so building the column does not
                // call OnColumnModified.
                column.IsModified += OnColumnModified;
                Columns.Add(column);
            }

            // okay, if, after all surgery, none of the columns is marked as activated, we set the activated flag for the default columns
            if (Columns.None(column => column.Activated))
            {
                Columns.Where(IsDefaultColumn).Execute(column => { column.Activated = true; });
            }
        }

        public void SetColumns(IEnumerable<AlarmControlColumn> columns)
        {
            // A null argument leaves the current list unchanged.
            if (columns == null) return;

            // The list is copied and Modified is not set. This method attaches no IsModified
            // handler to these columns, so their edits show up only through the Modified getter's
            // scan of column flags.
            Columns = columns.ToList();

            // okay, if, after all surgery, none of the columns is marked as activated, we set the activated flag for the default columns
            if (Columns.None(column => column.Activated))
            {
                Columns.Where(IsDefaultColumn).Execute(column => { column.Activated = true; });
            }
        }

        private static bool IsDefaultColumn(AlarmControlColumn column)
        {
            if (column == null)
                return false;

            // Err, Ack, DelACK, Prio, Time and State are the default types; every other type, and
            // a null column, returns false.
            switch (column.Type)
            {
                case EventColumnType.Err:
                case EventColumnType.Ack:
                case EventColumnType.DelACK:
                case EventColumnType.Prio:
                case EventColumnType.Time:
                case EventColumnType.State:
                    return true;
            }

            return false;
        }

        public XElement CreateColumnXmlElement()
        {
            var colListElem = new XElement("ColumnList");
            // Only activated columns are emitted, in list order; with none active the result is an
            // empty ColumnList element.
            foreach (var col in Columns.Where(column => column.Activated))
            {
                colListElem.Add(col.ToJvsXml());
            }

            return colListElem;
        }
    }
}
