/*
 * Parses the text of a C header for functions exported with extern "C" __declspec(dllexport),
 * written out or through a #define macro that expands to it, and keeps each one's name, return
 * type and parameter types. OnReadFile reads the whole stream and collects the macro names with
 * SearchDllExportDefinitions. It then builds a declaration regex from those names and the patterns
 * in DllFunctionHeaderRegex, and turns each match into a DllFunctionDef. Results sit in a
 * name-keyed dictionary guarded by Gate; BeforeReadingFile empties it, while OnReadFile only adds.
 * The other types hold upper-case string constants for parameter directions, source kinds and type
 * names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.Common.DataTypes.DllFunctionHeader {
    public class DllFunctionSourceType {
        public DllFunctionSourceType() {
        }

        public static string SourcetypeFixedval = "Fixed Value";
        public static string SourcetypeLocalvar = "Local Variable";
    }

    public class FunctionParamType {
        
        public string ValueOrName { get; set; }
        public string ParamType { get; set; }
        public string Direction { get; set; }
        public string SourceType { get; set; }
        
        public FunctionParamType() {
        }
    }

    public struct ParameterAttributeDefinitions  {
        public const string ParamattributeIn = "IN";
        public const string ParamattributeInout = "INOUT";
        public const string ParamattributeOut = "OUT";

        public static string[] ParamattributeSelection = {ParamattributeIn, ParamattributeInout, ParamattributeOut};
    }

    public struct ParameterTypeDefinitions {
        public const string ParamtypeVoid = "VOID";
        public const string ParamtypeBool = "BOOL";
        public const string ParamtypeInt = "INT";
        public const string ParamtypeShort = "SHORT";
        public const string ParamtypeLong = "LONG";
        public const string ParamtypeFloat = "FLOAT";
        public const string ParamtypeDouble = "DOUBLE";
        public const string ParamtypeChar = "CHAR";
        public const string ParamtypeWchar = "WCHAR";

        public const string ParamtypeBoolPtr = "BOOL*";
        public const string ParamtypeIntPtr = "INT*";
        public const string ParamtypeShortPtr = "SHORT*";
        public const string ParamtypeLongPtr = "LONG*";
        public const string ParamtypeFloatPtr = "FLOAT*";
        public const string ParamtypeDoublePtr = "DOUBLE*";

        public const string ParamtypeUShort = "USHORT";
        public const string ParamtypeUInt = "UINT";
        public const string ParamtypeULong = "ULONG";
        public const string ParamtypeUShortPtr = "USHORT*";
        public const string ParamtypeUIntPtr = "UINT*";
        public const string ParamtypeULongPtr = "ULONG*";

        public const string ParamtypeCharPtr = "CHAR*";
        public const string ParamtypeWCharPtr = "WCHAR*";
        public const string ParamtypeCharPtrPtr = "CHAR**";
        public const string ParamtypeWCharPtrPtr = "WCHAR**";

        public const string ParamtypeNULLPtr = "NULLPOINTER";

        /// <summary>
        /// Out lists only pointer types; In adds value types, unsigned and char pointers and
        /// NULLPOINTER; Return adds VOID but leaves out numeric pointers.
        /// </summary>
        public static string[] ParamtypeSelectionOut = { ParamtypeBoolPtr, ParamtypeIntPtr, ParamtypeShortPtr, ParamtypeLongPtr, ParamtypeFloatPtr, ParamtypeDoublePtr, ParamtypeUShortPtr, ParamtypeUIntPtr, ParamtypeULongPtr, ParamtypeCharPtr, ParamtypeWCharPtr, ParamtypeCharPtrPtr, ParamtypeWCharPtrPtr };
        public static string[] ParamtypeSelectionIn  = { ParamtypeBool,    ParamtypeInt,    ParamtypeShort,    ParamtypeLong,    ParamtypeFloat,    ParamtypeDouble,    ParamtypeUShort,    ParamtypeUInt,    ParamtypeULong,    ParamtypeChar,    ParamtypeWchar,     ParamtypeUShortPtr, ParamtypeUIntPtr, ParamtypeULongPtr, ParamtypeCharPtr, ParamtypeWCharPtr, ParamtypeNULLPtr};

        public static string[] ParamtypeSelectionReturn = { ParamtypeVoid,    ParamtypeBool,    ParamtypeInt,    ParamtypeShort,    ParamtypeLong,    ParamtypeFloat,    ParamtypeDouble,    ParamtypeUShort,    ParamtypeUInt,    ParamtypeULong,    ParamtypeChar,    ParamtypeWchar,     ParamtypeCharPtr,   ParamtypeWCharPtr };
    }

    public class DllFunctionHeaderRegex {
        //Groupname    
        public const string DllFunctionDef = "DLLFunction";

        public const string DllFunctionNameDef = "DLLFunctionName";
        public const string DllFunctionRetValDef = "DLLFunctionRetVal";
        public const string DllFunctionTypeDef = "DLLFunctionType";
        public const string DllFunctionParamTypesDef = "DLLFunctionParamTypes";

        /// <summary>
        /// Matches one of nine keywords as a whole word, then the bracket class eats any run of
        /// whitespace, '*' and '&amp;' (and '?', '(', ')', '|', which are literal inside brackets),
        /// so "char * p" yields "char * " and callers trim it. There is no unsigned or struct type,
        /// so a declaration using one does not match at all.
        /// </summary>
        public const string ParamTypeRegexPattern = "(?<" + DllFunctionTypeDef + ">\\b(void|bool|short|int|long|float|double|char|wchar)\\b[\\s?(\\*|&)]*)";
        /// <summary>
        /// A parameter name is required after the type, so "(int)" or "(void)" makes the whole
        /// declaration fail to match.
        /// </summary>
        public const string SingleFunctionParamRegexPattern = "\\s*(,\\s*)?" + ParamTypeRegexPattern + "\\s*\\w+";
        /// <summary>
        /// Captures the whole parameter list as one string, which is split later by a second pass
        /// with the type regex; "()" leaves the group empty.
        /// </summary>
        public const string FunctionParamRegexPattern = "\\s*\\((?<" + DllFunctionParamTypesDef + ">(" + SingleFunctionParamRegexPattern + ")*\\s*)\\)";
        
        //Return Value      Function name      Params
        public const string FunctionSpecPattern = "\\s*(?<" + DllFunctionDef + ">\\s*(?<" + DllFunctionRetValDef + ">" + ParamTypeRegexPattern + ")\\s*(?<" +  DllFunctionNameDef + ">\\w+)\\s*" + FunctionParamRegexPattern + ")\\s*;\\s*";

        public const string UserDefineGroupDef = "UserDefine";

        public const string DllFunctionSpec = "extern\\s*\"C\"\\s*__declspec\\s*\\(\\s*dllexport\\s*\\)";
        /// <summary>
        /// Captures the macro name, e.g. "#define API extern "C" __declspec(dllexport)" gives
        /// "API".
        /// </summary>
        public const string DefineRegexPattern = "\\#\\s*define\\s*(?<" + UserDefineGroupDef + ">\\w+)\\s*" + DllFunctionSpec + "\\s*";

        private static readonly object StaticSyncObj = new object();
        /// <summary>
        /// Both use IgnoreCase, so "INT" or "EXTERN" match as well; shared Regex instances can be
        /// matched from several threads at once.
        /// </summary>
        private static Regex _DefineRegex                = new Regex(DefineRegexPattern, RegexOptions.IgnoreCase);
        private static Regex _DllFunctionParamTypeRegex  = new Regex(ParamTypeRegexPattern, RegexOptions.IgnoreCase);

        public DllFunctionHeaderRegex() {            
        }

        public static Regex FunctionCallHeaderDefineRegex {
            get {
                lock (StaticSyncObj) {
                    return _DefineRegex;
                }
            }
        }

        public static Regex FunctionCallHeaderParamTypeRegex {
            get {
                lock (StaticSyncObj) {
                    return _DllFunctionParamTypeRegex;
                }
            }
        }
    }

    /// <summary>
    /// Types are kept as written in the header, trimmed, e.g. "int *", not mapped to the
    /// ParameterTypeDefinitions constants.
    /// </summary>
    public class DllFunctionDef {
        public string Name;
        public string ReturnValueType;
        public List<string> ParameterTypeArray;
        public DllFunctionDef() {
        }

        /// <summary>
        /// Checks only the name and return type; the parameter list is not looked at.
        /// </summary>
        public bool IsValidFunctionDef() {
            if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(ReturnValueType)) {
                return false;
            }
            return true;
        }
    }

    [ComVisible(false)]
    public class DllFunctionHeader {
        public static string ConstFileExtension = ResFile.EXT_H;
        /// <summary>
        /// Default string comparer, so lookups are ordinal and case-sensitive; the first definition
        /// of a name is the one kept.
        /// </summary>
        private readonly Dictionary<string, DllFunctionDef> _functionNameDict = new Dictionary<string, DllFunctionDef>();

        protected readonly object Gate = new object();

        public string FileExtension => ConstFileExtension;

        /// <summary>
        /// Must be called before re-reading a header, because OnReadFile never removes entries and
        /// would keep stale functions. Returns true in every case.
        /// </summary>
        public bool BeforeReadingFile(bool beforeReloading) {
            lock (Gate) {
                _functionNameDict?.Clear();
                return true;
            }
        }

        /// <summary>
        /// Parses the stream outside the lock and takes Gate only to add each finished definition.
        /// </summary>
        public void OnReadFile(Stream fReader, XmlReaderSettings settings) {
            if (fReader == null || _functionNameDict == null) {
                return;
            }

            TextReader rdr = null;
            try {
                // Closing this reader in the finally block also closes fReader, so the caller's
                // stream cannot be used afterwards.
                rdr = new StreamReader(fReader);
                string fileString = rdr.ReadToEnd();
                // Macro names must be known first, because they become alternatives in the
                // declaration pattern.
                string dllExportDef = SearchDllExportDefinitions(fileString);

                MatchCollection matches = CreateFunctionRegexCollection(fileString, dllExportDef);
                if (matches == null || matches.Count < 1) {
                    return;
                }

                foreach (Match match in matches) {
                    if (match == null || !match.Success) {
                        continue;
                    }

                    DllFunctionDef def = new DllFunctionDef();

                    // Short-circuits at the first missing part and the def is dropped. A function
                    // with empty parentheses fails at the parameter step, since its group is
                    // empty, and is not stored.
                    if (AddGroupValueToFunctionDef(match.Groups[DllFunctionHeaderRegex.DllFunctionNameDef], out def.Name) &&
                        AddGroupValueToFunctionDef(match.Groups[DllFunctionHeaderRegex.DllFunctionRetValDef], out def.ReturnValueType) &&
                        AddFunctionParamTypes(match.Groups[DllFunctionHeaderRegex.DllFunctionParamTypesDef], out def.ParameterTypeArray) &&
                        def.IsValidFunctionDef()) {

                        lock (Gate) {
                            // A repeated name is skipped without error, so the first declaration
                            // in the file wins.
                            if (!_functionNameDict.ContainsKey(def.Name)) {
                                _functionNameDict.Add(def.Name, def);
                            }
                        }
                    }
                }
            }
            finally {
                rdr?.Close();
            }
        }

        /// <summary>
        /// Example: group "int a, char * b" gives matches "int " and "char * ", trimmed to ["int",
        /// "char *"]. Returns false with a null list if no type is found.
        /// </summary>
        private bool AddFunctionParamTypes(Group group, out List<string> list) {
            list = null;

            string val;
            if (!AddGroupValueToFunctionDef(group, out val)) {
                return false;
            }

            MatchCollection matches = DllFunctionHeaderRegex.FunctionCallHeaderParamTypeRegex.Matches(val);
            if (matches.Count < 1) {
                return false;
            }

            list = new List<string>(matches.Count);
            string paramType;
            foreach (Match match in matches) {
                if (AddGroupValueToFunctionDef(match.Groups[DllFunctionHeaderRegex.DllFunctionTypeDef], out paramType)) {
                    list.Add(paramType);
                }
            }
            if (list.Count > 0) {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Yields the trimmed value, or false with null when the group is missing, unmatched, empty
        /// or only whitespace.
        /// </summary>
        private bool AddGroupValueToFunctionDef(Group group, out string outString) {
            outString = null;
            if (group == null || !group.Success) {
                return false;
            }
            string val = group.Value;

            if (string.IsNullOrEmpty (val)) {
                return false;
            }
            val = val.Trim();
            if (string.IsNullOrEmpty (val)) {
                return false;
            }
            
            outString = val;
            return true;
        }


        /// <summary>
        /// With dllExportDef "API|EXPORT" the prefix becomes (extern "C"
        /// __declspec(dllexport)|API|EXPORT), so a declaration may start with any of them. A new
        /// Regex is built on each call because the macro names differ per file.
        /// </summary>
        private MatchCollection CreateFunctionRegexCollection(string fileString, string dllExportDef) {
            string definePattern;
            if (string.IsNullOrEmpty(dllExportDef)) {
                definePattern = "\\s*(extern\\s*\"C\"\\s*__declspec\\s*\\(\\s*dllexport\\s*\\))" + DllFunctionHeaderRegex.FunctionSpecPattern;
            } else {
                definePattern = "\\s*(extern\\s*\"C\"\\s*__declspec\\s*\\(\\s*dllexport\\s*\\)|" + dllExportDef + ")" + DllFunctionHeaderRegex.FunctionSpecPattern;
            }

            // An empty file gives null, which OnReadFile treats like no matches.
            if (string.IsNullOrEmpty(fileString)) {
                return null;
            }
            Regex functionRegex = new Regex(definePattern, RegexOptions.IgnoreCase);

            return functionRegex.Matches(fileString);
        }

        /// <summary>
        /// Joins all macro names into a regex alternation, or null if there are none. Names come
        /// from a \w+ group, so they contain no regex metacharacters.
        /// </summary>
        private string SearchDllExportDefinitions(string fileString) {
            if (string.IsNullOrEmpty(fileString)) {
                return null;
            }
            StringBuilder defsAsRegEx = new StringBuilder(50);
            MatchCollection matches = DllFunctionHeaderRegex.FunctionCallHeaderDefineRegex.Matches(fileString);

            foreach (Match match in matches) {
                if (match == null || !match.Success) {
                    continue;
                }
                defsAsRegEx.Append(match.Groups[DllFunctionHeaderRegex.UserDefineGroupDef].Value.Trim());
                defsAsRegEx.Append("|");
            }
            if (defsAsRegEx.Length > 0) {
                // Drops the trailing separator: "API|EXPORT|" becomes "API|EXPORT".
                defsAsRegEx.Length = defsAsRegEx.Length - 1;
                return defsAsRegEx.ToString();
            }
            return null;
        }

        /// <summary>
        /// Returns a copy, so callers can iterate it after the lock is released; order follows the
        /// dictionary's enumeration.
        /// </summary>
        public string[] GetDLLFunctionNames() {
            if (_functionNameDict == null) {
                return null;
            }
            lock (Gate) {
                string[] keyStringArray = new String[_functionNameDict.Keys.Count];
                _functionNameDict.Keys.CopyTo(keyStringArray, 0);
                return keyStringArray;
            }
        }

        /// <summary>
        /// Null for an empty or unknown name; the match is case-sensitive.
        /// </summary>
        public DllFunctionDef GetDllFunction(string functionName) {
            if (_functionNameDict == null || string.IsNullOrEmpty(functionName)) {
                return null;
            }
            lock (Gate) {
                DllFunctionDef func;
                _functionNameDict.TryGetValue(functionName, out func);
                return func;
            }
        }
    }
}
