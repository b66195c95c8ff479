using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;

namespace Solnolia.Common.Contracts.Conversion
{
    /// <summary>
    /// Conversions between the text stored in project files and the values the program works with.
    /// Numbers are read and written with the invariant culture. The number readers never throw:
    /// null, empty or unreadable input gives the default value (0, or the one passed in).
    /// </summary>
    public static class JVConvert
    {
        /// <summary>Stands for "no lower limit" in compiled min/max values.</summary>
        public const float MIN_FLOAT = float.MinValue;

        /// <summary>Stands for "no upper limit" in compiled min/max values.</summary>
        public const float MAX_FLOAT = float.MaxValue;

        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        #region Number parsing

        /// <summary>
        /// Reads decimal, "0x" hex and, failing both, floating point text; a bool counts as 1 or 0.
        /// </summary>
        private static bool TryGetLong(object value, out long result)
        {
            result = 0;
            if (value == null || value is DBNull)
                return false;

            if (value is bool b)
            {
                result = b ? 1 : 0;
                return true;
            }

            if (value is string || value is char[])
            {
                string s = value as string ?? new string((char[])value);
                s = s.Trim();
                if (s.Length == 0)
                    return false;

                if (long.TryParse(s, NumberStyles.Integer, Inv, out result))
                    return true;

                if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                    && ulong.TryParse(s.Substring(2), NumberStyles.AllowHexSpecifier, Inv, out ulong hex))
                {
                    result = unchecked((long)hex);
                    return true;
                }

                if (double.TryParse(s, NumberStyles.Float, Inv, out double d) && d >= long.MinValue && d <= long.MaxValue)
                {
                    result = (long)Math.Round(d);
                    return true;
                }

                if (bool.TryParse(s, out b))
                {
                    result = b ? 1 : 0;
                    return true;
                }
                return false;
            }

