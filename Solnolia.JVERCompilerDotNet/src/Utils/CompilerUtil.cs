/*
 * Maps type names taken from source text to the compiler's enums and to STX declaration formats,
 * matching names case-insensitively. A null name throws on ToLower.
 */
using Solnolia.JVERCompilerDotNet.Items;

namespace Solnolia.JVERCompilerDotNet.Utils
{
    public class CompilerUtil
    {
        /// <summary>
        /// Names not listed return Unknown instead of failing. Some spellings differ from the enum
        /// names: "char" maps to character, "variable" to OPVariable and "refpoint" to
        /// ReferencePoint.
        /// </summary>
        public static CompilerValueType GetTypeFromString(string sType)
        {
            switch (sType.ToLower())
            {
                case "any": return CompilerValueType.Any;
                case "bool": return CompilerValueType.Bool;
                case "int": return CompilerValueType.Int;
                case "float": return CompilerValueType.Float;
                case "string": return CompilerValueType.String;
                case "void": return CompilerValueType.Void;
                case "short": return CompilerValueType.Short;
                case "long": return CompilerValueType.Long;
                case "dword": return CompilerValueType.DWord;
                case "word": return CompilerValueType.Word;
                case "double": return CompilerValueType.Double;
                case "byte": return CompilerValueType.Byte;
                case "char": return CompilerValueType.character;
                case "ipaddress": return CompilerValueType.IPAdress;
                case "property": return CompilerValueType.Property;
                case "tag": return CompilerValueType.Tag;
                case "variable": return CompilerValueType.OPVariable;
                case "empty": return CompilerValueType.Empty;
                case "resource": return CompilerValueType.Resource;
                case "mask": return CompilerValueType.Mask;
                case "stxvartype": return CompilerValueType.STXVarType;
                case "direction": return CompilerValueType.Direction;
                case "displaytype": return CompilerValueType.DisplayType;
                case "objectid": return CompilerValueType.ObjectID;
                case "refpoint": return CompilerValueType.ReferencePoint;
                default: return CompilerValueType.Unknown;
            }
        }

        /// <summary>
        /// "int", "integer" and "long" all map to the long type. "const ref string" only matches
        /// with single spaces between its words.
        /// </summary>
        public static STXVarType GetSTXVarType(string sType)
        {
            switch (sType.ToLower())
            {
                case "int":
                case "integer":
                case "long":
                    return STXVarType.STXTypeLong;
                case "string":
                case "const ref string":
                    return STXVarType.STXTypeRefString;
                case "double":
                    return STXVarType.STXTypeDouble;
                default:
                    return STXVarType.STXTypeUnknown;
            }
        }

        /// <summary>
        /// The result is a format string whose {0} takes the variable name, e.g. "count" with "int"
        /// gives "count:LONG". Unknown types return an empty format.
        /// </summary>
        public static string GetSTXVarTypeFormat(string sType)
        {
            switch (sType.ToLower())
            {
                case "int":
                case "integer":
                case "long":
                    return "{0}:LONG";
                case "double":
                    return "{0}:double";
                case "string":
                case "const ref string":
                    return "const ref {0}:string";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Checks characters only, not their order or count. "1-2,," and "--" pass, and empty or
        /// whitespace-only text returns true. char.IsDigit also accepts non-ASCII Unicode decimal
        /// digits.
        /// </summary>
        public static bool IsNumber(string sString)
        {
            foreach (var c in sString.Trim())
            {
                if (!char.IsDigit(c) && c != '.' && c != ',' && c != '-')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
