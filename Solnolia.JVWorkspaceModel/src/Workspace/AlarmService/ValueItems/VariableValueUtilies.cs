/*
 * Defines the value types used by alarm service items. ValueItem is the abstract base: one factory
 * picks a subtype from an XML element name and reads it, the other parses typed text of the form
 * prefix, separator, value, and equality goes by runtime type and Value. VariableValue refers to a
 * project variable. Its name setter swaps the object ID and name in a tag string for a raw
 * variable pointer from the project's object pool, and its getter turns that pointer back into the
 * current ID and name. ValueItemEqualityComparer exposes the same equality for collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Xml;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems
{
    [ComVisible(false)]
    public abstract class ValueItem : IEquatable<ValueItem>, IDisposable
    {
        /// <summary>
        /// Set once by Dispose; the base class holds no other state.
        /// </summary>
        protected bool _disposed;


        /// <summary>
        /// Separates a type prefix from the value in display text and is searched for with ordinal
        /// comparison.
        /// </summary>
        public const string TypeSeparator = @": ";
        public abstract object Value { get; }
        public abstract bool IsStaticValue { get; }


        public virtual string TypeName
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual string DisplayName
        {
            get
            {
                return string.Empty;
            }
        }  

        #region Interface IDisposable
        
        public virtual void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        #endregion

        #region Creators

        /// <summary>
        /// The element name selects the subtype, and that instance then reads its own attributes; a
        /// name matching none of the six types throws NotSupportedException.
        /// </summary>
        public static ValueItem Create(XmlNode myNode, JVProjectItem projectItem)
        {
            if (myNode == null)
            {
                throw new NullReferenceException("myNode");
            }

            ValueItem value;

            switch (myNode.Name)
            {
                case NumericValue.XmlTypeName :
                    value = new NumericValue();
                    break;
                case StringValue.XmlTypeName : 
                    value = new StringValue(projectItem);
                    break;
                case ResourceValue.XmlTypeName : 
                    value = new ResourceValue(projectItem);
                    break;
                case TagValue.XmlTypeName : 
                    value = new TagValue();
                    break;
                case VariableValue.XmlTypeName : 
                    value = new VariableValue(projectItem);
                    break;
                case DynamicValue.XmlTypeName :
                    value = new DynamicValue();
                    break;
                default:
                    throw new NotSupportedException("Incoming node not supported: " + myNode.Name);
            }

            value.ReadXml(myNode);
            return value;
        }

        /// <summary>
        /// Blank text gives null, and a missing project is only traced. Text with a type prefix is
        /// offered to the tag, variable, resource and dynamic parsers in that order, and the first
        /// non-null result wins. Text without a prefix, or text that all four parsers reject,
        /// becomes a numeric value if it parses as one and a string value otherwise.
        /// </summary>
        public static ValueItem Create(string text, JVProjectItem projectItem)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            if (projectItem == null)
            {
                Trace.WriteLine("ValueItem::Create --> No project available");
            }

            if (HasTypeInfo(text))
            {
                // create tag value
                var tagValue = TagValue.Create(text, projectItem);
                if(tagValue != null)
                {
                    return tagValue;
                }

                // create variable value
                var varValue = VariableValue.Create(text, projectItem);
                if (varValue != null)
                {
                    return varValue;
                }

                // create resource value
                var resValue = ResourceValue.Create(text, projectItem);
                if (resValue != null)
                {
                    return resValue;
                }

                // create dynamic value
                var dynValue = DynamicValue.Create(text);
                if (dynValue != null)
                {
                    return dynValue;
                }
            }

            var numValue = NumericValue.Create(text);
            return (ValueItem)numValue ?? StringValue.Create(text, projectItem);
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Empty when there is no value, otherwise display name, separator and value; the base
        /// display name is empty, so text built only from the base starts with the separator.
        /// </summary>
        public override string ToString()
        {
            if (Value == null)
            {
                return string.Empty;
            }
            return DisplayName + TypeSeparator + Value;
        }

        #endregion

        #region Static Helper

        /// <summary>
        /// True only when the separator starts at index 2 or later, so the prefix needs at least
        /// two characters: in 'Variable: X' it is found at 8, while 'A: X' has it at 1 and counts
        /// as untyped.
        /// </summary>
        protected static bool HasTypeInfo(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            return text.IndexOf(TypeSeparator, StringComparison.Ordinal) > 1;
        }

        /// <summary>
        /// Requires the text to start with the given prefix plus the separator. The substring
        /// begins one character early, at the separator's space, and Trim removes that space: for
        /// 'Variable: Speed' it starts at 8+2-1 = 9, giving ' Speed' and then 'Speed'. Fails when
        /// only whitespace follows.
        /// </summary>
        protected static bool CheckTypeInfo(string text, string typeInfo, out string value)
        {
            if (text.StartsWith(typeInfo + TypeSeparator))
            {
                value = text.Substring(typeInfo.Length + TypeSeparator.Length - 1).Trim();
                return !string.IsNullOrWhiteSpace(value);
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Splits at the first separator into a trimmed prefix and value. Text without a separator
        /// returns true, with the whole text as value and a null prefix. A separator at index 0, or
        /// one that ends the text, returns false. For 'Tag: X' the separator is at 3, so the value
        /// is taken from index 4 and trimmed to 'X', and the prefix is 'Tag'.
        /// </summary>
        protected static bool SplitTypedString(string text, out string typeInfo, out string value)
        {
            typeInfo = null;
            value = null;

            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            // search type separator
            int index = text.IndexOf(TypeSeparator, StringComparison.Ordinal);
            if (index < 0)
            {
                // handle as numeric value
                value = text;
                return true;
            }
            if (index < 1 || index >= text.Length - TypeSeparator.Length)
            {
                return false;
            }

            value = text.Substring(index + 1).Trim();
            typeInfo = text.Substring(0, index).Trim();

            return !string.IsNullOrWhiteSpace(value);
        }

        #endregion

        #region XML Serialize

        /// <summary>
        /// Creates an element named after TypeName inside the parent's document and stores Value
        /// with the invariant culture. The parent must belong to a document: an XmlDocument passed
        /// directly has no OwnerDocument and is rejected just like null.
        /// </summary>
        public virtual XmlElement WriteXml(XmlNode parentNode)
        {
            if(parentNode == null || parentNode.OwnerDocument == null)
            {
                throw new ArgumentNullException("parentNode");
            }

            var regTypeElem = parentNode.OwnerDocument.CreateElement(TypeName);
            parentNode.AppendChild(regTypeElem);

            // write value
            regTypeElem.SetAttribute("Value", Convert.ToString(Value, CultureInfo.InvariantCulture));

            return regTypeElem;
        }

        /// <summary>
        /// Only validates the node; subtypes call this and then read their own attributes.
        /// </summary>
        public virtual void ReadXml(XmlNode myNode)
        {
            if (myNode == null)
            {
                throw new ArgumentNullException("myNode");
            }
        }

        #endregion

        #region Interface ICloneable 

        /// <summary>
        /// The base returns null; VariableValue overrides it.
        /// </summary>
        public virtual ValueItem Clone()
        {
            return null;
        }

        #endregion

        #region Interface IEquatable

        /// <summary>
        /// Equal when both have the same runtime type and equal Value objects; GetHashCode hashes
        /// that same Value, so equal items share a hash code.
        /// </summary>
        public bool Equals(ValueItem other)
        {
            if (other == null)
            {
                return false;
            }

            if(ReferenceEquals(this, other))
            {
                return true;
            }

            return GetType().Equals(other.GetType()) && Equals(Value, other.Value); 
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }
            
            if(ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj.GetType().Equals(typeof(ValueItem)) && Equals((ValueItem) obj);
        }

        public override int GetHashCode()
        {
            return (Value == null) ? 0 : Value.GetHashCode();
        }

        #endregion
    }

    [ComVisible(false)]
    public class ValueItemEqualityComparer : IEqualityComparer<ValueItem>
    {
        #region Interface IEqualityComparer
        
        /// <summary>
        /// Two nulls are equal and a single null is not; otherwise the runtime types must match
        /// before the instances' own equality is asked.
        /// </summary>
        public bool Equals(ValueItem first, ValueItem second)
        {
            if (first == null)
            {
                return second == null;
            }

            if(second == null)
            {
                return false;
            }

            return first.GetType() == second.GetType() && first.Equals(second);
        }

        /// <summary>
        /// Uses the virtual GetHashCode, so a subtype such as VariableValue supplies its own
        /// combined hash.
        /// </summary>
        public int GetHashCode(ValueItem obj)
        {
            return (obj == null) ? 0 : obj.GetHashCode();
        }

        #endregion
    }

    [ComVisible(false)]
    public class VariableValue : ValueItem, IEquatable<VariableValue>
    {
        #region Constants

        public const string XmlTypeName = @"Variable";
        public const string DisplayTypeName = @"Variable";

        #endregion

        #region Members
        /// <summary>
        /// Both start at -1 and are only stored and returned by the properties below.
        /// </summary>
        private int _varSourceTagId = -1;
        private int _varSourceOpcUaId = -1;
        private string _name = string.Empty;
        
        /// <summary>
        /// Set by the Name setter from the object ID in the tag string; it stays null when there is
        /// no project, no ID or no matching pool item.
        /// </summary>
        private VariableItem _varItem;

        private BitFilter _bitFilter;
        public BitFilter BitFilter
        {
            // Created lazily with an empty filter string, so the getter does not return null.
            get { return _bitFilter ?? (_bitFilter = new BitFilter("")); }
        }
        #endregion

        #region Properties

        public override string DisplayName
        {
            get
            {
                return DisplayTypeName;
            }
        }
        public override string TypeName
        {
            get
            {
                return XmlTypeName;
            }
        }

        /// <summary>
        /// Project used to resolve names; without one, Name is stored and returned as plain text.
        /// </summary>
        JVProjectItem Project { get; set; }

        #endregion

        private VariableValue()
        {
        }

        public VariableValue(JVProjectItem projectItem)
        {
            Project = projectItem;
        }

        #region Static Creator

        public static VariableValue Create(string text, JVProjectItem projectItem)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            if (projectItem == null)
            {
                Trace.WriteLine("TagValue.Create -> No project!");
            }

            // Typed text takes the "Variable: " prefix, which is cut off; the selection dialog's
            // tag string comes without one.
            string value;
            // Any other type prefix returns null, so ValueItem.Create can go on to its next
            // parser.
            if (CheckTypeInfo(text, DisplayTypeName, out value))
            {
                text = value;
            }
            else if (HasTypeInfo(text))
            {
                return null;
            }

            // Project is assigned before Name in this initializer because the Name setter resolves
            // the variable only when a project is present.
            return new VariableValue
            {
                Project = projectItem,
                Name = text,
            };
        }

        #endregion

         #region Overrides of Object
        
        public override string ToString()
        {
            return DisplayName + TypeSeparator + Name;
        }

        #endregion

        #region Interface IEquatable

        public bool Equals(VariableValue other)
        {
            if (other == null)
            {
                return false;
            }

            if(ReferenceEquals(this, other))
            {
                return true;
            }

            // The base check already compares the type and Value, which is Name; Name is then
            // compared once more here.
            return base.Equals(other) && Equals(other.Name, Name);
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }

            if(ReferenceEquals(this, obj))
            {
                return true;
            }

            return Equals(obj as VariableValue);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the base hash, which is itself Name's hash, with Name's hash by
                // multiplying by 397 and XOR-ing; unchecked lets the product wrap instead of
                // throwing.
                return (base.GetHashCode() * 397) ^ (Name != null ? Name.GetHashCode() : 0);
            }
        }

        #endregion

        #region Properties

        public string Name
        {
            // With a project, the stored string holds a raw variable pointer. The getter finds the
            // pool item at that pointer and rewrites the string with the item's current object ID
            // and name, so the text follows later renames. A variable marked for deletion yields
            // an empty name, and when no item is found the stored string is returned unchanged.
            get 
            {
                if (Project == null)
                {
                    return _name;
                }
                string name = _name;
                CommunicationServiceUtils commUtils = CommunicationServiceUtils.Instance;
                System.IntPtr varPtr = new System.IntPtr(commUtils.GetVarPointerFromTagString(_name));
                VariableItem item = Model.Instance.GetObjectPool(Project).GetObjectPoolItemByRawPtr(varPtr) as VariableItem;
                if (item != null)
                {
                    name = commUtils.ReplaceVarPointerWithObjectIDAndName(_name, item.ObjectId, item.Name);
                    if (item.MarkedToDelete) name = "";
                }
                return name;
            }

            // Stores the text; with a project it then takes the bit filter from it. If the text
            // carries an object ID, the setter looks up the variable and swaps the ID and name for
            // the variable's raw pointer in the stored string. When the variable is missing, a
            // trace error is logged and the text is kept as given.
            protected set
            {
                _name = value;
                if (Project == null) return;
                CommunicationServiceUtils commUtils = CommunicationServiceUtils.Instance;
                BitFilter.Set(commUtils.GetBitFilterFromTagString(_name));
                uint objectID = commUtils.GetObjectIDFromTagString(_name);
                if (!CommunicationServiceUtils.IsNullID(objectID))
                {
                    ObjectPool objectPool = Model.Instance.GetObjectPool(Project);
                    _varItem = objectPool.GetObjectPoolItemById(objectID) as VariableItem;
                    if (_varItem != null)
                    {
                        _name = commUtils.ReplaceObjectIDAndNameWithVarPointer(_name, _varItem.RawObjectPtr);
                    }
                    else
                    {
                        Model.Instance.TraceEvent(JVTraceEventType.Error, 0, string.Format("Variable for AlarmService not found ({0})", _name));
                    }
                }
            }
        }

        public override object Value
        {
            get 
            {
                return Name;
            }
        }

        public int VarSourceTagId
        {
            get { return _varSourceTagId; }
            set { _varSourceTagId = value; }
        }

        public int VarSourceOpcUaId
        {
            get { return _varSourceOpcUaId; }
            set { _varSourceOpcUaId = value; }
        }

        public VariableItem VariableItem
        {
            get { return _varItem; }
        }

        public override bool IsStaticValue
        {
            get { return false; }
        }

        #endregion

        #region Serializing

        public override void ReadXml(XmlNode myNode)
        {
            base.ReadXml(myNode);
            var myElem = myNode as XmlElement;
            if(myElem == null)
            {
                throw new InvalidCastException("XmlNode to XmlElement!"); // should never happen                 
            }
            
            // Name is set before the BitFilter attribute because the Name setter also sets the
            // filter from the tag string, and an explicit attribute then replaces it. Blank
            // attributes leave the current values.
            var name = myElem.GetAttribute("Name", myElem.NamespaceURI);
            if (!string.IsNullOrWhiteSpace(name))
            {
                Name = name;
            }

            var attr = myElem.GetAttribute("BitFilter", myElem.NamespaceURI);
            if (!string.IsNullOrWhiteSpace(attr))
            {
                BitFilter.Set(attr);
            }
        }

        public override XmlElement WriteXml(XmlNode parentNode)
        {
            var regTypeElem = base.WriteXml(parentNode);
            if (regTypeElem == null)
            {
                return null;
            }
            // Name is written through its getter, so the file gets the object ID and name form,
            // not the raw pointer. The bit filter is written only for a resolved variable that is
            // not marked for deletion and whose filter is non-empty.
            regTypeElem.SetAttribute("Name", Name);
            if ( _varItem!=null && !_varItem.MarkedToDelete && BitFilter!=null && !string.IsNullOrEmpty(BitFilter.RawValue))
                regTypeElem.SetAttribute("BitFilter", BitFilter.RawValue);
            return regTypeElem;
        }
        #endregion

        #region Interface ICloneable 

        /// <summary>
        /// Re-parses the current name through Create with the same project, so the copy resolves
        /// its variable again; a blank name gives null.
        /// </summary>
        public override ValueItem Clone()
        {
            return Create(Name, Project);
        }

        #endregion
    }
}