            try
            {
                if (value is float || value is double || value is decimal)
                {
                    result = (long)Math.Round(Convert.ToDouble(value, Inv));
                    return true;
                }
                if (value is ulong ul)
                {
                    result = unchecked((long)ul);
                    return true;
                }
                if (value is IntPtr ptr)
                {
                    result = ptr.ToInt64();
                    return true;
                }
                if (value is IConvertible)
                {
                    result = Convert.ToInt64(value, Inv);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private static bool TryGetDouble(object value, out double result)
        {
            result = 0;
            if (value == null || value is DBNull)
                return false;

            if (value is string s)
            {
                s = s.Trim();
                if (s.Length == 0)
                    return false;
                if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, Inv, out result))
                    return true;
                if (TryGetLong(s, out long l))
                {
                    result = l;
                    return true;
                }
                return false;
            }

            if (value is bool b)
            {
                result = b ? 1 : 0;
                return true;
            }

            try
            {
                if (value is IConvertible)
                {
                    result = Convert.ToDouble(value, Inv);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        #endregion

        #region Integer types

        public static int toInt(this object value)
        {
            return toInt(value, 0);
        }

        public static int toInt(this object value, int defaultValue)
        {
            return TryGetLong(value, out long l) ? unchecked((int)l) : defaultValue;
        }

        public static short toInt16(this object value)
        {
            return toInt16(value, 0);
        }

        public static short toInt16(this object value, short defaultValue)
        {
            return TryGetLong(value, out long l) ? unchecked((short)l) : defaultValue;
        }

        /// <summary>Unreadable input gives UInt32.MaxValue, the "no id" value of the callers.</summary>
        public static uint ToUInt(this object value)
        {
            return ToUInt(value, uint.MaxValue);
        }

        public static uint ToUInt(this object value, uint defaultValue)
        {
            return TryGetLong(value, out long l) ? unchecked((uint)l) : defaultValue;
        }

        public static ushort ToUShort(this object value)
        {
            return ToUShort(value, 0);
        }

        public static ushort ToUShort(this object value, ushort defaultValue)
        {
            return TryGetLong(value, out long l) ? unchecked((ushort)l) : defaultValue;
        }

        public static uint toDWord(this object value)
        {
            return toDWord(value, 0);
        }

        public static uint toDWord(this object value, uint defaultValue)
        {
            return TryGetLong(value, out long l) ? unchecked((uint)l) : defaultValue;
        }

        /// <summary>
        /// Reads hex text with or without a leading "0x", for example "0x0041" gives 0x41. Throws
        /// a FormatException for anything else.
        /// </summary>
        public static uint HexStr2DWord(string hexValue)
        {
            string s = (hexValue ?? "").Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                s = s.Substring(2);
            return uint.Parse(s, NumberStyles.AllowHexSpecifier, Inv);
        }

        /// <summary>The Win32 MAKELONG: low word in bits 0-15, high word in bits 16-31.</summary>
        public static int MakeLong(int low, int high)
        {
            return unchecked((int)(((uint)low & 0xFFFF) | (((uint)high & 0xFFFF) << 16)));
        }

        #endregion

        #region Floating point types

        public static double toDouble(this object value)
        {
            return toDouble(value, 0.0);
        }

        public static double toDouble(this object value, double defaultValue)
        {
            return TryGetDouble(value, out double d) ? d : defaultValue;
        }

        public static float toFloat(this object value)
        {
            return toFloat(value, 0.0f);
        }

        public static float toFloat(this object value, float defaultValue)
        {
            return TryGetDouble(value, out double d) ? (float)d : defaultValue;
        }

        public static decimal toDecimal(this object value)
        {
            if (value is string s && decimal.TryParse(s.Trim(), NumberStyles.Number, Inv, out decimal m))
                return m;
            return TryGetDouble(value, out double d) ? (decimal)d : 0m;
        }

        #endregion

        #region Bool

        public static bool toBool(this object value)
        {
            return toBool(value, false);
        }

        /// <summary>
        /// Reads "true"/"false" in any letter case and numbers (non-zero is true).
        /// </summary>
        public static bool toBool(this object value, bool defaultValue)
        {
            return ToBool(value, out bool result) ? result : defaultValue;
        }

        /// <summary>Returns false, with result false, when the value is not a bool or a number.</summary>
        public static bool ToBool(this object value, out bool result)
        {
            result = false;
            if (value == null || value is DBNull)
                return false;
            if (value is bool b)
            {
                result = b;
                return true;
            }
            if (value is string s)
            {
                s = s.Trim();
                if (bool.TryParse(s, out result))
                    return true;
            }
            if (TryGetDouble(value, out double d))
            {
                result = d != 0;
                return true;
            }
            return false;
        }

        /// <summary>"1" for true and "0" for false, the way flags are written to files.</summary>
        public static string ToIntegerString(this bool value)
        {
            return value ? "1" : "0";
        }

        /// <summary>1 for true and 0 for false.</summary>
        public static int ToIntegerValue(this bool value)
        {
            return value ? 1 : 0;
        }

        #endregion

        #region String

        /// <summary>Null gives "", numbers are written with the invariant culture.</summary>
        public static string toString(this object value)
        {
            if (value == null || value is DBNull)
                return "";
            if (value is IFormattable formattable)
                return formattable.ToString(null, Inv);
            return value.ToString();
        }

        /// <summary>Joins the entries with ',' as FromStringToList reads them.</summary>
        public static string toString(this List<string> list)
        {
            return list == null ? "" : string.Join(",", list);
        }

        /// <summary>Splits comma (or semicolon) separated text into trimmed, non-empty entries.</summary>
        public static List<string> FromStringToList(this object value)
        {
            return toString(value).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                                  .Select(s => s.Trim())
                                  .Where(s => s.Length > 0)
                                  .ToList();
        }

        #endregion

        #region Guid and Color

        public static Guid toGuid(this object value)
        {
            if (value is Guid g)
                return g;
            return Guid.TryParse(toString(value).Trim(), out g) ? g : Guid.Empty;
        }

        /// <summary>
        /// Reads the forms JetColor reads ("RGB(r,g,b)", "#RRGGBB", a number with red in the low
        /// byte); empty text gives black. Other text throws.
        /// </summary>
        public static System.Drawing.Color toColor(this object value)
        {
            if (value is System.Drawing.Color c)
                return c;
            string s = toString(value).Trim();
            if (s.Length == 0)
                return System.Drawing.Color.FromArgb(0, 0, 0);
            return new JetColor(s).GetColor();
        }

        /// <summary>The Win32 COLORREF of the colour (red in the low byte).</summary>
        public static int toColorRef(this System.Drawing.Color color)
        {
            return JetColor.ToColorRef(color);
        }

        #endregion

        #region Checks

        public static bool IsNumeric(this string value)
        {
            return value != null && double.TryParse(value.Trim(), NumberStyles.Float, Inv, out _);
        }

        public static bool CanConvertToInt(this string value)
        {
            if (value == null)
                return false;
            string s = value.Trim();
            return int.TryParse(s, NumberStyles.Integer, Inv, out _)
                   || (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                       && uint.TryParse(s.Substring(2), NumberStyles.AllowHexSpecifier, Inv, out _));
        }

        public static bool CanConvertToDWord(this string value)
        {
            if (value == null)
                return false;
            string s = value.Trim();
            return uint.TryParse(s, NumberStyles.Integer, Inv, out _)
                   || (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                       && uint.TryParse(s.Substring(2), NumberStyles.AllowHexSpecifier, Inv, out _));
        }

        public static bool CanConvertToDouble(this string value)
        {
            return IsNumeric(value);
        }

        public static bool CanConvertToFloat(this string value)
        {
            return value != null && float.TryParse(value.Trim(), NumberStyles.Float, Inv, out _);
        }

        public static bool CanConvertToBool(this string value)
        {
            return ToBool(value, out _);
        }

        /// <summary>Four dot-separated numbers from 0 to 255.</summary>
        public static bool IsValidIPAdtress(this string value)
        {
            if (value == null)
                return false;
            string[] parts = value.Trim().Split('.');
            return parts.Length == 4
                   && parts.All(p => p.Length > 0 && p.Length <= 3 && p.All(char.IsDigit) && int.Parse(p, Inv) <= 255);
        }

        /// <summary>A letter or '_' followed by letters, digits or '_'.</summary>
        public static bool IsValidIdentifier(this string value)
        {
            return value != null && Regex.IsMatch(value, @"^[A-Za-z_][A-Za-z0-9_]*\z");
        }

        /// <summary>
        /// An OP variable is named by its object id after '@', for example "@17"; the id is
        /// returned in rid.
        /// </summary>
        public static bool IsOPVarIdentifier(this string value, ref int rid)
        {
            if (value == null)
                return false;
            string s = value.Trim();
            if (s.Length < 2 || s[0] != '@')
                return false;
            if (!uint.TryParse(s.Substring(1), NumberStyles.None, Inv, out uint id))
                return false;
            rid = unchecked((int)id);
            return true;
        }

        #endregion

        #region Object classes

        /// <summary>
        /// The "Class" attribute of objects in the object pool files: "C" and the type name, except
        /// for the types whose class keeps an older name.
        /// </summary>
        private static readonly Dictionary<ObjectType, string> ClassNames = new Dictionary<ObjectType, string>
        {
            { ObjectType.Text, "COutputText" },
            { ObjectType.Button, "CSimpleButton" },
            { ObjectType.Edit, "CInputText" },
            { ObjectType.Container, "CGroup" },
            { ObjectType.Grid, "CGridControl" },
        };

        /// <summary>Further class names that are read as a type but never written.</summary>
        private static readonly Dictionary<string, ObjectType> OtherClassNames = new Dictionary<string, ObjectType>(StringComparer.OrdinalIgnoreCase)
        {
            { "CPolyLine", ObjectType.Line },
            { "CText", ObjectType.Text },
            { "COutputNumber", ObjectType.Text },
            { "CInputNumber", ObjectType.Edit },
            { "CERTGrid", ObjectType.Grid },
        };

        public static string GetClassNameFromType(ObjectType type)
        {
            if (ClassNames.TryGetValue(type, out string className))
                return className;
            // The first name declared for the value; later names are other spellings of it.
            var field = typeof(ObjectType).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                                          .FirstOrDefault(f => (ObjectType)f.GetValue(null) == type);
            return "C" + (field != null ? field.Name : type.ToString());
        }

        /// <summary>The type of a class name, in any letter case; Unknown when no type has that class.</summary>
        public static ObjectType GetTypeFromClass(string className)
        {
            if (string.IsNullOrEmpty(className))
                return ObjectType.Unknown;
            return ClassTypes.Value.TryGetValue(className, out ObjectType type) ? type : ObjectType.Unknown;
        }

        private static readonly Lazy<Dictionary<string, ObjectType>> ClassTypes = new Lazy<Dictionary<string, ObjectType>>(() =>
        {
            var classTypes = new Dictionary<string, ObjectType>(OtherClassNames, StringComparer.OrdinalIgnoreCase);
            foreach (ObjectType value in System.Enum.GetValues(typeof(ObjectType)))
                classTypes[GetClassNameFromType(value)] = value;
            return classTypes;
        });

        #endregion

        #region Enums and general conversion

        /// <summary>The Description or EnumDescription text of the value, else its name.</summary>
        public static string ToEnumDescription(this System.Enum value)
        {
            return value.ToDescription();
        }

        public static string GetEnumDescription(this System.Enum value)
        {
            return value.ToDescription();
        }

        /// <summary>The text of a Jet32 data type: its description where it has one, else its name.</summary>
        public static string Jet32DataTypeToString(this Jet32DataTypes type)
        {
            return type.ToDescription();
        }

        public static T GetEnumFromString<T>(string value) where T : struct
        {
            return (T)System.Enum.Parse(typeof(T), value.Trim(), true);
        }

        /// <summary>
        /// Converts to the given type: enums by name or number, bools and numbers as the readers
        /// above. Returns null when the value does not convert.
        /// </summary>
        public static object ChangeType(object value, Type type)
        {
            if (type == null)
                return null;
            if (value != null && type.IsInstanceOfType(value))
                return value;
            try
            {
                Type target = Nullable.GetUnderlyingType(type) ?? type;
                if (target.IsEnum)
                {
                    if (value is string s)
                    {
                        s = s.Trim();
                        if (s.Length == 0)
                            return null;
                        return System.Enum.Parse(target, s, true);
                    }
                    return TryGetLong(value, out long l) ? System.Enum.ToObject(target, l) : null;
                }
                if (target == typeof(bool))
                    return ToBool(value, out bool b) ? (object)b : null;
                if (target == typeof(string))
                    return toString(value);
                if (target == typeof(Guid))
                    return value is string gs && Guid.TryParse(gs, out Guid g) ? (object)g : null;
                if (value == null)
                    return null;
                if (value is string str)
                {
                    str = str.Trim();
                    if (target == typeof(float) || target == typeof(double) || target == typeof(decimal))
                        return Convert.ChangeType(double.Parse(str, NumberStyles.Float, Inv), target, Inv);
                    if (TryGetLong(str, out long l) && target.IsPrimitive)
                        return Convert.ChangeType(l, target, Inv);
                    return TypeDescriptor.GetConverter(target).ConvertFromInvariantString(str);
                }
                if (value is bool vb && target.IsPrimitive)
                    return Convert.ChangeType(vb ? 1 : 0, target, Inv);
                return Convert.ChangeType(value, target, Inv);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool TryConvertTo<T>(this object value, out T result)
        {
            object converted = ChangeType(value, typeof(T));
            if (converted is T t)
            {
                result = t;
                return true;
            }
            result = default;
            return false;
        }

        public static T ConvertTo<T>(this object value)
        {
            return ConvertTo(value, default(T));
        }

        public static T ConvertTo<T>(this object value, T defaultValue)
        {
            return TryConvertTo(value, out T result) ? result : defaultValue;
        }

        #endregion
    }
}
