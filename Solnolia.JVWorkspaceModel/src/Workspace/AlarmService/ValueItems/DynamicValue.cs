/*
 * Wraps a value of a type listed in DynamicTypes, which holds ActiveEventDynamic, as an alarm
 * ValueItem. A value arrives from text through Create, from an enum member through
 * CreateActiveEventDynamic, or from XML through ReadXml. In both text paths, the type name is
 * matched against the display name or description of each registered type, and
 * JVConvert.ChangeType converts the value text, with null meaning failure. Display names and type
 * names are computed on first use and cached in the private fields.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Extensions;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems
{
    public class DynamicValue : ValueItem, IEquatable<DynamicValue>
    {
        internal const string XmlTypeName = @"Dynamic";
        private string _valueDisplayName;
        private string _valueTypeDisplayName;

        private string _valueTypeName;

        /// <summary>
        /// Registry of the types a dynamic value may hold; GetValueType(string) searches it in
        /// order.
        /// </summary>
        internal static Type[] DynamicTypes { get; set; } =
        {
            typeof (ActiveEventDynamic)
        };

        public override string TypeName => XmlTypeName;

        public override string ToString()
        {
            return GetValueDisplayName();
        }

        /// <summary>
        /// Returns null instead of throwing when the text is blank, cannot be split into type and
        /// value parts, names an unregistered type, or does not convert.
        /// </summary>
        internal static DynamicValue Create(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            string valueString;
            string valueType;
            if (!SplitTypedString(text, out valueType, out valueString))
            {
                return null;

            }
            var type = GetValueType(valueType);
            if (type == null)
            {
                return null;
            }
            var val = JVConvert.ChangeType(valueString, type);
            if (val == null)
            {
                return null;
            }
            return new DynamicValue { DynValue = val };
        }

        private static Type GetValueType(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            foreach (var dynType in DynamicTypes)
            {
                // Both the display name and the description are accepted, ignoring case, so text
                // written in either form resolves; WriteXml writes the description form.
                if (string.Equals(text, dynType.ToDisplayName(), StringComparison.OrdinalIgnoreCase))
                {
                    return dynType;
                }
                if (string.Equals(text, dynType.ToDescription(), StringComparison.OrdinalIgnoreCase))
                {
                    return dynType;
                }
            }
            return null;
        }


        public static DynamicValue CreateActiveEventDynamic(ActiveEventDynamic dynamic)
        {
            // NotSet produces null, so this factory never builds a DynamicValue that holds that
            // member.
            return dynamic == ActiveEventDynamic.NotSet ? null : new DynamicValue {DynValue = dynamic};
        }

        public string GetValueDisplayName()
        {
            // Built once from the type display name, TypeSeparator and the value's display name,
            // then reused on later calls.
            if (string.IsNullOrWhiteSpace(_valueDisplayName))
            {
                _valueDisplayName = GetValueTypeDisplayName() + TypeSeparator + DynValue.ToDisplayName();
            }
            return _valueDisplayName;
        }

        public string GetValueTypeDisplayName()
        {
            if (string.IsNullOrWhiteSpace(_valueTypeDisplayName))
            {
                _valueTypeDisplayName = GetValueType().ToDisplayName();
            }
            return _valueTypeDisplayName;
        }
        public string GetValueTypeName()
        {
            if (string.IsNullOrWhiteSpace(_valueTypeName))
            {
                _valueTypeName = GetValueType().ToDescription();
            }
            return _valueTypeName;
        }

        /// <summary>
        /// Reads the runtime type of DynValue, so DynValue has to be set before this method or the
        /// name getters are called.
        /// </summary>
        public Type GetValueType()
        {
            return DynValue.GetType();
        }


        public object DynValue { get; set; }


        public override object Value => DynValue;

        public override bool IsStaticValue => true;

        public override XmlElement WriteXml(XmlNode parentNode)
        {
            var result = base.WriteXml(parentNode);
            // Adds the description form of the type name to the element the base class writes.
            result.SetAttribute(@"Type", GetValueTypeName());
            return result;
        }

        public override void ReadXml(XmlNode myNode)
        {
            base.ReadXml(myNode);
            var element = myNode as XmlElement;
            // Unlike Create, reading fails loudly: a non-element node, a missing or unknown Type
            // attribute, or a Value that cannot be converted each throws.
            if(! (myNode is XmlElement))
            {
                throw new InvalidCastException(@"XmlNode to XmlElement!");
            }
            var typeName = element.GetAttribute(@"Type");
            if (string.IsNullOrWhiteSpace(typeName))
            {
                throw new System.Security.XmlSyntaxException(@"Missing attribute 'Type'");
            }
            var valueType = GetValueType(typeName);
            if (valueType == null)
            {
                throw new ApplicationException(@"cannot get type from Name: " + typeName);
            }
            var valueString = element.GetAttribute(@"Value");
            DynValue = JVConvert.ChangeType(valueString, valueType);
            if (DynValue == null)
            {
                throw new ApplicationException(@"cannot convert " + valueString + @" to Type: " + typeName);
            }

        }

        public override ValueItem Clone()
        {
            // Only DynValue is carried over; the copy rebuilds the cached name strings lazily.
            return new DynamicValue { DynValue = Value };
        }

        public bool Equals(DynamicValue other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Equal only when the base parts match and the held values are equal by object.Equals,
            // as two boxed equal enum members are.
            return base.Equals(other) && Equals(other.DynValue, DynValue);
        }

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
            return Equals(obj as DynamicValue);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the base hash with the value's hash, using 0 for a null value, in line
                // with Equals.
                return (base.GetHashCode() * 397) ^ (DynValue != null ? DynValue.GetHashCode() : 0);
            }
        }
    }
}
