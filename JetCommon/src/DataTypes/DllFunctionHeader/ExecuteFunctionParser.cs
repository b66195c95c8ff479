/*
 * Parses text of the form ExecuteFunction(dll, name(params) : rettype) into a DLL file, a function
 * name, a return type and a list of parameter entries, and turns parameter lists back into text.
 * Parse does the work by calling ReadTo again and again. Each ReadTo call cuts the text at the
 * next given character and hands back the trimmed rest for the next call. Each parameter is then
 * split into value or name, direction and type, and ParseParamValue classes the value as fixed
 * (quoted) or local (prefixed). ParamValueAsString and ParamsAsString go the other way: they
 * restore the quotes or prefix and join the entries with commas.
 */
using Solnolia.Common.DataTypes.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Solnolia.Common.DataTypes.DllFunctionHeader
{
    public class ExecuteFunctionParser
    {
        /// <summary>
        /// Holds the input exactly as passed, before trimming; the header is cut from this
        /// untrimmed text.
        /// </summary>
        private string _function;
        private const string LocalVarId = "local.";
        private const string FixedVarId = "\"";
        public const string ExecuteFunctionStr = "ExecuteFunction";
        public string FunctionName { get; private set; }
        public string DllFile { get; private set; }
        public string RetValType { get; private set; }
        public List<FunctionParamType> Params { get; private set; }

        public void Parse(string function)
        {
            // remove leading spaces
            _function = function;
            // The list is reset before any check, so a throwing or bare call never leaves the
            // previous call's parameters behind.
            Params = new List<FunctionParamType>();
            if (string.IsNullOrEmpty(_function))
            {
                // Null or empty input throws before any parsing.
                throw new Exception("No function found");
            }
            function = function.Trim();

            // A bare keyword with no parentheses is accepted: Params is empty, and DllFile,
            // FunctionName and RetValType keep whatever an earlier Parse left in them.
            if (function == ResMacros.EXECUTEFUNCTION) { return; }

            string remaining;
            // ReadTo throws if there is no '(' at all, so the keyword must be followed by an
            // opening parenthesis.
            string primary = ReadTo(_function, '(', out remaining);
            if (primary != ResMacros.EXECUTEFUNCTION)
            {
                throw new Exception("Syntax error: '" + ResMacros.EXECUTEFUNCTION + "' expected");
            }
            DllFile = ReadTo(remaining, ',', out remaining);
            FunctionName = ReadTo(remaining, '(', out remaining);
            string paramsString = ReadTo(remaining, ')', out remaining);
            // Trace for "ExecuteFunction(my.dll, Fn(a : b c) : R)": DllFile "my.dll", FunctionName
            // "Fn", paramsString "a : b c", then ": R" is trimmed of ':' and spaces to give "R".
            RetValType = ReadTo(remaining, ')', out remaining).Trim(':', ' ');

            // An empty list "()" returns with no parameters.
            if (string.IsNullOrEmpty(paramsString)) { return; }

            // Parameters are split on every comma, whether or not it sits inside quotes.
            string[] singleParams = paramsString.Split(',');
            foreach (string param in singleParams)
            {
                FunctionParamType paramsType = new FunctionParamType();
                paramsType.ValueOrName = ReadTo(param, ':', out remaining);
                // The direction is the first word after the colon and the type is the rest. ReadTo
                // throws when there is no space, so every parameter needs all three parts, e.g.
                // "\"5\" : A B" gives value "\"5\"", direction "A" and type "B".
                paramsType.Direction = ReadTo(remaining, ' ', out remaining);
                paramsType.ParamType = remaining.Trim();

                var valueOrName = paramsType.ValueOrName;

                // ParseParamValue strips the quotes or the prefix in place and returns the source
                // type, or null when the value is neither fixed nor local.
                paramsType.SourceType = ParseParamValue(ref valueOrName);
                paramsType.ValueOrName = valueOrName;
                Params.Add(paramsType);
            }
        }

        /// <summary>
        /// Reads the char arry text up to the given sign
        /// </summary>
        /// <param name="text"></param>
        /// <param name="sign">sign to look for. e.g. '('</param>
        /// <param name="remaining">the remaining text</param>
        /// <returns>the text up to 'sign'</returns>
        internal string ReadTo(string text, char sign, out string remaining)
        {
            // Only the first occurrence of the character counts; a missing character throws rather
            // than returning the whole text.
            int pos = text.IndexOf(sign);
            if (pos < 0)
            {
                throw new Exception(string.Format("'{0}' not found", sign));
            }
            remaining = text.Substring(pos + 1).Trim();
            return text.Substring(0, pos).Trim();
        }

        public static string ParseParamValue(ref string paramValue)
        {
            // Null or empty values come back as null with the reference left unchanged.
            if (string.IsNullOrEmpty(paramValue)) return null;

            paramValue = paramValue.Trim();

            // The check text is lower-cased, so "Local." is also taken as local.
            var checkString = paramValue.ToLower();

            // The quote test comes first, so a quoted value that contains "local." is still a
            // fixed value.
            if (checkString.Contains(FixedVarId))
            {
                // Trim('"') removes every leading and trailing quote, not just one pair.
                paramValue = paramValue.Trim('"');
                return DllFunctionSourceType.SourcetypeFixedval;
            }
            else if (checkString.Contains(LocalVarId))
            {
                // The prefix length is cut from the start of the trimmed value.
                paramValue = paramValue.Substring(LocalVarId.Length);
                return DllFunctionSourceType.SourcetypeLocalvar;
            }
            return null;
        }

        /// <summary>
        /// Inverse of ParseParamValue: source type "fixed" with value 5 gives "\"5\"", a local x
        /// gives "local.x", and any other type gives the bare value. The type is matched ignoring
        /// case.
        /// </summary>
        public static string ParamValueAsString(FunctionParamType paramType)
        {
            if (string.Equals(paramType.SourceType, DllFunctionSourceType.SourcetypeFixedval, StringComparison.OrdinalIgnoreCase))
            {
                return FixedVarId + paramType.ValueOrName + FixedVarId;
            }
            else if (string.Equals(paramType.SourceType, DllFunctionSourceType.SourcetypeLocalvar, StringComparison.OrdinalIgnoreCase))
            {
                return LocalVarId + paramType.ValueOrName;
            }
            else
            {
                return paramType.ValueOrName;
            }
        }

        /// <summary>
        /// Builds "value : direction type" entries joined by ", ". The out count tells how many
        /// fixed hex values were rewritten to decimal.
        /// </summary>
        public static string ParamsAsString(List<FunctionParamType> parameters, out int hexCountBuildToLong)
        {
            string retParamString = string.Empty;
            hexCountBuildToLong = 0;
            foreach (FunctionParamType param in parameters)
            {
                string paramValue = ParamValueAsString(param);
                // A NULLPOINTER type always prints as a quoted NULL, whatever its value, unless
                // the hex step below replaces it again.
                if (param.ParamType == "NULLPOINTER") { paramValue = FixedVarId + "NULL" + FixedVarId; }
                // detect as hexadecimal
                if (param.SourceType == DllFunctionSourceType.SourcetypeFixedval && param.ValueOrName.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                {
                    string hexValue = param.ValueOrName;
                    try
                    {
                        // A fixed value starting with "0x" is converted by HexStr2DWord, formatted
                        // with the invariant culture and re-quoted, and only a conversion that
                        // succeeds is counted.
                        paramValue = FixedVarId + Solnolia.Common.Contracts.Conversion.JVConvert.HexStr2DWord(hexValue).ToString(CultureInfo.InvariantCulture) + FixedVarId;
                        hexCountBuildToLong++;
                    }
                    catch (Exception)
                    {
                        // ignored. If the value can not be converted, then we have a string. In this case the string is protected by ""
                        // So it is a string and use as is
                        // e.g. 1W 
                    }
                }
                // The separator is added only after the first entry, so there is no leading or
                // trailing comma.
                if (!string.IsNullOrEmpty(retParamString)) { retParamString += ", "; }
                retParamString += paramValue + " : " + param.Direction + " " + param.ParamType;
            }
            return retParamString;
        }
    }
}
