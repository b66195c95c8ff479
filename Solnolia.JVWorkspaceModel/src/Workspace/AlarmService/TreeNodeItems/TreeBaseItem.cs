/*
 * Serves as the abstract base of every alarm tree node, keeping name, description, activation
 * state, an id and a tree path rebuilt whenever the parent is set. Identity and order both come
 * from type priority and the dotted full path: Equals and GetHashCode combine the two, and
 * CompareTo sorts by priority first and then by path. Changing a property marks the item modified,
 * which reaches the owning alarm service file unless locked. XML reading and writing cover the
 * shared attributes, a static factory maps element names to concrete types, and activation
 * recomputation walks up the parent chain adjusting ancestor states.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Components.Comparer;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Components.Generics;
using Solnolia.Common.Components.NamedItem;
using Solnolia.Common.Components.TreePath;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems
{
    [Serializable]
    public abstract class TreeBaseItem : IXmlNodeSerializable, IComparable<TreeBaseItem>, IEmptyElement<TreeBaseItem>, INamedItem, IEquatable<TreeBaseItem>, INameable
    {
        /// <summary>
        /// The body runs after the property initializer, so Activated starts as DefaultActivation,
        /// which is null, not Unchecked. Each instance gets a fresh Guid that ReadFromXml may
        /// replace, and a path whose element is this item.
        /// </summary>
        protected TreeBaseItem(AlarmServiceFile alarmServiceFile)
        {
            AlarmServiceFile = alarmServiceFile;
            TreeNodeVisible = true;
            Activated = DefaultActivation;
            Guid = Guid.NewGuid();
            Path = new TreePath<TreeBaseItem>() { Element = this };
        }

        /// <summary>
        /// Used by path names for equality, hashing and sorting.
        /// </summary>
        public const string DefaultPathSeparator = @".";

        /// <summary>
        /// Written as the Id attribute in braces format and replaced on read when that attribute
        /// parses.
        /// </summary>
        public Guid Guid { get; private set; }
        #region EmptyElement
        #region Public Methods

        public abstract TreeBaseItem EmptyElement { get; }
        #endregion

        #region ItemName

        public abstract string ItemTypeName { get; }
        #endregion

        #region GetReferencedItems

        public abstract void GetReferencedObjectPoolItems(List<ObjectPoolItem> objectPoolItems, bool recursive);

        /// <summary>
        /// Used as the Name fallback when no name is stored, as the default for a missing Name
        /// attribute, and as the tooltip prefix.
        /// </summary>
        private string GetDisplayName()
        {
            return this.ToDisplayName();
        }

        /// <summary>
        /// Skips null values and any variable equal to one of the five typed Empty sentinels, so
        /// placeholder variables are not reported; duplicates are not checked, so a variable used
        /// twice is added twice.
        /// </summary>
        protected void AddNonEmptyVariable(VariableValue varValue, List<ObjectPoolItem> objectPoolItems)
        {
            if (varValue != null && varValue.VariableItem != null)
            {
                if (varValue.VariableItem.Equals(BoolVariableItem.Empty) ||
                    varValue.VariableItem.Equals(NumberVariableItem.Empty) ||
                    varValue.VariableItem.Equals(StringVariableItem.Empty) ||
                    varValue.VariableItem.Equals(ArrayVariableItem.Empty) ||
                    varValue.VariableItem.Equals(StructVariableItem.Empty)) { return; }

                objectPoolItems.Add(varValue.VariableItem);
            }
        }
        #endregion
        #endregion

        #region Generic-IEquatable-Implementation
        /// <summary>
        /// This calls the typed Equals, which has no type check, so priority and path name alone
        /// decide. A parentless item that was never named matches its type's sentinel, since both
        /// fall back to the same display name, until it gets a name or a parent.
        /// </summary>
        public bool IsEmptyElement()
        {
            return EmptyElement.Equals(this);
        }
        #endregion

        #region Clone
        public abstract TreeBaseItem Clone(bool deepCopy);

        /// <summary>
        /// Requires an exact runtime type match. Guid and Parent are not copied, so a clone keeps
        /// its new id and stays detached, and NeedsSorting is forced on.
        /// </summary>
        public virtual TreeBaseItem CopyMembersFrom(TreeBaseItem other, bool deepCopy)
        {
            if (other == null || (!GetType().Equals(other.GetType()))) { return null; }

            Activated = other.Activated;
            // Cloning the description keeps the two items from sharing one object.
            Description = other.Description == null ? null : other.Description.Clone();
            Modified = other.Modified;
            // Name is assigned after Modified, and a fresh target's stored name is empty, so the
            // setter always fires there and a clone ends Modified whatever the source held.
            Name = other.Name;
            NeedsSorting = true;
            TreeNodeVisible = other.TreeNodeVisible;
            return this;
        }
        #endregion

        #region Member-Variables

        private Description _description;
        /// <summary>
        /// Optional comment for the item.
        /// </summary>
        public Description Description
        {
            get { return _description; }
            set
            {
                // Only an actual change flags Modified, so reassigning an equal description leaves
                // the item clean.
                if (!Equals(_description, value))
                {
                    _description = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Raised by renames, reparenting, reads and copies; nothing in this class clears it.
        /// </summary>
        public virtual bool NeedsSorting { get; set; }
        private string _name;
        public virtual string Name
        {
            // An unset name reads as the display name, so Name is never null or empty unless the
            // display name is.
            get { return string.IsNullOrEmpty(_name) ? GetDisplayName() : _name; }
            set
            {
                // Once a name is stored, a change of case only is ignored, so renaming Pump to
                // PUMP does nothing. With no stored name any assignment is taken and flags
                // Modified, and assigning null to a named item clears it back to the display-name
                // fallback.
                if (string.IsNullOrEmpty(_name) || !_name.Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    NeedsSorting = true;
                    _name = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// The path denoting the position in the Alarm Configuration tree
        /// </summary>
        internal TreePath<TreeBaseItem> Path { get; private set; }

        /// <summary>
        /// Recomputed on every read and used by Equals and GetHashCode, so renaming or moving an
        /// item changes its hash; items must not be renamed while held in a hash-based collection.
        /// </summary>
        public string TreePathName { get { return GetFullPathName(); } }

        #region Priority

        /// <summary>
        /// The priority of the item. This defines its position in the Alarm service workspace tree if multiple tree elements exist on one level.
        /// Higher priority -> higher position.
        /// </summary>
        public virtual int ItemPriority
        {
            // Priority comes from the exact runtime type through GetPrioFromType.
            get { return GetPrioFromType(GetType()); }
        }

        /// <summary>
        /// Walks up to the root and joins names from the root down, for example
        /// "Root.Alarms.Pump1". Blank separators fall back to ".". Removing the root name of a
        /// parentless item gives an empty string.
        /// </summary>
        public string GetFullPathName(string pathSeparator = DefaultPathSeparator, bool removeRootName = false)
        {
            // Whitespace-only separators count as blank too.
            if (string.IsNullOrWhiteSpace(pathSeparator))
            {
                pathSeparator = DefaultPathSeparator;
            }
            Stack<string> pathStack = new Stack<string>();
            TreeBaseItem currentParent = this;
            while (currentParent != null)
            {
                pathStack.Push(currentParent.Name);
                currentParent = currentParent.Parent;
            }
            if (removeRootName)
            {
                // The stack always holds at least this item's name, so the pop cannot fail; it
                // drops the topmost ancestor whatever its type.
                pathStack.Pop();
            }
            StringBuilder sb = new StringBuilder(50);
            // Stopping at one entry puts separators only between names, never after the last.
            while (pathStack.Count > 1)
            {
                sb.Append(pathStack.Pop());
                sb.Append(pathSeparator);
            }
            if (pathStack.Count > 0)
            {
                sb.Append(pathStack.Pop());
            }

            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// true, if the item should be applied when the Alarm Service Reader initializes and notifications are added.
        /// Must be true, if the Item is a Category, Directory, Root or Trigger. Can be left false as user decision, if the Item contains an RemoteAlarmEvent
        /// </summary>
        public Nullable<CheckState> Activated { get; set; } = CheckState.Unchecked;

        /// <summary>
        /// Whether the item should be visible inside the tree view (and thus be exported and written in the view config stream) or not
        /// </summary>
        public bool TreeNodeVisible { get; set; }

        /// <summary>
        /// Not part of binary serialization; after deserialization the getter recovers the file
        /// from the parent.
        /// </summary>
        [NonSerialized]
        private AlarmServiceFile _alarmServiceFile;
        public AlarmServiceFile AlarmServiceFile
        {
            // The parent's file is cached on the first read, so a later reparenting keeps the old
            // file unless it is set again explicitly.
            get
            {
                if (_alarmServiceFile == null && Parent != null)
                {
                    _alarmServiceFile = Parent.AlarmServiceFile;
                }
                return _alarmServiceFile;
            }
            set { _alarmServiceFile = value; }
        }

        internal void SetAlarmServiceFile(AlarmServiceFile alarmServiceFile)
        {
            AlarmServiceFile = alarmServiceFile;
        }

        #endregion

        #region Generic-IEquatable-Implementation
        /// <summary>
        /// No type check here, so two distinct items with equal priority and identical path name
        /// are equal; the path names compare ordinally and case-sensitively, although renames
        /// ignore case.
        /// </summary>
        public bool Equals(TreeBaseItem other)
        {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return other.ItemPriority.Equals(ItemPriority) && Equals(other.TreePathName, TreePathName);
        }

        /// <summary>
        /// Adds an exact type check before the priority and path comparison.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null) { return false; }
            if (ReferenceEquals(this, obj)) { return true; }
            if (obj.GetType() != GetType()) { return false; }

            return Equals((TreeBaseItem)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Built from the same two values Equals compares, so equal items hash alike.
                return ((TreePathName != null ? TreePathName.GetHashCode() : 0) * 397) ^ ItemPriority.GetHashCode();
            }
        }
        #endregion

        #region IComparable<TreeBaseItem> Members

        /// <summary>
        /// A null item sorts after every real one; otherwise type priority decides first and the
        /// full path breaks ties.
        /// </summary>
        public int CompareTo(TreeBaseItem other)
        {
            if (other == null) { return -1; }
            if (ReferenceEquals(this, other)) { return 0; }
            int prioComparison = CompareItemTypePrio(this, other);
            return prioComparison == 0 ? TypedItemComparer(other) : prioComparison;
        }

        protected virtual int TypedItemComparer(TreeBaseItem other)
        {
            // The ordinal case-insensitive comparison of the two dotted paths goes through
            // NumericStringComparer.
            return other == null ? 1 : NumericStringComparer.Compare(GetFullPathName(DefaultPathSeparator), other.GetFullPathName(DefaultPathSeparator), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Negative priorities, from unregistered types, sort before all known ones and tie with
        /// each other; for example -1 against 2 gives -1.
        /// </summary>
        private static int CompareItemTypePrio(TreeBaseItem first, TreeBaseItem second)
        {
            int firstPriority = first.ItemPriority;
            int secondPriority = second.ItemPriority;

            if (firstPriority < 0)
            {
                return secondPriority < 0 ? 0 : -1;
            }
            if (secondPriority < 0)
            {
                return 1;
            }
            // Maps less, equal and greater to -1, 0 and 1.
            return firstPriority < secondPriority ? -1 : firstPriority <= secondPriority ? 0 : 1;
        }
        #endregion

        #region GetTooltip

        /// <summary>
        /// With no stored name, the display name appears on both sides of the colon.
        /// </summary>
        public virtual string GetToolTip()
        {
            return GetDisplayName() + @": " + Name;
        }
        #endregion

        #region IsLeaf

        /// <summary>
        /// Leaf by default; composite subclasses can report otherwise.
        /// </summary>
        public virtual bool IsLeaf()
        {
            return true;
        }

        /// <summary>
        /// Exact type matches only: a subclass of any listed type gets -1. The order runs Root 0,
        /// Directory 1, Category 2, Event 3, Trigger 4.
        /// </summary>
        public static int GetPrioFromType(Type itemType)
        {
            if (itemType == null) { return -1; }
            if (itemType.Equals(typeof(RootItem))) { return 0; }
            if (itemType.Equals(typeof(DirectoryItem))) { return 1; }
            if (itemType.Equals(typeof(CategoryItem))) { return 2; }
            if (itemType.Equals(typeof(AlarmEventItem))) { return 3; }
            if (itemType.Equals(typeof(TriggerItem))) { return 4; }

            return -1;
        }

        /// <summary>
        /// Empty by default, so a plain item accepts no children.
        /// </summary>
        internal virtual IEnumerable<Type> GetPossibleChildTypes()
        {
            yield break;
        }
        #endregion

        #region Parent

        private TreeCompositeBaseItem _parent;
        public TreeCompositeBaseItem Parent
        {
            get { return _parent; }
            // Every assignment, even of the same parent, flags sorting and Modified. The path
            // takes a copy of the parent's path sequence at this moment, is cleared when detached,
            // and AfterParentChanged runs last with the previous parent.
            set
            {
                TreeCompositeBaseItem oldParent = _parent;
                _parent = value;
                NeedsSorting = true;
                Modified = true;

                if (_parent == null)
                {
                    Path.Clear();
                }
                else
                {
                    Path.SetPath(_parent.Path.FullPath.ToArray());
                }

                AfterParentChanged(oldParent);
            }
        }
        #endregion
        #region Root

        public RootItem Root
        {
            // Resolved from the path copied on the last Parent assignment.
            get
            {
                return Path.GetTypedAncestor<RootItem>();
            }
        }
        #endregion
        #region RootItem

        public RootItem RootItem
        {
            // Walks live Parent links, starting at the parent, so a parentless root returns null
            // here, unlike Root, which reads the path.
            get
            {
                TreeBaseItem parent = Parent;
                while (parent != null)
                {
                    if (parent is RootItem)
                    {
                        break;
                    }
                    parent = parent.Parent;
                }
                return parent as RootItem;
            }
        }

        #endregion

        #region Category
        public CategoryItem Category
        {
            // Resolved from the path, like Root.
            get
            {
                return Path.GetTypedAncestor<CategoryItem>();
            }
        }

        #endregion

        #region IXmlNodeSerializable Members

        /// <summary>
        /// Returns false for null input, an element name other than ItemTypeName (compared
        /// case-insensitively), or any exception, which is traced; a partial read may then leave
        /// some fields already changed.
        /// </summary>
        public virtual bool ReadFromXml(XmlDocument doc, XmlNode myNode, Guid guidProject)
        {
            if (doc == null || myNode == null) { return false; }
            try
            {
                Guid readGuid;
                // The Id is taken before the element name is checked, so even a rejected node
                // replaces the Guid when its Id parses.
                if (Guid.TryParseExact(AlarmXmlDocument.GetAttributeValueAsString(myNode, @"Id", string.Empty), @"B", out readGuid))
                {
                    Guid = readGuid;
                }
                if (!myNode.Name.Equals(ItemTypeName, StringComparison.OrdinalIgnoreCase)) { return false; }

                Name = AlarmXmlDocument.GetAttributeValueAsString(myNode, @"Name", GetDisplayName());
                XmlNode xmlNodeDescription = myNode.SelectSingleNode(@"child::Description");
                // Without a Description child, any description already held is kept.
                if (xmlNodeDescription != null)
                {
                    Description = new Description();
                    Description.ReadFromXml(xmlNodeDescription, guidProject);
                }

                Activated = ReadActivatedState(myNode);
                NeedsSorting = true;
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// A true or false attribute maps to Checked or Unchecked. When the bool reader yields
        /// null, the text is parsed case-insensitively as a CheckState name, such as Indeterminate,
        /// which is how WriteToXml stores it; text that does not parse gives null.
        /// </summary>
        private CheckState? ReadActivatedState(XmlNode myNode)
        {
            CheckState? returnState = CheckState.Unchecked;

            switch (AlarmXmlDocument.GetAttributeValueAsBool(myNode, @"Activated", null))
            {
                case true:
                    returnState = CheckState.Checked;
                    break;

                case false:
                    returnState = CheckState.Unchecked;
                    break;

                case null:
                //legacy check (not a bool, but one of CheckState as string)
                    if (Enum.TryParse(AlarmXmlDocument.GetAttributeValueAsString(myNode, @"Activated", null), true, out CheckState legacyStatus))
                    {
                        returnState = legacyStatus;
                    }
                    else
                    {
                        returnState = null;
                    }
                    break;

            }
            return returnState;
        }

        /// <summary>
        /// Writes this item's own attributes only; a null Activated is left out, and reading that
        /// node back goes through the string branch, fails to parse and restores null.
        /// </summary>
        public virtual XmlElement WriteToXml(XmlDocument doc, XmlElement parentElement, bool suppressWritingChildren)
        {
            if (doc == null || parentElement == null) { return null; }

            try
            {
                XmlElement myElement = doc.CreateElement(ItemTypeName, doc.NamespaceURI);
                myElement.SetAttribute(@"Name", Name);
                myElement.SetAttribute(@"Id", Guid.ToString(@"B"));
                if (Description != null)
                {
                    Description.WriteToXml(myElement);
                }
                if (Activated.HasValue)
                {
                    myElement.SetAttribute(@"Activated", Activated.ToString());
                }

                // Appending comes after all attributes are set, so an exception before this point
                // leaves the parent untouched.
                parentElement.AppendChild(myElement);
                return myElement;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return null;
            }
        }
        #endregion

        #region IAlarmFileTreeItem Members
        #region SetItemAttributesFromItemTypeName

        /// <summary>
        /// Names compare case-insensitively, and the element name Event creates an AlarmEventItem;
        /// unknown or empty names give null.
        /// </summary>
        public static TreeBaseItem CreateItemFromTypeName(string itemTypeName, AlarmServiceFile alarmServiceFile)
        {
            if (string.IsNullOrEmpty(itemTypeName)) { return null; }

            if (itemTypeName.Equals(@"Trigger", StringComparison.OrdinalIgnoreCase))
            {
                return new TriggerItem(alarmServiceFile);
            }
            if (itemTypeName.Equals(@"Event", StringComparison.OrdinalIgnoreCase))
            {
                return new AlarmEventItem(alarmServiceFile);
            }
            if (itemTypeName.Equals(@"Category", StringComparison.OrdinalIgnoreCase))
            {
                return new CategoryItem(alarmServiceFile);
            }
            if (itemTypeName.Equals(@"Directory", StringComparison.OrdinalIgnoreCase))
            {
                return new DirectoryItem(alarmServiceFile);
            }
            if (itemTypeName.Equals(@"Root", StringComparison.OrdinalIgnoreCase))
            {
                return new RootItem(alarmServiceFile);
            }
            return null;
        }

        #endregion
        #endregion
        #region Modified etc.

        private bool _modified;

        /// <summary>
        /// All Parents have to be modified, too. Do this in overrides ;)
        /// </summary>
        public virtual bool Modified
        {
            get
            {
                return _modified;
            }
            // Setting false clears only this item and never the file; setting true reaches the
            // file unless LockModified is on or no file is found, even via the parent.
            set
            {
                _modified = value;
                if (_modified && !LockModified && AlarmServiceFile != null)
                {
                    AlarmServiceFile.Modified = true;
                }
            }
        }

        /// <summary>
        /// Suppresses only the push to the file; the item's own flag still changes.
        /// </summary>
        public bool LockModified { get; set; }
        #endregion

        /// <summary>
        /// Called after the new parent and path are already in place.
        /// </summary>
        protected virtual void AfterParentChanged(TreeCompositeBaseItem oldParent)
        {
        }

        #region Node Activation

        /// <summary>
        /// After this item's state goes through SetActivation, which may change it, the resulting
        /// state is carried upward. A null ancestor is nulled through its own SetActivation, which
        /// stops the walk; an Unchecked ancestor above a Checked state, or a Checked or
        /// Indeterminate one above an Unchecked state, becomes Indeterminate. For example, a
        /// Checked child under an Unchecked parent and grandparent makes the parent Indeterminate,
        /// and the grandparent, now seeing Indeterminate, stays Unchecked.
        /// </summary>
        private void ComputeActivation(CheckState? newState)
        {
            var activationState = Activated;
            if (newState.HasValue) { activationState = newState; }

            if (!activationState.HasValue)
            {
                SetActivation(ref activationState);
            }
            else
            {
                SetActivation(ref activationState);
                activationState = Activated;
                if (newState.HasValue) { activationState = newState; }

                TreeBaseItem current = Parent;
                var oldState = activationState;
                while (current != null)
                {
                    if (!current.Activated.HasValue)
                    {
                        activationState = null;
                        current.SetActivation(ref activationState);
                        break;
                    }

                    if (current.Activated.Value == CheckState.Unchecked)
                    {
                        if (oldState.HasValue && oldState.Value == CheckState.Checked)
                        {
                            current.Activated = CheckState.Indeterminate;
                        }
                    }
                    else
                        if (oldState.HasValue && oldState.Value == CheckState.Unchecked)
                        {
                            current.Activated = CheckState.Indeterminate;
                        }

                    oldState = current.Activated;

                    current = current.Parent;
                }
            }
        }

        /// <summary>
        /// The state is passed by reference so an override can report what it actually applied.
        /// Because DefaultActivation returns null here, any value passed in ends as null in both
        /// Activated and state.
        /// </summary>
        internal virtual void SetActivation(ref CheckState? state)
        {
            if (!state.HasValue)
            {
                Activated = null;
            }
            else
                if (!DefaultActivation.HasValue)
                {
                    Activated = null;
                    state = null;
                }
                else
                {
                    Activated = state;
                }
        }

        private static CheckState? DefaultActivation
        {
            // Used by the constructor and by SetActivation.
            get { return null; }
        }

        /// <summary>
        /// Passing null makes the recomputation start from the item's current Activated.
        /// </summary>
        public void AfterChildBranchComputed()
        {
            ComputeActivation(null);
        }
        #endregion

        #region Tracing

        /// <summary>
        /// Writes this item into a fresh document under a TraceItem root and sends the XML text to
        /// the trace output; nothing is traced when the write fails.
        /// </summary>
        internal void TraceItem()
        {
            AlarmXmlDocument doc = new AlarmXmlDocument();
            XmlElement xmlElement = WriteToXml(doc, doc.CreateRootElement(@"TraceItem"), false);
            if (xmlElement != null)
            {
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                doc.Save(stringWriter);
                stringWriter.Flush();
                Trace.WriteLine(stringWriter.ToString());
            }
        }
        #endregion
    }
}
