/*
 * Models one alarm event node in the alarm service tree. It holds a fill style and a macro for
 * each of the active, inactive and acknowledged states, plus a dialog mode, logging and
 * acknowledgement settings, and it sorts by its category's priority. Loading from XML resolves
 * stored object IDs against the project's object pool and writes straight into the fields. The
 * setters used for edits mark the item modified and pass changed object pool references to the
 * root. WriteToXml emits the attribute names ReadFromXml consumes, and
 * GetReferencedObjectPoolItems reports each non-empty style, macro and description variable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Solnolia.Common.Components.Extensions;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;
using System.Xml;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems
{
    [Serializable]
    [DisplayName("Alarm")]
    [ComVisible(false)]
    [SecurityPermission(SecurityAction.Demand, Infrastructure = true, RemotingConfiguration = true, SerializationFormatter = true)]
    [SecurityPermission(SecurityAction.LinkDemand, Infrastructure = true, RemotingConfiguration = true, SerializationFormatter = true)]
    public class AlarmEventItem : TreeCompositeBaseItem
    {
        internal const string ItemName = "Event";

        #region Members

        /// <summary>
        /// Loaded by ReadFromXml as the low byte of the DialogMode attribute and written back as
        /// its integer value.
        /// </summary>
        private AlarmServiceConstantValues.DialogMode _dialogMode;

        /// <summary>
        /// The three fill styles start as FillStyleItem.Empty rather than null, and that sentinel
        /// is left out of the referenced pool items.
        /// </summary>
        private FillStyleItem _activeFillStyle = FillStyleItem.Empty;
        private FillStyleItem _inactiveFillStyle = FillStyleItem.Empty;
        private FillStyleItem _ackFillStyle = FillStyleItem.Empty;

        private bool _logToFile;
        private bool _mustAck;
        /// <summary>
        /// Null means no acknowledge level has been set.
        /// </summary>
        private uint? _ackUserLevel;

        /// <summary>
        /// Macros start as null, unlike the fill styles; null and MacroItem.Empty both count as no
        /// reference.
        /// </summary>
        private MacroItem _activeMacro;
        private MacroItem _inactiveMacro;
        private MacroItem _ackMacro;

        #endregion

        #region Properties

        public override string ItemTypeName
        {
            get
            {
                return ItemName;
            }
        }

        public override TreeBaseItem EmptyElement
        {
            get { return Empty; }
        }

        #endregion

        /// <summary>
        /// Shared sentinel returned by EmptyElement; it has no alarm service file, so ReadFromXml
        /// on it would throw.
        /// </summary>
        private static readonly AlarmEventItem Empty = new AlarmEventItem(null);

        public AlarmEventItem(AlarmServiceFile alarmServiceFile)
            : base(alarmServiceFile)
        {
        }

        /// <summary>
        /// Orders events by category priority. It falls back to the base ordering when the other
        /// item is not an event, when either priority is null, or when the priorities are equal.
        /// The difference is taken in long; for example, Prio 2 against Prio 5 gives -3, which
        /// places this event first in an ascending sort.
        /// </summary>
        protected override int TypedItemComparer(TreeBaseItem other)
        {
            var otherEvent = other as AlarmEventItem;
            if (otherEvent == null)
            {
                return base.TypedItemComparer(other);
            }

            if (CategoryPriority == null || otherEvent.CategoryPriority == null)
            {
                return base.TypedItemComparer(other);
            }

            long prioDiff = (long)CategoryPriority.Prio - (long)otherEvent.CategoryPriority.Prio;

            if (prioDiff != 0)
            {
                return (int)prioDiff;
            }

            return base.TypedItemComparer(other);
        }

        /// <summary>
        /// Builds a fresh event on the same alarm service file and copies members into it, so the
        /// result is null whenever CopyMembersFrom refuses the source.
        /// </summary>
        public override TreeBaseItem Clone(bool deepCopy)
        {
            return new AlarmEventItem(AlarmServiceFile).CopyMembersFrom(this, deepCopy);
        }

        /// <summary>
        /// Copies the base members first and returns null if that fails or if the source is not an
        /// event. Values go through the private setters, so only real changes mark this item
        /// modified, and color changes notify the root. MustAck is written straight to its field
        /// and does not raise Modified by itself.
        /// </summary>
        public override TreeBaseItem CopyMembersFrom(TreeBaseItem other, bool deepCopy)
        {
            if (base.CopyMembersFrom(other, deepCopy) == null)
            {
                return null;
            }
            var otherElement = other as AlarmEventItem;
            if (otherElement == null)
            {
                return null;
            }

            DialogMode = otherElement.DialogMode;
            AckUserLevel = otherElement.AckUserLevel;
            LogToFile = otherElement.LogToFile;
            _mustAck = otherElement.MustAck;

            ActiveColor = otherElement.ActiveColor;
            InactiveColor = otherElement.InactiveColor;
            AckColor = otherElement.AckColor;

            return this;
        }

        /// <summary>
        /// Adds this event's pool references after the base ones, skipping null entries and the
        /// Empty sentinels so that only real objects are counted.
        /// </summary>
        public override void GetReferencedObjectPoolItems(List<ObjectPoolItem> objectPoolItems, bool recursive)
        {
            base.GetReferencedObjectPoolItems(objectPoolItems, recursive);
            if (_activeFillStyle != null && !_activeFillStyle.Equals(FillStyleItem.Empty))
            {
                objectPoolItems.Add(_activeFillStyle);
            }
            if (_inactiveFillStyle != null && !_inactiveFillStyle.Equals(FillStyleItem.Empty))
            {
                objectPoolItems.Add(_inactiveFillStyle);
            }
            if (_ackFillStyle != null && !_ackFillStyle.Equals(FillStyleItem.Empty))
            {
                objectPoolItems.Add(_ackFillStyle);
            }
            if (_activeMacro != null && !_activeMacro.Equals(MacroItem.Empty))
            {
                objectPoolItems.Add(_activeMacro);
            }
            if (_inactiveMacro != null && !_inactiveMacro.Equals(MacroItem.Empty))
            {
                objectPoolItems.Add(_inactiveMacro);
            }
            if (_ackMacro != null && !_ackMacro.Equals(MacroItem.Empty))
            {
                objectPoolItems.Add(_ackMacro);
            }

            // Only a string description can embed variables; each nested dynamic part is handed to
            // AddNonEmptyVariable as a VariableValue, or as null if it is not one.
            if (Description == null || !(Description.Value is StringValue))
            {
                return;
            }
            foreach (var pair in ((StringValue)Description.Value).EnumerableNestedDynamics())
            {
                AddNonEmptyVariable(pair.Value as VariableValue, objectPoolItems);
            }
        }

        /// <summary>
        /// Events accept trigger items as children in addition to the base types, and Union keeps
        /// the list free of duplicates.
        /// </summary>
        internal override IEnumerable<Type> GetPossibleChildTypes()
        {
            return base.GetPossibleChildTypes().Union(typeof(TriggerItem).ToEnumerable());
        }

        /// <summary>
        /// Returns Priority.EmptyPriority when there is no category, and null only if the category
        /// itself holds no priority.
        /// </summary>
        public Priority CategoryPriority
        {
            get
            {
                var category = Category;
                return (category != null ? category.Priority : Priority.EmptyPriority);
            }
        }

        public AlarmServiceConstantValues.DialogMode DialogMode
        {
            get { return _dialogMode; }
            // Modified is raised only when the mode actually changes, so reapplying the same value
            // keeps the item unmodified.
            private set
            {
                if (_dialogMode != value)
                {
                    _dialogMode = value;
                    Modified = true;
                }
            }
        }

        public FillStyleItem ActiveColor
        {
            get { return _activeFillStyle; }
            // An equal style returns early, without raising Modified or notifying. Otherwise the
            // root receives this item together with the new and the old style.
            private set
            {
                if (_activeFillStyle != null && _activeFillStyle.Equals(value))
                {
                    return;
                }
                var oldColor = _activeFillStyle;
                _activeFillStyle = value;
                Modified = true;
                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, value, oldColor);
                }
            }
        }

        public FillStyleItem InactiveColor
        {
            get { return _inactiveFillStyle; }
            private set
            {
                if (_inactiveFillStyle != null && _inactiveFillStyle.Equals(value))
                {
                    return;
                }
                var oldColor = _inactiveFillStyle;
                _inactiveFillStyle = value;
                Modified = true;
                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, value, oldColor);
                }
            }
        }

        public FillStyleItem AckColor
        {
            get { return _ackFillStyle; }
            private set
            {
                if (_ackFillStyle != null && _ackFillStyle.Equals(value))
                {
                    return;
                }
                var oldColor = _ackFillStyle;
                _ackFillStyle = value;
                Modified = true;
                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, value, oldColor);
                }
            }
        }

        public bool LogToFile
        {
            get { return _logToFile; }
            private set
            {
                if (_logToFile != value)
                {
                    _logToFile = value;
                    Modified = true;
                }
            }
        }

        public bool MustAck
        {
            get { return _mustAck; }
            // Modified is raised before the assignment, and only on a real change; the field is
            // assigned either way.
            set
            {
                if (_mustAck != value)
                {
                    Modified = true;
                }
                _mustAck = value;
            }
        }

        public uint? AckUserLevel
        {
            get { return _ackUserLevel; }
            // Both HasValue and the number are compared, so going from 3 to null, or from null to
            // 3, counts as a change and raises Modified.
            set
            {
                if ((!_ackUserLevel.HasValue && !value.HasValue) || (_ackUserLevel.HasValue != value.HasValue)
                    || (_ackUserLevel != value))
                {
                    _ackUserLevel = value;
                    Modified = true;
                }
            }
        }

        public MacroItem ActiveMacro
        {
            get { return _activeMacro; }
            // Public setter, unlike the color setters; it reports the old and the new macro to the
            // root in the same way.
            set
            {
                if (_activeMacro != null && _activeMacro.Equals(value))
                {
                    return;
                }
                var oldMacro = _activeMacro;
                _activeMacro = value;
                Modified = true;
                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, value, oldMacro);
                }
            }
        }

        public MacroItem InactiveMacro
        {
            get { return _inactiveMacro; }
            set
            {
                if (_inactiveMacro != null && _inactiveMacro.Equals(value))
                {
                    return;
                }
                var oldMacro = _inactiveMacro;
                _inactiveMacro = value;
                Modified = true;
                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, value, oldMacro);
                }
            }
        }

        public MacroItem AckMacro
        {
            get { return _ackMacro; }
            set
            {
                if (_ackMacro != null && _ackMacro.Equals(value))
                {
                    return;
                }
                var oldMacro = _ackMacro;
                _ackMacro = value;
                Modified = true;
                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, value, oldMacro);
                }
            }

        }
        #region XML Serialize

        /// <summary>
        /// Reads the base data first and returns false if that fails. It then needs an alarm
        /// service file with a project, because every color and macro attribute is an object ID
        /// resolved in that project's object pool; a missing attribute reads as ID 0. Fields are
        /// assigned directly, so loading raises no Modified flag and sends no reference-change
        /// notifications.
        /// </summary>
        public override bool ReadFromXml(XmlDocument doc, XmlNode myNode, Guid guidProject)
        {
            if (!base.ReadFromXml(doc, myNode, guidProject))
            {
                return false;
            }

            if (AlarmServiceFile == null)
            {
                throw new NullReferenceException("AlarmServiceFile");
            }
            if (AlarmServiceFile.Project == null)
            {
                throw new NullReferenceException("AlarmServiceFile.Project");
            }

            var objectId = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "ActiveColor", 0u);
            _activeFillStyle = FillStyleItem.Get(objectId, AlarmServiceFile.Project.ObjectPool);

            objectId = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "AckColor", 0u);
            _ackFillStyle = FillStyleItem.Get(objectId, AlarmServiceFile.Project.ObjectPool);

            objectId = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "InactiveColor", 0u);
            _inactiveFillStyle = FillStyleItem.Get(objectId, AlarmServiceFile.Project.ObjectPool);

            try
            {
                // The integer is truncated to its low byte before it becomes the enum; for
                // example, an attribute of 257 yields the mode whose value is 1. If reading fails,
                // the mode falls back to No.
                unchecked
                {
                    _dialogMode = (AlarmServiceConstantValues.DialogMode)(byte)AlarmXmlDocument.GetAttributeValueAsInt(myNode, "DialogMode", 0);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                _dialogMode = AlarmServiceConstantValues.DialogMode.No;
            }

            // A missing AckUserLevel attribute leaves the level null.
            _ackUserLevel = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "AckUserLevel", (uint?)null);
            _logToFile = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "LogToFile", false);
            _mustAck = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "MustAck", false);

            objectId = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "ActiveMacroId", 0u);
            _activeMacro = MacroItem.Get(objectId, AlarmServiceFile.Project.ObjectPool);

            objectId = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "InactiveMacroId", 0u);
            _inactiveMacro = MacroItem.Get(objectId, AlarmServiceFile.Project.ObjectPool);

            objectId = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "AckMacroId", 0u);
            _ackMacro = MacroItem.Get(objectId, AlarmServiceFile.Project.ObjectPool);

            return true;
        }

        /// <summary>
        /// Writes the base data and then the attributes ReadFromXml expects. A null style or macro
        /// gets no attribute, which reads back as ID 0.
        /// </summary>
        public override XmlElement WriteToXml(XmlDocument doc, XmlElement parentElement, bool suppressWritingChildren)
        {
            var myElem = base.WriteToXml(doc, parentElement, suppressWritingChildren);
            if (myElem == null)
            {
                return null;
            }

            if (ActiveColor != null)
            {
                myElem.SetAttribute("ActiveColor", ActiveColor.ObjectId.ToString(CultureInfo.InvariantCulture));
            }

            if (AckColor != null)
            {
                myElem.SetAttribute("AckColor", AckColor.ObjectId.ToString(CultureInfo.InvariantCulture));
            }

            if (InactiveColor != null)
            {
                myElem.SetAttribute("InactiveColor", InactiveColor.ObjectId.ToString(CultureInfo.InvariantCulture));
            }

            myElem.SetAttribute("DialogMode", ((int)DialogMode).ToString(CultureInfo.InvariantCulture));
            // A null level is saved as the guest level, so a reload returns that level rather than
            // null.
            myElem.SetAttribute("AckUserLevel", (AckUserLevel ?? JetLevel.m_nGuestLevel).ToString(CultureInfo.InvariantCulture));
            myElem.SetAttribute("LogToFile", LogToFile.ToString(CultureInfo.InvariantCulture));
            myElem.SetAttribute("MustAck", MustAck.ToString(CultureInfo.InvariantCulture));

            if (ActiveMacro != null)
            {
                myElem.SetAttribute("ActiveMacroId", ActiveMacro.ObjectId.ToString(CultureInfo.InvariantCulture));
            }

            if (InactiveMacro != null)
            {
                myElem.SetAttribute("InactiveMacroId", InactiveMacro.ObjectId.ToString(CultureInfo.InvariantCulture));
            }

            if (AckMacro != null)
            {
                myElem.SetAttribute("AckMacroId", AckMacro.ObjectId.ToString(CultureInfo.InvariantCulture));
            }

            return myElem;
        }

        #endregion
    }
}
