using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Xml;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JetUserManagementDotNet;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems
{
    /// <summary>
    /// Defines a trigger of alarmTexts.xml file. > Class <
    /// 
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    [DisplayName("Trigger")]
    [SecurityPermission(SecurityAction.Demand, Infrastructure = true, RemotingConfiguration = true, SerializationFormatter = true)]
    [SecurityPermission(SecurityAction.LinkDemand, Infrastructure = true, RemotingConfiguration = true, SerializationFormatter = true)]
    public class TriggerItem : TreeBaseItem, IEquatable<TriggerItem>
    {
        #region private class variables
        /// <summary>
        /// Shared placeholder returned by EmptyElement; it has no AlarmServiceFile, so the
        /// reference-change notifications in the value setters never reach a root from it.
        /// </summary>
        private static readonly TriggerItem Empty = new TriggerItem(null);
        #endregion

        #region XML tag names
        internal const string ItemName = "Trigger";
        #endregion

        #region public overrides

        public override string ItemTypeName { get { return ItemName; } }

        public override TreeBaseItem EmptyElement
        {
            get { return Empty; }
        }
        #endregion

        #region private class variables
        private ValueItem _trigger;
        private ValueItem _trigger2;
        private ValueItem _triggerDelay;
        private ValueItem _source;
        private ValueItem _reset;
        private bool _autoReset;
        private bool _skipLogAutoReset;
        private TriggerComparer _comparer;
        private uint? _resetUserLevel;
        #endregion

        #region construction
        /// <summary>
        /// Create a <see cref="TriggerItem"/> instance.
        /// </summary>
        /// <param name="alarmServiceFile">The dependent <see cref="AlarmServiceFile"/> of the item - else an empty element is returned.</param>
        public TriggerItem(AlarmServiceFile alarmServiceFile)
            : base(alarmServiceFile)
        {
            // Assigning through the property marks a new item as Modified, because _comparer is
            // still null and the setter's early return cannot apply.
            Comparer = new TriggerComparer();
        }
        #endregion

        #region IEquatable<TreeBaseItem>

        /// <summary>
        /// Determines whether the specified other is equal to this instance.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns><c>true</c> if the specified other is equal; otherwise, <c>false</c>.</returns>
        public bool Equals(TriggerItem other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Base state is compared first, then each stored value, the comparer and both flags;
            // ResetUserLevel is not part of this comparison.
            return base.Equals(other) && Equals(other._trigger, _trigger) && Equals(other._trigger2, _trigger2) &&
                   Equals(other._triggerDelay, _triggerDelay) && Equals(other._source, _source) &&
                   Equals(other._reset, _reset) && Equals(other._comparer, _comparer)
                   && other.AutoReset.Equals(AutoReset) && other.SkipLogAutoReset.Equals(SkipLogAutoReset);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object.</param>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return Equals(obj as TriggerItem);
        }

        /// <summary>
        /// GetHashCode Method
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var result = base.GetHashCode();
                // Combines the same fields that Equals compares, in the same order; null fields
                // contribute 0 and unchecked lets the multiply by 397 wrap on overflow.
                result = (result * 397) ^ (_trigger != null ? _trigger.GetHashCode() : 0);
                result = (result * 397) ^ (_trigger2 != null ? _trigger2.GetHashCode() : 0);
                result = (result * 397) ^ (_triggerDelay != null ? _triggerDelay.GetHashCode() : 0);
                result = (result * 397) ^ (_source != null ? _source.GetHashCode() : 0);
                result = (result * 397) ^ (_reset != null ? _reset.GetHashCode() : 0);
                result = (result * 397) ^ (_comparer != null ? _comparer.GetHashCode() : 0);
                result = (result * 397) ^ (AutoReset ? 1 : 0);
                result = (result * 397) ^ (SkipLogAutoReset ? 1 : 0);
                return result;
            }
        }
        #endregion

        #region public overrides

        /// <inheritdoc />
        /// <summary>
        /// Clone a new TriggerItem
        /// </summary>
        public override TreeBaseItem Clone(bool deepCopy)
        {
            // The clone keeps the same AlarmServiceFile, so it can reach the same root for
            // reference notifications when its members are assigned.
            return new TriggerItem(AlarmServiceFile).CopyMembersFrom(this, deepCopy);
        }

        /// <inheritdoc />
        /// <summary>
        /// Adds all object pool items referenced by this item. If 'recursive' is true, all child items are queried also
        /// </summary>
        /// <param name="objectPoolItems">The <see cref="ObjectPoolItem"/>s.</param>
        /// <param name="recursive">If <c>true</c> [recursive].</param>
        public override void GetReferencedObjectPoolItems(List<ObjectPoolItem> objectPoolItems, bool recursive)
        {
            // Only values that are VariableValue refer to a pool variable; for constants the "as"
            // cast yields null and is handed on as such.
            AddNonEmptyVariable(_trigger as VariableValue, objectPoolItems);
            AddNonEmptyVariable(_trigger2 as VariableValue, objectPoolItems);
            AddNonEmptyVariable(_triggerDelay as VariableValue, objectPoolItems);
            AddNonEmptyVariable(_source as VariableValue, objectPoolItems);
            AddNonEmptyVariable(_reset as VariableValue, objectPoolItems);
        }

        #endregion

        #region public methods, properties

        /// <summary>
        ///  Gets/Sets the Trigger-Value
        /// </summary>
        public ValueItem Trigger
        {
            get
            {
                return _trigger;
            }
            set
            {
                // Setting an equal value is a no-op and raises no notification; when the field is
                // still null the assignment always goes through and marks the item modified.
                if (_trigger != null && _trigger.Equals(value))
                {
                    return;
                }
                // The old variable is taken before the field is overwritten so that the listener
                // gets both the new (vn) and the old (vi) reference, in that argument order.
                var vvOldValue = _trigger as VariableValue;
                var vi = vvOldValue != null ? vvOldValue.VariableItem : null;
                _trigger = value;
                // mark Item as modified
                Modified = true;

                var vvNewValue = value as VariableValue;
                var vn = vvNewValue != null ? vvNewValue.VariableItem : null;

                // The tree root is preferred; without one the file's root is told instead, and
                // with neither the change is not reported anywhere.
                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, vn, vi);
                }
                else
                {
                    if (AlarmServiceFile != null && AlarmServiceFile.Root != null)
                    {
                        // we might want to report it, so we need the trigger to get the Root pointer
                        AlarmServiceFile.Root.OnObjectPoolItemReferenceChanged(this, vn, vi);
                    }
                }
            }
        }

        /// <summary>
        ///  Gets/Sets the Trigger-DisplayValue
        /// </summary>
        public string DisplayValue
        {
            get
            {
                // A range comparer shows both bounds, e.g. Trigger 10 and Trigger2 20 give "10 . .
                // . 20"; a missing bound leaves its side empty.
                if (Comparer.IsRangeComparer)
                {
                    return Trigger?.ToString() + " . . . " + Trigger2?.ToString();
                }

                return Trigger?.ToString();
            }
            // The display text is derived only, so assigned values are discarded; the setter
            // exists for binding.
            set { }
        }

        /// <summary>
        ///  Gets/Sets the Trigger2-Value
        /// </summary>
        public ValueItem Trigger2
        {
            get
            {
                return _trigger2;
            }
            set
            {
                // Same rule as Trigger: equal values are ignored, and the old and new variable
                // references are reported to the root.
                if (_trigger2 != null && _trigger2.Equals(value))
                {
                    return;
                }
                var vvOldValue = _trigger2 as VariableValue;
                var vi = vvOldValue != null ? vvOldValue.VariableItem : null;
                _trigger2 = value;
                // mark Item as modified
                Modified = true;

                var vvNewValue = value as VariableValue;
                var vn = vvNewValue != null ? vvNewValue.VariableItem : null;

                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, vn, vi);
                }
                else
                {
                    if (AlarmServiceFile != null && AlarmServiceFile.Root != null)
                    {
                        // we might want to report it, so we need the trigger to get the Root pointer
                        AlarmServiceFile.Root.OnObjectPoolItemReferenceChanged(this, vn, vi);
                    }
                }
            }
        }

        /// <summary>
        ///  Gets/Sets the Trigger-Delay
        /// </summary>
        public ValueItem TriggerDelay
        {
            get
            {
                return _triggerDelay;
            }
            set
            {
                // Same rule as Trigger: equal values are ignored, and the old and new variable
                // references are reported to the root.
                if (_triggerDelay != null && _triggerDelay.Equals(value))
                {
                    return;
                }
                var vvOldValue = _triggerDelay as VariableValue;
                var vi = vvOldValue != null ? vvOldValue.VariableItem : null;
                _triggerDelay = value;
                // mark Item as modified
                Modified = true;

                var vvNewValue = value as VariableValue;
                var vn = vvNewValue != null ? vvNewValue.VariableItem : null;

                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, vn, vi);
                }
                else
                {
                    if (AlarmServiceFile != null && AlarmServiceFile.Root != null)
                    {
                        // we might want to report it, so we need the trigger to get the Root pointer
                        AlarmServiceFile.Root.OnObjectPoolItemReferenceChanged(this, vn, vi);
                    }
                }
            }
        }

        /// <summary>
        ///  Gets/Sets the Alarm-Source
        /// </summary>
        public ValueItem Source
        {
            get
            {
                return _source;
            }
            set
            {
                // Same rule as Trigger: equal values are ignored, and the old and new variable
                // references are reported to the root.
                if (_source != null && _source.Equals(value))
                {
                    return;
                }
                var vvOldValue = _source as VariableValue;
                var vi = vvOldValue != null ? vvOldValue.VariableItem : null;
                _source = value;
                // mark Item as modified
                Modified = true;

                var vvNewValue = value as VariableValue;
                var vn = vvNewValue != null ? vvNewValue.VariableItem : null;

                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, vn, vi);
                }
                else
                {
                    if (AlarmServiceFile != null && AlarmServiceFile.Root != null)
                    {
                        // we might want to report it, so we need the trigger to get the Root pointer
                        AlarmServiceFile.Root.OnObjectPoolItemReferenceChanged(this, vn, vi);
                    }
                }
            }
        }

        /// <summary>
        ///  Gets/Sets the Reset-Value
        /// </summary>
        public ValueItem Reset
        {
            get
            {
                return _reset;
            }
            set
            {
                // Same rule as Trigger: equal values are ignored, and the old and new variable
                // references are reported to the root.
                if (_reset != null && _reset.Equals(value))
                {
                    return;
                }
                var vvOldValue = _reset as VariableValue;
                var vi = vvOldValue != null ? vvOldValue.VariableItem : null;
                _reset = value;
                // mark Item as modified
                Modified = true;

                var vvNewValue = value as VariableValue;
                var vn = vvNewValue != null ? vvNewValue.VariableItem : null;

                if (RootItem != null)
                {
                    RootItem.OnObjectPoolItemReferenceChanged(this, vn, vi);
                }
                else
                {
                    if (AlarmServiceFile != null && AlarmServiceFile.Root != null)
                    {
                        // we might want to report it, so we need the trigger to get the Root pointer
                        AlarmServiceFile.Root.OnObjectPoolItemReferenceChanged(this, vn, vi);
                    }
                }
            }
        }

        /// <summary>
        ///  Gets/Sets a bool value indicating whether the Trigger should be resetted automatically. Works only with "Greater-, Greater-equal, Less- and Less-Equal-Comparer"
        /// </summary>
        public bool AutoReset
        {
            get
            {
                return _autoReset;
            }
            set
            {
                if (_autoReset != value)
                {
                    _autoReset = value;
                    // mark Item as modified
                    Modified = true;
                }
            }
        }

        /// <summary>
        ///  Gets/Sets a bool value indicating whether the automatic Reset should be logged or not
        /// </summary>
        public bool SkipLogAutoReset
        {
            get
            {
                return _skipLogAutoReset;
            }
            set
            {
                if (_skipLogAutoReset != value)
                {
                    _skipLogAutoReset = value;
                    // mark Item as modified
                    Modified = true;
                }
            }
        }

        /// <summary>
        ///  Gets/Sets the Comparer of the Trigger
        /// </summary>
        public TriggerComparer Comparer
        {
            get
            {
                return _comparer;
            }
            set
            {
                // Unlike the value setters, no reference notification is sent here, because a
                // comparer holds no pool variable.
                if (_comparer != null && _comparer.Equals(value))
                {
                    return;
                }
                _comparer = value;
                // mark Item as modified
                Modified = true;
            }
        }

        /// <summary>
        ///  Gets/Sets the required user level to reset an Alarm. A value of  <see cref="JetLevel.m_nGuestLevel"/> means 'no restriction'.
        /// </summary>
        public uint ResetUserLevel
        {
            get
            {
                // An unset level reads as the guest level, meaning no restriction on resetting.
                return _resetUserLevel ?? JetLevel.m_nGuestLevel;
            }
            set
            {
                // An unset field compares as 0 here, so assigning 0 to a fresh item stores nothing
                // and does not mark it modified.
                if (!_resetUserLevel.GetValueOrDefault().Equals(value))
                {
                    _resetUserLevel = value;
                    // mark Item as modified
                    Modified = true;
                }
            }
        }

        /// <summary>
        ///  Gets the required user level as a String
        /// </summary>
        public string ResetUserLevelString
        {
            get
            {
                // Without a file, project or user management there is no level table to name the
                // level, so the text is empty.
                if (AlarmServiceFile == null)
                {
                    return string.Empty;
                }
                if (AlarmServiceFile.Project == null)
                {
                    return string.Empty;
                }
                if (AlarmServiceFile.Project.JetUserManagement == null)
                {
                    return string.Empty;
                }
                JetLevel jetLevel;
                // A known level shows its combo description; an unknown one falls back to the bare
                // number, e.g. "3".
                if (AlarmServiceFile.Project.JetUserManagement.GetLevel(ResetUserLevel, out jetLevel))
                {
                    return jetLevel.ComboDescription;
                }
                return ResetUserLevel.ToString(CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region public virtual methods
        /// <summary>
        /// Copies all member from another TriggerItem to this instance
        /// </summary>
        /// <param name="other">The Item to copy from. If <c>null</c> the method returns <c>null</c> reference</param>
        /// <param name="deepCopy">if <c>true</c> all child items are copied too</param>
        /// <returns>the current item - else <c>null</c> if <paramref name="other"/> is <c>null</c></returns>
        public override TreeBaseItem CopyMembersFrom(TreeBaseItem other, bool deepCopy)
        {
            if (other == null)
            {
                return null;
            }

            var triggerOther = other as TriggerItem;
            if (triggerOther == null)
            {
                return null;
            }


            // The base copy must succeed before any trigger member is touched; on failure this
            // item keeps its own values.
            if (base.CopyMembersFrom(other, deepCopy) == null)
            {
                return null;
            }


            // Assignment goes through the setters so that Modified is set and variable references
            // are reported; each value is cloned so the two items do not share ValueItem
            // instances.
            Source = triggerOther.Source == null ? null : triggerOther.Source.Clone();
            Trigger = triggerOther.Trigger == null ? null : triggerOther.Trigger.Clone();
            Trigger2 = triggerOther.Trigger2 == null ? null : triggerOther.Trigger2.Clone();
            TriggerDelay = triggerOther.TriggerDelay == null ? null : triggerOther.TriggerDelay.Clone();
            Reset = triggerOther.Reset == null ? null : triggerOther.Reset.Clone();
            Comparer = triggerOther.Comparer == null ? null : triggerOther.Comparer.Clone();
            AutoReset = triggerOther.AutoReset;
            SkipLogAutoReset = triggerOther.SkipLogAutoReset;
            // Copies the effective level, so a source without a stored level gives this item the
            // guest level explicitly.
            ResetUserLevel = triggerOther.ResetUserLevel;

            return this;
        }
        #endregion

        #region public methods overrides

        #region File methods

        /// <inheritdoc />
        /// <summary>
        /// Reads the Item data from an XmlNode (from a XmlDocument) and implements its behavior.
        /// </summary>
        /// <param name="doc">The XmlDocument.</param>
        /// <param name="myNode">The node.</param>
        /// <param name="guidProject">The project guid.</param>
        /// <returns>
        /// true if successful
        /// </returns>
        public override bool ReadFromXml(XmlDocument doc, XmlNode myNode, Guid guidProject)
        {
            // Base data is read first; on failure no trigger field is touched.
            if (!base.ReadFromXml(doc, myNode, guidProject))
            {
                return false;
            }
            // Attributes
            _autoReset = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "AutoReset", false);
            _skipLogAutoReset = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "SkipLogAutoReset", false);
            // A missing ResetLevel attribute yields the guest level, i.e. no restriction.
            _resetUserLevel = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "ResetLevel", JetLevel.m_nGuestLevel);
            // An unknown project guid throws, but only after the three attributes above have
            // already been applied to this item.
            var project = Model.Instance.GetProjectFromGuid(guidProject);
            if (project == null)
            {
                throw new ArgumentNullException("guidProject");
            }
            // Comparer
            XmlNode aNode = myNode.SelectSingleNode("child::" + "Comparer");
            // Without a Comparer element the comparer created in the constructor is kept.
            if (aNode != null)
            {
                _comparer = TriggerComparer.CreateFromXml(aNode);
            }
            //Trigger
            aNode = myNode.SelectSingleNode("child::" + "TriggerValue");
            if (aNode != null)
            {
                // The value is stored as the first child of its wrapper element, which is the same
                // layout WriteToXml produces.
                _trigger = ValueItem.Create(aNode.FirstChild, project);
            }
            //Trigger2
            aNode = myNode.SelectSingleNode("child::" + "TriggerValue2");
            if (aNode != null)
            {
                _trigger2 = ValueItem.Create(aNode.FirstChild, project);
            }
            //TriggerDelay
            aNode = myNode.SelectSingleNode("child::" + "TriggerDelay");
            if (aNode != null)
            {
                _triggerDelay = ValueItem.Create(aNode.FirstChild, project);
            }
            //AlarmSource
            aNode = myNode.SelectSingleNode("child::" + "SourceValue");
            if (aNode != null)
            {
                _source = ValueItem.Create(aNode.FirstChild, project);
            }
            //Reset
            aNode = myNode.SelectSingleNode("child::" + "ResetValue");
            if (aNode != null)
            {
                _reset = ValueItem.Create(aNode.FirstChild, project);
            }
            return true;
        }

        /// <summary>
        /// create xml-document - file <br />
        /// </summary>
        /// <param name="doc">The xmlDocument to write to.</param>
        /// <param name="parentElement">The parent element.</param>
        /// <param name="suppressWritingChildren">if set to <c>true</c> suppress writing children even if item is a container and has child items.</param>
        /// <returns>The generated element on success - else<c>null</c></returns>
        public override XmlElement WriteToXml(XmlDocument doc, XmlElement parentElement, bool suppressWritingChildren)
        {
            var myNode = base.WriteToXml(doc, parentElement, suppressWritingChildren);
            if (myNode == null)
            {
                return null;
            }

            // Attributes
            if (Comparer != null)
            {
                // The comparer writes its own data into this element, so it is written even when
                // children are suppressed.
                Comparer.CreateXmlNode(myNode);
            }
            // bool.ToString writes "True" or "False".
            myNode.SetAttribute("AutoReset", AutoReset.ToString());
            myNode.SetAttribute("SkipLogAutoReset", SkipLogAutoReset.ToString());
            // The invariant culture keeps the number free of culture-specific formatting when
            // files are exchanged.
            myNode.SetAttribute("ResetLevel", ResetUserLevel.ToString(CultureInfo.InvariantCulture));
            // child items
            if (suppressWritingChildren)
            {
                return myNode;
            }
            // Null values write no element, and ReadFromXml then leaves the matching field
            // unchanged.
            if (Trigger != null)
            {
                Trigger.WriteXml(myNode.AppendChild(doc.CreateElement("TriggerValue")));
            }
            if (Trigger2 != null)
            {
                Trigger2.WriteXml(myNode.AppendChild(doc.CreateElement("TriggerValue2")));
            }
            if (TriggerDelay != null)
            {
                TriggerDelay.WriteXml(myNode.AppendChild(doc.CreateElement("TriggerDelay")));
            }
            if (Source != null)
            {
                Source.WriteXml(myNode.AppendChild(doc.CreateElement("SourceValue")));
            }
            if (Reset != null)
            {
                Reset.WriteXml(myNode.AppendChild(doc.CreateElement("ResetValue")));
            }
            return myNode;
        }
        #endregion

        #endregion
    }
}
