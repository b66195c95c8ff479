/*
 * Holds one typed number or boolean for the alarm service and moves it between text, XML and
 * comparisons. Create turns a string into a value, either by the type named in the text or, when
 * no type is given, by the fixed order of guesses in TryParse. The boxed result lives in
 * NumericVal, and ValueType reads the kind back from that object's exact runtime type. The typed
 * accessors, equality and CompareValueTo all branch on ValueType, and WriteXml records the runtime
 * type name so that ReadXml can rebuild the same boxed type.
 */
namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Xml;

    using Solnolia.Common.Contracts.Conversion;

    [ComVisible(false)]
    public class NumericValue :
        ValueItem,
        IEquatable<NumericValue>
    {
        /// <summary>
        /// The name this kind reports through TypeName.
        /// </summary>
        internal const string XmlTypeName = "Numeric";

        public override string DisplayName
        {
            // Uses the enum member name of the current kind, for example "Int" for a boxed int, or
            // "None" when no value is held.
            get { return ValueType.ToString(); }
        }

        public override string TypeName
        {
            get { return XmlTypeName; }
        }

        public override string ToString()
        {
            Debug.Assert(NumericVal != null, "NumericVal != null");
            // Joins the kind, the separator and the boxed value, so a boxed int 5 becomes "Int",
            // the separator, then "5".
            return ValueType + TypeSeparator + Value;
        }

        internal static NumericValue Create(string text)
        {
            // Blank text gives null rather than an empty item, so callers must handle a null
            // result.
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            string value;
            string type;
            // SplitTypedString splits the text into an optional type part and a value part; text
            // it cannot split is rejected.
            if (!SplitTypedString(text, out type, out value))
            {
                return null;
            }

            var ret = new NumericValue();
            // With no type part, the kind is guessed from the value text alone.
            if (string.IsNullOrWhiteSpace(type))
            {
                if (!ret.TryParse(value))
                {
                    return null;
                }
                return ret;
            }

            // Type names are matched against the enum names ignoring case, so "int" and "INT" both
            // select Int32.
            if (string.Equals(type, ValueType.Bool.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                ret.NumericVal = value.ConvertTo<bool>();
            }
            else if (string.Equals(type, ValueType.UInt.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                ret.NumericVal = value.ConvertTo<UInt32>();
            }
            else if (string.Equals(type, ValueType.Int.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                ret.NumericVal = value.ConvertTo<Int32>();
            }
            else if (string.Equals(type, ValueType.Float.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                ret.NumericVal = value.ConvertTo<float>();
            }
            else if (string.Equals(type, ValueType.Double.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                ret.NumericVal = value.ConvertTo<double>();
            }
            // A type name matching none of the five kinds leaves NumericVal null, which becomes a
            // null result here.
            return ret.NumericVal != null ? ret : null;
        }

        /// <summary>
        ///  1. Try parsing as uint
        ///  2. Try parsing as int
        ///  3. Try parsing as float
        ///  4. Try parsing as double
        ///  5. Try parsing as bool (last to not interfere with int!)
        /// </summary>
        private bool TryParse(string value)
        {
            uint uintRes;
            // The order decides the kind. "7" becomes uint; "-7" fails uint and becomes int; "2.5"
            // fails both integer parses and becomes float. No format provider is passed, so these
            // parses use the current culture.
            if (uint.TryParse(value, out uintRes))
            {
                this.NumericVal = uintRes;
                return true;
            }

            int intRes;
            if (int.TryParse(value, out intRes))
            {
                this.NumericVal = intRes;
                return true;
            }

            float floatRes;
            // Because float is tried first, any text that float accepts is stored as float, and
            // double only gets text that float rejects.
            if (float.TryParse(value, out floatRes))
            {
                this.NumericVal = floatRes;
                return true;
            }

            double doubleRes;
            if (double.TryParse(value, out doubleRes))
            {
                this.NumericVal = doubleRes;
                return true;
            }

            bool boolRes;
            if (JVConvert.ToBool(value, out boolRes))
            {
                this.NumericVal = boolRes;
                return true;
            }

            return false;
        }

        public ValueType ValueType
        {
            get
            {
                // Compares the exact runtime type, so a null value or any other boxed type gives
                // None. An example is a System.Int64 restored by ReadXml.
                if (this.NumericVal != null)
                {
                    if (typeof(bool).Equals(this.NumericVal.GetType()))
                    {
                        return ValueType.Bool;
                    }
                    if (typeof(uint).Equals(this.NumericVal.GetType()))
                    {
                        return ValueType.UInt;
                    }
                    if (typeof(int).Equals(this.NumericVal.GetType()))
                    {
                        return ValueType.Int;
                    }
                    if (typeof(float).Equals(this.NumericVal.GetType()))
                    {
                        return ValueType.Float;
                    }
                    if (typeof(double).Equals(this.NumericVal.GetType()))
                    {
                        return ValueType.Double;
                    }
                }
                return ValueType.None;
            }
        }
        /// <summary>
        /// The boxed bool, uint, int, float or double. It is private, so only Create, TryParse,
        /// ReadXml and Clone set it.
        /// </summary>
        private object NumericVal { get; set; }
        public override object Value { get { return this.NumericVal; } }
        public override bool IsStaticValue { get { return true; } }

        public override XmlElement WriteXml(XmlNode parentNode)
        {
            Debug.Assert(this.Value != null, "this.Value is invalid!");
            var myNode = base.WriteXml(parentNode);
            // Stores the full runtime type name, such as System.Int32, beside the base output;
            // ReadXml needs this name to restore the exact type.
            myNode.SetAttribute("Type", this.Value.GetType().FullName);
            return myNode;
        }
        
        public override void ReadXml(XmlNode myNode)
        {
            base.ReadXml(myNode);

            // Without attributes the value stays as it was before the call.
            if (myNode.Attributes != null)
            {
                // Converts the Value attribute with invariant culture, so the text does not depend
                // on the machine's locale. Type.GetType is asked to throw on an unknown name and
                // to match case exactly.
                this.NumericVal = Convert.ChangeType(
                    myNode.Attributes["Value"].Value,
                    Type.GetType(myNode.Attributes["Type"].Value, true, false),
                    CultureInfo.InvariantCulture);
            }
        }

        public override ValueItem Clone()
        {
            // Boxed primitives cannot be changed in place, so sharing the box still gives an
            // independent copy.
            return new NumericValue { NumericVal = this.NumericVal };
        }

        public bool Equals(NumericValue other)
        {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            // object.Equals on boxed values also compares runtime types, so a boxed int 1 and a
            // boxed uint 1 are not equal, even though CompareValueTo returns 0 for them.
            return object.Equals(other.NumericVal, this.NumericVal);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            if (ReferenceEquals(this, obj)) { return true; }
            // Requires the exact type, so an instance of a derived class is never equal to a
            // NumericValue.
            if (obj.GetType() != typeof(NumericValue)) { return false; }
            return Equals((NumericValue)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the boxed value, which matches Equals; an empty item hashes to 0.
            return NumericVal == null ? 0 : NumericVal.GetHashCode();
        }

        /// <summary>
        /// Each accessor returns the stored value only when the kind matches, and otherwise a fixed
        /// fallback of false, 0 or -1. CompareValueTo checks ValueType before calling them, so it
        /// never sees these fallbacks.
        /// </summary>
        public bool BoolValue { get { return this.ValueType == ValueType.Bool && this.NumericVal.ConvertTo<bool>(); } }
        public uint UIntValue { get { return this.ValueType == ValueType.UInt ? this.NumericVal.ConvertTo<uint>() : 0; } }
        public int IntValue { get { return this.ValueType == ValueType.Int ? this.NumericVal.ConvertTo<int>() : -1; } }
        public float FloatValue { get { return this.ValueType == ValueType.Float ? this.NumericVal.ConvertTo<float>() : -1; } }
        public double DoubleValue { get { return this.ValueType == ValueType.Double ? this.NumericVal.ConvertTo<double>() : -1; } }

        /// <summary>
        /// Returns the sign of this value minus the other across mixed kinds. It returns 0 when
        /// other is null, when either side is not static or has kind None, and when a numeric value
        /// on this side meets a Bool.
        /// </summary>
        public int CompareValueTo(NumericValue other)
        {
            if (null == other)
            { return 0; }
            if (!this.IsStaticValue || !other.IsStaticValue)
            { return 0; }
            switch (this.ValueType)
            {
                case ValueType.Bool:
                    switch (other.ValueType)
                    {
                        case ValueType.None:
                            break;
                        case ValueType.Bool:
                            return this.BoolValue.CompareTo(other.BoolValue);
                        case ValueType.Int:
                            return this.BoolValue.CompareTo(other.IntValue != 0);
                        case ValueType.UInt:
                            return this.BoolValue.CompareTo(other.UIntValue != 0);
                        case ValueType.Float:
                            // A float counts as true only when its magnitude exceeds 0.1. So true
                            // against 0.05 compares true with false and returns 1.
                            return this.BoolValue.CompareTo(Math.Abs(other.FloatValue) > 0.1);
                        case ValueType.Double:
                            return this.BoolValue.CompareTo(Math.Abs(other.DoubleValue) > 0.1);
                    }
                    break;
                case ValueType.Int:
                    switch (other.ValueType)
                    {
                        case ValueType.None:
                        case ValueType.Bool:
                            break;
                        case ValueType.Int:
                            return this.IntValue.CompareTo(other.IntValue);
                        case ValueType.UInt:
                            // Widening to long keeps both ranges exact. For example, -1 against
                            // 4000000000 compares -1L with 4000000000L and returns a negative
                            // number.
                            return ((long)this.IntValue).CompareTo(other.UIntValue);
                        case ValueType.Float:
                            // Integers are compared as double, which holds every int and uint
                            // exactly.
                            return ((double)this.IntValue).CompareTo(other.FloatValue);
                        case ValueType.Double:
                            return ((double)this.IntValue).CompareTo(other.DoubleValue);
                    }
                    break;
                case ValueType.UInt:
                    switch (other.ValueType)
                    {
                        case ValueType.None:
                        case ValueType.Bool:
                            break;
                        case ValueType.Int:
                            return ((long)this.UIntValue).CompareTo(other.IntValue);
                        case ValueType.UInt:
                            return this.UIntValue.CompareTo(other.UIntValue);
                        case ValueType.Float:
                            return ((double)this.UIntValue).CompareTo(other.FloatValue);
                        case ValueType.Double:
                            return ((double)this.UIntValue).CompareTo(other.DoubleValue);
                    }
                    break;
                case ValueType.Float:
                    switch (other.ValueType)
                    {
                        case ValueType.None:
                        case ValueType.Bool:
                            break;
                        case ValueType.Int:
                            return this.FloatValue.CompareTo(other.IntValue);
                        case ValueType.UInt:
                            return this.FloatValue.CompareTo(other.UIntValue);
                        case ValueType.Float:
                            return this.FloatValue.CompareTo(other.FloatValue);
                        case ValueType.Double:
                            return ((double)this.FloatValue).CompareTo(other.DoubleValue);
                    }
                    break;
                case ValueType.Double:
                    switch (other.ValueType)
                    {
                        case ValueType.None:
                        case ValueType.Bool:
                            break;
                        case ValueType.Int:
                            return this.DoubleValue.CompareTo(other.IntValue);
                        case ValueType.UInt:
                            return this.DoubleValue.CompareTo(other.UIntValue);
                        case ValueType.Float:
                            return this.DoubleValue.CompareTo(other.FloatValue);
                        case ValueType.Double:
                            return this.DoubleValue.CompareTo(other.DoubleValue);
                    }
                    break;
                case ValueType.None:
                    break;
            }
            // Any pair of kinds not handled above counts as equal.
            return 0;
        }
    }
}
