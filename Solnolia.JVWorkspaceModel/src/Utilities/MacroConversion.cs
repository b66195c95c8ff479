using System;
using System.Collections.Generic;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVWorkspaceModel.Utilities
{
    /// <summary>
    /// Utilities for converting macros (ObjectPointer &lt;-&gt; ObjectID)
    /// </summary>
    public class MacroConversion
    {
        /// <summary>
        /// Converts all objectID to pointer inside the macro
        /// </summary>
        /// <param name="strCode">The macro</param>
        /// <param name="objectPool">The object pool to use for querying and referencing</param>
        /// <returns>macro with converted objectID to pointer</returns>
        public static string ConvertMacroCodeToPointer(string strCode, ObjectPool objectPool)
        {
            // A null or empty macro is returned as is.
            if (string.IsNullOrEmpty(strCode))
            {
                return strCode;
            }

            var strModifiedCode = strCode;
            var lineList = new List<string>();

            // Commands are separated by a blank line ("\n\n"); e.g. "A\n\nB" is handled as the two
            // commands "A" and "B".
            var nPos = strModifiedCode.IndexOf("\n\n", StringComparison.Ordinal);
            var bModified = false;
            bool bLineModified;
            while (nPos > -1)
            {
                var sLine = strModifiedCode.Substring(0, nPos);
                // Empty segments, such as those from "\n\n\n\n", are skipped and do not appear in
                // lineList.
                if (!string.IsNullOrEmpty(sLine))
                {
                    lineList.Add(ReplaceCmdObjectID2Pointer(sLine, objectPool, out bLineModified));
                    bModified |= bLineModified;
                }
                strModifiedCode = strModifiedCode.Substring(nPos + 2);
                nPos = strModifiedCode.IndexOf("\n\n", StringComparison.Ordinal);
            }
            if (!string.IsNullOrEmpty(strModifiedCode))
            {
                lineList.Add(ReplaceCmdObjectID2Pointer(strModifiedCode, objectPool, out bLineModified));
                bModified |= bLineModified;
            }

            // The macro is rebuilt only when some command was converted; otherwise the original
            // text, including any extra separators, is returned unchanged.
            if (bModified)
            {
                strCode = "";
                foreach (var sLine in lineList)
                {
                    // The separator is placed only between commands, so the result neither starts
                    // nor ends with "\n\n".
                    if (strCode == "")
                    {
                        strCode = sLine;
                    }
                    else
                    {
                        strCode = strCode + "\n\n" + sLine;
                    }
                }
            }
            return strCode;
        }

        /// <summary>
        /// Converts all pointer to objectID inside the macro
        /// </summary>
        /// <param name="strCode">The macro</param>
        /// <param name="objectPool">The object pool to use for querying and referencing</param>
        /// <returns>macro with converted pointer to objectID</returns>
        public static string ConvertMacroCodeToObjectID(string strCode, ObjectPool objectPool)
        {
            // A null or empty macro is returned as is.
            if (string.IsNullOrEmpty(strCode))
            {
                return strCode;
            }

            var strModifiedCode = strCode;
            var lineList = new List<string>();

            // Same blank-line splitting as ConvertMacroCodeToPointer, here converting pointers
            // back to object IDs.
            var nPos = strModifiedCode.IndexOf("\n\n", StringComparison.Ordinal);
            var bModified = false;
            bool bLineModified;
            while (nPos > -1)
            {
                var sLine = strModifiedCode.Substring(0, nPos);
                if (!string.IsNullOrEmpty(sLine))
                {
                    lineList.Add(ReplaceCmdPointer2ObjectID(sLine, objectPool, out bLineModified));
                    bModified |= bLineModified;
                }
                strModifiedCode = strModifiedCode.Substring(nPos + 2);
                nPos = strModifiedCode.IndexOf("\n\n", StringComparison.Ordinal);
            }
            if (!string.IsNullOrEmpty(strModifiedCode))
            {
                lineList.Add(ReplaceCmdPointer2ObjectID(strModifiedCode, objectPool, out bLineModified));
                bModified |= bLineModified;
            }

            // The macro is rebuilt only when some command was converted; otherwise the original
            // text is returned unchanged.
            if (bModified)
            {
                strCode = "";
                foreach (var sLine in lineList)
                {
                    if (strCode == "")
                    {
                        strCode = sLine;
                    }
                    else
                    {
                        strCode = strCode + "\n\n" + sLine;
                    }
                }
            }
            return strCode;
        }

        /// <summary>
        /// Replaces an object ID with a variable pointer in the given command line for data point access commands
        /// </summary>
        /// <param name="sLine">The command line to parse</param>
        /// <param name="objectPool">The object pool to use for querying and referencing</param>
        /// <param name="modified">Returns true if 'sLine' was modified</param>
        /// <returns>The modified command line</returns>
        protected static string ReplaceCmdObjectID2Pointer(string sLine, ObjectPool objectPool, out bool modified)
        {
            int nPos;
            // The first matching command name wins; matching is a case-insensitive substring test,
            // so the order of these checks decides which name is used.
            if (IsCommand(sLine, "ReadVariable(", out nPos))
            {
                sLine = ReplaceCmdObjectID2PointerHelper(sLine, nPos, "ReadVariable(", objectPool, out modified);
            } 
                else if(IsCommand(sLine, "ReadTag(", out nPos))
            {
                sLine = ReplaceCmdObjectID2PointerHelper(sLine, nPos, "ReadTag(", objectPool, out modified);
            }
            else if (IsCommand(sLine, "WriteVariable(", out nPos))
            {
                sLine = ReplaceCmdObjectID2PointerHelper(sLine, nPos, "WriteVariable(", objectPool, out modified);
            }
            else if (IsCommand(sLine, "WriteTag(", out nPos))
            {
                sLine = ReplaceCmdObjectID2PointerHelper(sLine, nPos, "WriteTag(", objectPool, out modified);
            }
            else if (IsCommand(sLine, ResMacros.NAVIGATE, out nPos))
            {
                sLine = ReplaceCmdObjectID2PointerHelper(sLine, nPos, ResMacros.NAVIGATE, objectPool, out modified);
            }
            else
            {
                modified = false;
            }
            return sLine;
        }

        /// <summary>
        /// Replaces a variable pointer with an object ID in the given command line for data point access commands
        /// </summary>
        /// <param name="sLine">The command line to parse</param>
        /// <param name="objectPool">The object pool to use for querying and referencing</param>
        /// <param name="modified">Returns true if 'sLine' was modified</param>
        /// <returns>The modified command line</returns>
        protected static string ReplaceCmdPointer2ObjectID(string sLine, ObjectPool objectPool, out bool modified)
        {
            int nPos;
            // The same order of command checks as in ReplaceCmdObjectID2Pointer, so both
            // directions pick the same command for a line.
            if (IsCommand(sLine, "ReadVariable(", out nPos))
            {
                sLine = ReplaceCmdPointer2ObjectIDHelper(sLine, nPos, "ReadVariable(", objectPool, out modified);
            }
            else if (IsCommand(sLine, "ReadTag(", out nPos))
            {
                sLine = ReplaceCmdPointer2ObjectIDHelper(sLine, nPos, "ReadTag(", objectPool, out modified);
            }
            else if (IsCommand(sLine, "WriteVariable(", out nPos))
            {
                sLine = ReplaceCmdPointer2ObjectIDHelper(sLine, nPos, "WriteVariable(", objectPool, out modified);
            }
            else if (IsCommand(sLine, "WriteTag(", out nPos))
            {
                sLine = ReplaceCmdPointer2ObjectIDHelper(sLine, nPos, "WriteTag(", objectPool, out modified);
            }
            else if (IsCommand(sLine, ResMacros.NAVIGATE, out nPos))
            {
                sLine = ReplaceCmdPointer2ObjectIDHelper(sLine, nPos, ResMacros.NAVIGATE, objectPool, out modified);
            }
            else
            {
                modified = false;
            }
            return sLine;
        }

        /// <summary>
        /// Replaces a variable pointer with an object ID in the given command line for data point access commands
        /// </summary>
        /// <param name="sLine">The command line without leading linefeeds</param>
        /// <param name="nPos">The position of the command in the given string</param>
        /// <param name="sCommandName">The name of the command to access a data point</param>
        /// <param name="objectPool">The object pool to use for querying and referencing</param>
        /// <param name="modified">Returns true if 'sLine' was modified</param>
        /// <returns>The modified command line</returns>
        protected static string ReplaceCmdPointer2ObjectIDHelper(string sLine, int nPos, string sCommandName, ObjectPool objectPool, out bool modified)
        {
            modified = false;
            // The command must have at least two lines; the first line is kept as a header and the
            // rebuilt command follows it after one "\n".
            var newLine = sLine.Split('\n');
            if (newLine.Length > 1)
            { 
                // The arguments are the text after the command name with trailing ')' removed,
                // split on every comma; the first argument is the quoted data point.
                var sTok = sLine.Substring(nPos + sCommandName.Length).TrimEnd(')').Split(',');
                if (sTok.Length > 0)
                {
                    var sVarPointer = sTok[0].Trim('"');
                    var commSvc = CommunicationServiceUtils.Instance;
                    if (commSvc.IsVarPointerString(sVarPointer))
                    {
                        // The pointer is resolved to a pool variable; when no variable matches,
                        // the line stays unchanged and modified stays false.
                        var pointer = new IntPtr(commSvc.GetVarPointerFromTagString(sVarPointer));
                        var varItem = objectPool.GetObjectPoolItemByRawPtr(pointer) as VariableItem;
                        if (varItem != null)
                        {
                            sVarPointer = commSvc.ReplaceVarPointerWithObjectIDAndName(sVarPointer, varItem.ObjectId, varItem.Name);
                            // The command name already contains its opening parenthesis, so the
                            // result is header, "\n", name, the quoted ID string, the remaining
                            // arguments and ")".
                            sLine = newLine[0] + "\n" + sCommandName + "\"" + sVarPointer + "\"";
                            for (var nIdx = 1; nIdx < sTok.Length; nIdx++)
                            {
                                sLine += "," + sTok[nIdx];
                            }
                            sLine += ")";
                            modified = true;
                        }
                    }
                    else if (sCommandName == ResMacros.NAVIGATE)
                    {
                        // For navigation the first argument is taken from the whole line, with
                        // newlines, the command name, parentheses and quotes stripped.
                        var sVarTokens = sLine.Trim('\n').Replace(sCommandName, string.Empty).Trim('(', ')', '"').Split(',');
                        var sTarget = sLine;
                        if (sVarTokens.Length > 0)
                        {
                            sTarget = sVarTokens[0].Trim('"');
                        }
                        // just return if no pointer to convert
                        if (!sTarget.StartsWith("+"))
                        {
                            return sLine;
                        }
                        var pointer = new IntPtr(JVConvert.toInt(sTarget.TrimStart('+')));
                        // The pointer must resolve to a MaskItem; otherwise the line is not marked
                        // as modified.
                        var maskItem = objectPool.GetObjectPoolItemByRawPtr(pointer) as MaskItem;
                        if (maskItem == null)
                        {
                            return sLine;
                        }
                        // The mask is written by its relative path with leading '.', '/' and '\'
                        // removed, e.g. "./Main" becomes "Main".
                        sLine = newLine[0] + "\n" + sCommandName + "(\""
                                + maskItem.RelativePath.TrimStart(new[] { '.', '/', '\\' }) + "\"";
                        for (var nIdx = 1; nIdx < sTok.Length; nIdx++)
                        {
                            sLine += "," + sTok[nIdx];
                        }
                        sLine += ")";
                        modified = true;
                    }
                }
            }
            return sLine;
        }

        /// <summary>
        /// Replaces an object ID with a variable pointer in the given command line for data point access commands
        /// </summary>
        /// <param name="sLine">The command line without leading linefeeds</param>
        /// <param name="nPos">The position of the command in the given string</param>
        /// <param name="sCommandName">The name of the command to access a data point</param>
        /// <param name="objectPool">The object pool to use for querying and referencing</param>
        /// <param name="modified">Returns true if 'sLine' was modified</param>
        /// <returns>The modified command line</returns>
        protected static string ReplaceCmdObjectID2PointerHelper(string sLine, int nPos, string sCommandName, ObjectPool objectPool, out bool modified)
        {
            modified = false;
            var newLine = sLine.Split('\n');
            if (newLine.Length > 1)
            {
                // The arguments are split as in the reverse conversion; the first argument holds
                // the quoted object ID and name.
                var sTok = sLine.Substring(nPos + sCommandName.Length).TrimEnd(')').Split(',');
                if (sTok.Length > 0)
                {
                    var sObjectID = sTok[0].Trim('"');
                    var commSvc = CommunicationServiceUtils.Instance;
                    if (commSvc.IsObjectIDString(sObjectID))
                    {
                        var objectID = commSvc.GetObjectIDFromTagString(sObjectID);
                        // A null object ID is not looked up, and the line stays unchanged.
                        if (!CommunicationServiceUtils.IsNullID(objectID))
                        {
                            var varItem = objectPool.GetObjectPoolItemById(objectID) as VariableItem;
                            if (varItem != null)
                            {
                                // The object ID and name are replaced by the raw pointer of the
                                // variable found in the pool.
                                sObjectID = commSvc.ReplaceObjectIDAndNameWithVarPointer(sObjectID, varItem.RawObjectPtr);
                                sLine = newLine[0] + "\n" + sCommandName + "\"" + sObjectID + "\"";
                                for (var nIdx = 1; nIdx < sTok.Length; nIdx++)
                                {
                                    sLine += "," + sTok[nIdx];
                                }
                                sLine += ")";
                                modified = true;
                            }
                        }
                    }
                    else if (sCommandName == ResMacros.NAVIGATE)
                    {
                        var sArgs = sLine.Trim('\n').Replace(sCommandName, string.Empty).Trim('(', ')');
                        // A navigation target without quotes is returned as is and not marked as
                        // modified.
                        if (sArgs.IndexOf('"') < 0)
                        {
                            return sLine;
                        }
                        var sVarTokens = sArgs.Split(',');
                        var sRelativePath = string.Empty;
                        if (sVarTokens.Length > 0)
                        {
                            // Backslashes become slashes so that the path compares equal to the
                            // normalised mask paths below.
                            sRelativePath = sVarTokens[0].Trim('"').Replace('\\', '/');
                        }
                        var allPoolItems = objectPool.GetAll();
                        foreach (var objItem in allPoolItems)
                        {
                            var maskItem = objItem as MaskItem;
                            if (maskItem == null)
                            {
                                continue;
                            }

                            // Mask paths are normalised the same way as in the reverse conversion:
                            // leading '.', '/' and '\' are stripped and backslashes become
                            // slashes.
                            var sPath = maskItem.RelativePath.TrimStart(new[] { '.', '/', '\\' });
                            sPath = sPath.Replace('\\', '/'); // replace backslash with slash
                            // case non sensitive compare
                            if (string.Compare(sPath, sRelativePath, StringComparison.InvariantCultureIgnoreCase) != 0)
                            {
                                continue;
                            }
                            // The "+" prefix is what ReplaceCmdPointer2ObjectIDHelper checks for
                            // to recognise a mask pointer.
                            sObjectID = "+" + maskItem.RawObjectPtr.ToString();
                            sLine = newLine[0] + "\n" + sCommandName + "(\"" + sObjectID + "\"";

                            for (var nIdx = 1; nIdx < sTok.Length; nIdx++)
                            {
                                sLine += "," + sTok[nIdx];
                            }
                            sLine += ")";
                            modified = true;
                            // The first mask whose path matches is used, and later matches are
                            // ignored.
                            break;
                        }
                    }
                }
            }
            return sLine;
        }

        /// <summary>
        /// Checks whether 'sEditorLine' contains 'sCommand' and retrieves the position of 'sCommand' within 'sEditorLine'
        /// </summary>
        /// <param name="sEditorLine">Line of the EditorBox to test</param>
        /// <param name="sCommand">Command to test</param>
        /// <param name="nPos">Returns the position of 'sCommand' within 'sEditorLine'</param>
        /// <returns><c>true</c> if 'sEditorLine' contains 'sCommand'; otherwise, <c>false</c>.</returns>
        protected static bool IsCommand(string sEditorLine, string sCommand, out int nPos)
        {
            nPos = -1;
            // Null or whitespace-only lines never count as commands, and nPos stays -1.
            if (sEditorLine == null || sEditorLine.Trim() == string.Empty)
            {
                return false;
            }
            // Both strings are lower-cased before an ordinal search, so "readvariable(" and
            // "ReadVariable(" both match.
            nPos = sEditorLine.ToLower().IndexOf(sCommand.ToLower(), StringComparison.Ordinal);
            if (nPos > -1)
            {
                return true;
            }
            return false;
        }
    }
}
