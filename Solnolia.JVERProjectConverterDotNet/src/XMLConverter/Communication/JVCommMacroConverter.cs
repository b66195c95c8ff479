/*
 * Rewrites, in place, the macro code and external-variable settings of each macro-class object in
 * a project XML document. DoConvert builds a converter and runs Convert. For each object, Convert
 * decodes the Base64 UTF-16 properties and first normalises the external-variable list: a TAG slot
 * becomes VARIABLE and an "<undefined>" value becomes "0". Whether that rename happened is kept in
 * bFoundMessageBox, and it decides which commands later have TAG arguments renamed. The code is
 * then split into blank-line separated entries, each recognised command is rebuilt with rewritten
 * arguments and tag names resolved through the base class lookups, and the result is encoded back
 * into the CODE property, with ExtractCommandParams and DoesContainKey as the parsing and matching
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.Utils;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter.Communication
{
    /// <summary>
    /// Converts macro objects. DoConvert creates one instance per call and runs a single Convert
    /// pass over the document it was given.
    /// </summary>
    public class JVCommMacroConverter : JVCommBaseConverter
    {
        /// <summary>
        /// Creates a converter over the given document and tables and runs Convert once. The
        /// document is changed in place and nothing is returned.
        /// </summary>
        public static void DoConvert(object parent, XmlDocument xmlDoc, Dictionary<string, VariableItem> dictVariables, Dictionary<UInt32, string> listVariables, PlatformType ePlatform)
        {
            var macroClass = new JVCommMacroConverter(parent, xmlDoc, dictVariables, listVariables, ePlatform);
            macroClass.Convert();
        }

        public JVCommMacroConverter(object parent, XmlDocument xmlDoc, Dictionary<string, VariableItem> dictVariables, Dictionary<UInt32, string> listVariables, PlatformType ePlatform) : base(parent, xmlDoc, dictVariables, listVariables, ePlatform) { }

        /// <summary>
        /// Walks each macro object, normalises its external variables, then rewrites its code.
        /// Changes are written back into the property sheet nodes and tag problems are reported
        /// through Log rather than thrown. A Base64 property that fails to decode is not caught
        /// here, so its exception ends the whole pass.
        /// </summary>
        protected void Convert()
        {
            // A document without a root element has no objects to search, so the pass ends
            // silently.
            if (Document == null || Document.DocumentElement == null)
                return;

            // Builds an XPath of the form OBJECTS/OBJECT[@CLASS='name'] relative to the root
            // element, so only object elements at that exact depth whose class attribute equals
            // the macro class name are visited.
            string classXPath = ResXML.OBJECTS + "/" + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" + JVConvert.GetClassNameFromType(ObjectType.MACROS) + "']";
            var nodesClasses = Document.DocumentElement.SelectNodes(classXPath);
            foreach (XmlNode nodeClass in nodesClasses)
            {
                string sName = XmlUtils.GetXmlNodeAttribute(nodeClass, ResXML.NAME);
                // The SID only labels error messages, so that a failing tag can be traced back to
                // its macro object.
                string sSID = XmlUtils.GetXmlNodeAttribute(nodeClass, ResXML.JVSID);
                // Objects with no property sheet named MACROS are skipped without any log entry.
                XmlNode macroNode = nodeClass.SelectSingleNode(ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.MACROS + "']");
                if (macroNode != null)
                {
                    // CODE holds the macro text as Base64 of UTF-16 text. An object with empty
                    // code is left untouched, including its external variables.
                    string sMacroCode = XmlUtils.GetXmlProperty(macroNode, ResXML.CODE);
                    if (!string.IsNullOrEmpty(sMacroCode))
                    {
                        // Local names are lowercased once here, so the later checks that compare
                        // them with a lowercased argument match ignoring case. Names are not
                        // trimmed, so "a, b" stores " b" with its leading space.
                        List<string> Locals = new List<string>();
                        string sLocals = XmlUtils.GetXmlProperty(macroNode, ResXML.LOCALVARS);
                        if (!string.IsNullOrEmpty(sLocals))
                        {
                            foreach (string sLocal in sLocals.Split(','))
                                Locals.Add(sLocal.ToLower());
                        }
                        // Set when any external slot name or value was rewritten; only then is the
                        // EXTERNVARS property regenerated.
                        bool bExternChanged = false;
                        // True only when a slot named TAG was found and renamed to VARIABLE. The
                        // later renaming of TAG arguments depends on it, so that commands keep
                        // naming the same slot as the external variable list does.
                        bool bFoundMessageBox = false;
                        // Maps slot name to value with ordinal, case-sensitive keys, so "A" and
                        // "a" are separate slots, while DoesContainKey later matches them ignoring
                        // case.
                        Dictionary<string, string> dictExternVars = new Dictionary<string, string>();
                        // EXTERNVARS is Base64 of UTF-16 XML, decoded the same way as CODE.
                        string sExternVars = Encoding.Unicode.GetString(System.Convert.FromBase64String(XmlUtils.GetXmlProperty(macroNode, ResXML.EXTERNVARS)));
                        if (!string.IsNullOrEmpty(sExternVars))
                        {
                            XmlDocument xmlVars = new XmlDocument();
                            try
                            {
                                // Trailing NUL characters are cut off before parsing, because XML
                                // 1.0 does not allow that character. On a parse error the
                                // exception is logged and xmlVars has no root element, so the
                                // block below is skipped and the variables count as unchanged.
                                xmlVars.LoadXml(sExternVars.TrimEnd((char)0));
                            }
                            catch (System.Exception ex)
                            {
                                Log(JVMessagetype.Exception, ex.Message);
                            }

                            if (xmlVars.DocumentElement != null)
                            {
                                // Only var elements under a vars child of the root are read, and
                                // each one's name attribute is its slot and its trimmed text is
                                // its value.
                                foreach (var itemNode in xmlVars.DocumentElement.SelectNodes("vars/var"))
                                {
                                    var itemElement = (itemNode as XmlElement);
                                    if (itemElement != null)
                                    {
                                        string sVarSlot = itemElement.GetAttribute("name");
                                        string sVarValue = itemElement.InnerText.Trim();
                                        // A slot named TAG in any letter case is renamed to
                                        // VARIABLE and sets both flags. The list is then
                                        // rewritten, and later commands get their TAG arguments
                                        // renamed as well.
                                        if (sVarSlot.Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                        {
                                            sVarSlot = ResMacros.VARIABLE;
                                            bExternChanged = true;
                                            bFoundMessageBox = true;
                                        }

                                        // The value is compared after trimming and ignoring case,
                                        // so a value of "  <UNDEFINED> " is stored as "0".
                                        if (sVarValue.Equals("<undefined>", StringComparison.OrdinalIgnoreCase))
                                        {
                                            sVarValue = "0";
                                            bExternChanged = true;
                                        }
                                        // The first entry for a slot wins. If both TAG and
                                        // VARIABLE appear, whichever comes first keeps the
                                        // VARIABLE key and the other value is dropped, but the
                                        // rename still marks the list as changed.
                                        if (!dictExternVars.ContainsKey(sVarSlot))
                                            dictExternVars[sVarSlot] = sVarValue;
                                    }
                                }
                            }
                        }

                        // An unchanged list keeps its original encoded bytes, including any
                        // trailing NULs.
                        if (bExternChanged)
                        {
                            // Rebuilds the XML as one string with space padding between the
                            // elements and each value inside a CDATA section. The entries come in
                            // dictionary enumeration order.
                            string sVarsStream = "";
                            sVarsStream += "<?xml version=\"1.0\"?>          ";
                            sVarsStream += "    <Macro-ExtVars>              ";
                            sVarsStream += "    <vars>                       ";
                            foreach (var itemVar in dictExternVars)
                                sVarsStream += string.Format("       <var name=\"{0}\" ><![CDATA[{1}]]></var>", itemVar.Key, itemVar.Value);
                            sVarsStream += "    </vars>                      ";
                            sVarsStream += "</Macro-ExtVars>                 ";
                            // Encoded back as UTF-16 Base64, matching how it was read, and stored
                            // in place of the old property value.
                            string sVarsStreamba64 = System.Convert.ToBase64String(Encoding.Unicode.GetBytes(sVarsStream));
                            XmlUtils.SetPropertyValue(macroNode, ResXML.EXTERNVARS, sVarsStreamba64, false);
                        }

                        string sMacroCommands = "";
                        // Decoded with the same UTF-16 Base64 scheme as the external variables.
                        string s = Encoding.Unicode.GetString(System.Convert.FromBase64String(sMacroCode));
                        // The code is rewritten only when it names at least one handled command
                        // somewhere in its text. Otherwise CODE keeps its original bytes, even
                        // though the external variables above may already have been changed.
                        if (s.Contains(ResMacros.MESSAGEBOX) ||
                            s.Contains(ResMacros.CALLSTXFUNCTIONEX) ||
                            s.Contains(ResMacros.ENABLEGLOBALBUZZER) ||
                            s.Contains(ResMacros.GETRESOURCE) ||
                            s.Contains(ResMacros.NAVIGATE) ||
                            s.Contains(ResMacros.PLAYSOUND) ||
                            s.Contains(ResMacros.SETBRIGHTNESS) ||
                            s.Contains(ResMacros.SETCEDEVICEIP) ||
                            s.Contains(ResMacros.SETCONTRAST) ||
                            s.Contains(ResMacros.SETLEDSTATE) ||
                            s.Contains(ResMacros.SETLOCALE) ||
                            s.Contains(ResMacros.SETREGISTRYVALUE) ||
                            s.Contains(ResMacros.SETRTSETTING) ||
                            s.Contains(ResMacros.USERINPUT) ||
                            s.Contains(ResMacros.READTAG) ||
                            s.Contains(ResMacros.WRITETAG))
                        {
                            // Counts entries from 1, including entries that are copied verbatim,
                            // and is the position reported in CANNOT_CONVERT_TAG_IN_MACRO errors.
                            int iCodeLine = 0;
                            while (s.Length > 0)
                            {
                                iCodeLine++;
                                string sCode;
                                // Entries are separated by a blank line. Each pass of the loop
                                // takes the text up to the next double newline and drops the
                                // separator, and the last entry is whatever remains. For example,
                                // "h1\ncall1\n\nh2\ncall2" yields "h1\ncall1" and then
                                // "h2\ncall2".
                                int nNextLinePos = s.IndexOf("\n\n", StringComparison.Ordinal);
                                if (nNextLinePos > -1)
                                {
                                    sCode = s.Substring(0, nNextLinePos);
                                    s = s.Substring(nNextLinePos + "\n\n".Length);
                                }
                                else
                                {
                                    sCode = s;
                                    s = "";
                                }

                                // Trailing line feeds are removed, so a final entry such as
                                // "h\ncall\n" still splits into exactly two lines. A lone NUL
                                // entry is left for the final branch.
                                sCode = sCode.TrimEnd((char)0x0a);
                                // The branches form an else-if chain, so only the first command
                                // name found in an entry is handled, in this order. Branches
                                // guarded by bFoundMessageBox fall through to later checks, and
                                // finally to the verbatim copy, when no TAG slot was renamed.
                                // An entry that does not split into exactly header plus call is
                                // copied verbatim with its blank-line separator restored.
                                if (sCode != "\0" && sCode.Split('\n').Length != 2)
                                {
                                    sMacroCommands += sCode + "\n\n";
                                }
                                else if (bFoundMessageBox && sCode.IndexOf(ResMacros.MESSAGEBOX, StringComparison.Ordinal) > -1)
                                {
                                    // In every branch below, the entry splits into exactly header
                                    // plus call.
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        // Four arguments, of which only the first two are checked
                                        // for TAG. The call is rebuilt under the MESSAGEBOX name
                                        // with its arguments joined by commas and no spaces, so
                                        // whitespace around the arguments is lost.
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 4);
                                        if (cmdParts.Count == 4)
                                        {
                                            for (int iPart = 0; iPart < cmdParts.Count; iPart++)
                                            {
                                                if ((iPart == 0) || (iPart == 1))
                                                {
                                                    if (cmdParts[iPart].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        cmdParts[iPart] = ResMacros.VARIABLE;
                                                    }
                                                }
                                            }
                                            // The first line of the entry is written back
                                            // unchanged; only the call line is rebuilt.
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.MESSAGEBOX + "(" + cmdParts[0];
                                            sMacroCommands += "," + cmdParts[1] + "," + cmdParts[2] + "," + cmdParts[3] + ")\n\n";
                                        }
                                    }
                                }
                                else if (sCode.IndexOf(ResMacros.CALLSTXFUNCTIONEX, StringComparison.Ordinal) > -1)
                                {
                                    // Unlike the MESSAGEBOX branch, this branch runs whether or
                                    // not a TAG slot was found; only the TAG renaming inside it
                                    // depends on that.
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        // Seven positions: position 0 stands alone, followed by
                                        // three pairs at (1,2), (3,4) and (5,6).
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 7);
                                        if (cmdParts.Count == 7)
                                        {
                                            for (int iPart = 0; iPart < cmdParts.Count; iPart++)
                                            {
                                                // The second member of each pair is matched against
                                                // type keywords ignoring case. "long" becomes "int",
                                                // "double" is lowercased and "const ref string"
                                                // becomes "string"; any other text stays as written.
                                                if ((iPart == 2) || (iPart == 4) || (iPart == 6))
                                                {
                                                    switch (cmdParts[iPart].ToLower())
                                                    {
                                                        case "long":
                                                            cmdParts[iPart] = "int";
                                                            break;
                                                        case "double":
                                                            cmdParts[iPart] = "double";
                                                            break;
                                                        case "const ref string":
                                                            cmdParts[iPart] = "string";
                                                            break;
                                                    }
                                                }
                                                // The first member of each pair is renamed from TAG
                                                // to VARIABLE only when the external list had a TAG
                                                // slot.
                                                if (bFoundMessageBox)
                                                {
                                                    if ((iPart == 1) || (iPart == 3) || (iPart == 5))
                                                    {
                                                        if (cmdParts[iPart].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            cmdParts[iPart] = ResMacros.VARIABLE;
                                                        }
                                                    }
                                                }
                                            }

                                            // A pair is emitted only when both of its members are
                                            // non-empty. For example, a call whose arguments are
                                            // f, x, Long and nothing more comes out with f,x,int,
                                            // and the missing pairs are dropped instead of being
                                            // left as empty commas.
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.CALLSTXFUNCTIONEX + "(" + cmdParts[0];
                                            if (!string.IsNullOrEmpty(cmdParts[1]) && !string.IsNullOrEmpty(cmdParts[2]))
                                                sMacroCommands += "," + cmdParts[1] + "," + cmdParts[2];
                                            if (!string.IsNullOrEmpty(cmdParts[3]) && !string.IsNullOrEmpty(cmdParts[4]))
                                                sMacroCommands += "," + cmdParts[3] + "," + cmdParts[4];
                                            if (!string.IsNullOrEmpty(cmdParts[5]) && !string.IsNullOrEmpty(cmdParts[6]))
                                                sMacroCommands += "," + cmdParts[5] + "," + cmdParts[6];
                                            sMacroCommands += ")\n\n";
                                        }
                                    }
                                }
                                else if (sCode.IndexOf(ResMacros.ENABLEGLOBALBUZZER, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 1);
                                        // The TAG rename happens before the tag lookup, so a
                                        // renamed argument matches the VARIABLE slot, which is
                                        // always present once bFoundMessageBox is set, and is not
                                        // looked up as a project tag. This branch runs whether or
                                        // not a TAG slot was found.
                                        if (bFoundMessageBox && cmdParts[0].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                        {
                                            cmdParts[0] = ResMacros.VARIABLE;
                                        }

                                        if (cmdParts.Count == 1)
                                        {
                                            // An argument is treated as a project tag name only if
                                            // it contains no double quote, is not a local variable
                                            // (compared lowercased) and is not an external slot
                                            // (compared ignoring case).
                                            if ((cmdParts[0].IndexOf('\"') < 0) && !Locals.Contains(cmdParts[0].ToLower()) && !DoesContainKey(dictExternVars, cmdParts[0]))
                                            {
                                                VariableItem tagItem = FindVariableFromTag(cmdParts[0]);
                                                if (tagItem != null)
                                                {
                                                    // A resolved tag becomes @ followed by its object
                                                    // ID; for example, a tag whose ObjectID is 42
                                                    // becomes @42.
                                                    cmdParts[0] = "@" + tagItem.ObjectID.ToString();
                                                }
                                                else
                                                {
                                                    var sTag = cmdParts[0];
                                                    // An unresolved name is logged with the macro SID
                                                    // and entry number. The original text is still
                                                    // emitted, so the entry is kept.
                                                    Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_CONVERT_TAG_IN_MACRO, sTag, sSID, iCodeLine.ToString(CultureInfo.InvariantCulture)));
                                                }
                                            }
                                        }
                                        // The output command name comes from ResXML and not
                                        // ResMacros, so the emitted call name can differ from the
                                        // one that matched.
                                        sMacroCommands += strCommands[0] + "\n" + ResXML.ENABLEGLOBALBUZZER + "(" + cmdParts[0] + ")\n\n";
                                    }
                                }
                                else if (bFoundMessageBox && sCode.IndexOf(ResMacros.GETRESOURCE, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        // NAVIGATE, SETCEDEVICEIP, SETCONTRAST and SETLOCALE
                                        // follow the same pattern. Only when a TAG slot was found
                                        // is the entry handled here; argument 0 is renamed if it
                                        // is TAG, and the call is rebuilt under its ResMacros name
                                        // with the trimmed argument.
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 1);
                                        if (cmdParts.Count == 1)
                                        {
                                            if (cmdParts[0].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                            {
                                                cmdParts[0] = ResMacros.VARIABLE;
                                            }
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.GETRESOURCE + "(" + cmdParts[0] + ")\n\n";
                                        }
                                    }
                                }
                                else if (bFoundMessageBox && sCode.IndexOf(ResMacros.NAVIGATE, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 1);
                                        if (cmdParts.Count == 1)
                                        {
                                            if (cmdParts[0].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                            {
                                                cmdParts[0] = ResMacros.VARIABLE;
                                            }
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.NAVIGATE + "(" + cmdParts[0] + ")\n\n";
                                        }
                                    }
                                }
                                else if (bFoundMessageBox && sCode.IndexOf(ResMacros.PLAYSOUND, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        // Two arguments. Only the first is checked for TAG, and
                                        // the second is passed through trimmed.
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 2);
                                        if (cmdParts.Count == 2)
                                        {
                                            if (cmdParts[0].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                            {
                                                cmdParts[0] = ResMacros.VARIABLE;
                                            }
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.PLAYSOUND + "(" + cmdParts[0] + "," + cmdParts[1] + ")\n\n";
                                        }
                                    }
                                }
                                else if (sCode.IndexOf(ResMacros.SETBRIGHTNESS, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 1);
                                        // Uses the same resolution as ENABLEGLOBALBUZZER: the TAG
                                        // rename comes first, then any bare name is looked up as a
                                        // project tag, and the call is emitted under its ResXML
                                        // name.
                                        if (bFoundMessageBox && cmdParts[0].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                        {
                                            cmdParts[0] = ResMacros.VARIABLE;
                                        }

                                        if (cmdParts.Count == 1)
                                        {
                                            if ((cmdParts[0].IndexOf('\"') < 0) && !Locals.Contains(cmdParts[0].ToLower()) && !DoesContainKey(dictExternVars, cmdParts[0]))
                                            {
                                                VariableItem tagItem = FindVariableFromTag(cmdParts[0]);
                                                if (tagItem != null)
                                                {
                                                    cmdParts[0] = "@" + tagItem.ObjectID.ToString();
                                                }
                                                else
                                                {
                                                    var sTag = cmdParts[0];
                                                    Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_CONVERT_TAG_IN_MACRO, sTag, sSID, iCodeLine.ToString(CultureInfo.InvariantCulture)));
                                                }
                                            }
                                        }
                                        sMacroCommands += strCommands[0] + "\n" + ResXML.SETBRIGHTNESS + "(" + cmdParts[0] + ")\n\n";
                                    }
                                }
                                else if (bFoundMessageBox && sCode.IndexOf(ResMacros.SETCEDEVICEIP, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 1);
                                        if (cmdParts.Count == 1)
                                        {
                                            if (cmdParts[0].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                            {
                                                cmdParts[0] = ResMacros.VARIABLE;
                                            }
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.SETCEDEVICEIP + "(" + cmdParts[0] + ")\n\n";
                                        }
                                    }
                                }
                                else if (bFoundMessageBox && sCode.IndexOf(ResMacros.SETCONTRAST, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 1);
                                        if (cmdParts.Count == 1)
                                        {
                                            if (cmdParts[0].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                            {
                                                cmdParts[0] = ResMacros.VARIABLE;
                                            }
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.SETCONTRAST + "(" + cmdParts[0] + ")\n\n";
                                        }
                                    }
                                }
                                else if (sCode.IndexOf(ResMacros.SETLEDSTATE, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 3);
                                        // Three arguments. The first may be renamed from TAG,
                                        // while the second is the one resolved as a project tag.
                                        if (bFoundMessageBox && cmdParts.Count > 0 && cmdParts[0].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                        {
                                            cmdParts[0] = ResMacros.VARIABLE;
                                        }

                                        if (cmdParts.Count == 3)
                                        {
                                            // A literal 0 in the second position is left alone, as
                                            // are locals and external slots. No double-quote test
                                            // is made here, so quoted text in that position is
                                            // also looked up as a tag.
                                            if (!cmdParts[1].Equals("0") && !Locals.Contains(cmdParts[1].ToLower()) && !DoesContainKey(dictExternVars, cmdParts[1]))
                                            {
                                                VariableItem tagItem = FindVariableFromTag(cmdParts[1]);
                                                if (tagItem != null)
                                                {
                                                    cmdParts[1] = "@" + tagItem.ObjectID.ToString();
                                                }
                                                else
                                                {
                                                    var sTag = cmdParts[1];
                                                    Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_CONVERT_TAG_IN_MACRO, sTag, sSID, iCodeLine.ToString(CultureInfo.InvariantCulture)));
                                                }
                                            }
                                        }
                                        // Emitted under its ResXML name with all three arguments
                                        // in their original order.
                                        sMacroCommands += strCommands[0] + "\n" + ResXML.SETLEDSTATE + "(" + cmdParts[0] + "," + cmdParts[1] + "," + cmdParts[2] + ")\n\n";
                                    }
                                }
                                else if (bFoundMessageBox && sCode.IndexOf(ResMacros.SETLOCALE, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 1);
                                        if (cmdParts.Count == 1)
                                        {
                                            if (cmdParts[0].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                            {
                                                cmdParts[0] = ResMacros.VARIABLE;
                                            }
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.SETLOCALE + "(" + cmdParts[0] + ")\n\n";
                                        }
                                    }
                                }
                                else if (bFoundMessageBox && sCode.IndexOf(ResMacros.SETREGISTRYVALUE, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        // Only the middle one of the three arguments is checked
                                        // for TAG; SETRTSETTING below does the same.
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 3);
                                        if (cmdParts.Count == 3)
                                        {
                                            if (cmdParts[1].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                            {
                                                cmdParts[1] = ResMacros.VARIABLE;
                                            }
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.SETREGISTRYVALUE + "(" + cmdParts[0] + "," + cmdParts[1] + "," + cmdParts[2] + ")\n\n";
                                        }
                                    }
                                }
                                else if (bFoundMessageBox && sCode.IndexOf(ResMacros.SETRTSETTING, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 3);
                                        if (cmdParts.Count == 3)
                                        {
                                            if (cmdParts[1].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                            {
                                                cmdParts[1] = ResMacros.VARIABLE;
                                            }
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.SETRTSETTING + "(" + cmdParts[0] + "," + cmdParts[1] + "," + cmdParts[2] + ")\n\n";
                                        }
                                    }
                                }
                                else if (bFoundMessageBox && sCode.IndexOf(ResMacros.USERINPUT, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 4);
                                        if (cmdParts.Count == 4)
                                        {
                                            // Of the four arguments, the first three are checked
                                            // for TAG and the fourth is copied unchanged.
                                            for (int iIdx = 0; iIdx < 3; iIdx++)
                                            {
                                                if (cmdParts[iIdx].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    cmdParts[iIdx] = ResMacros.VARIABLE;
                                                }
                                            }
                                            sMacroCommands += strCommands[0] + "\n" + ResMacros.USERINPUT + "(" + cmdParts[0] + "," + cmdParts[1] + "," + cmdParts[2] + "," + cmdParts[3] + ")\n\n";
                                        }
                                    }
                                }
                                else if (sCode.IndexOf(ResMacros.WRITETAG, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        // The first argument names the tag, with surrounding
                                        // quotes stripped before any lookup. An empty first
                                        // argument is logged as "<empty parameter>" and still
                                        // emitted, empty.
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 3);
                                        if ((cmdParts.Count == 3) && (cmdParts[0].Length > 0))
                                        {
                                            // First tries the unquoted text as a tag name. A match
                                            // is replaced by the base class's variable string for
                                            // that item, wrapped in quotes.
                                            VariableItem tagItem = FindVariableFromTag(cmdParts[0].Trim('\"'));
                                            if (tagItem != null)
                                                cmdParts[0] = "\"" + CreateVarString(tagItem) + "\"";
                                            else
                                            {
                                                var sTag = cmdParts[0].Trim('\"');
                                                // UInt32.MaxValue marks that no usable ID was found.
                                                // Text starting with @ is parsed as an object ID,
                                                // which is kept only if IsVariableObject accepts it;
                                                // that call also supplies the object type name for
                                                // the variable string.
                                                UInt32 tagID = UInt32.MaxValue;
                                                string objectTypeName = string.Empty;
                                                if (sTag.IndexOf('@') == 0)
                                                {
                                                    tagID = JVConvert.ToUInt(sTag.TrimStart('@'));
                                                    if (!IsVariableObject(tagID, out objectTypeName))
                                                        tagID = UInt32.MaxValue;
                                                }
                                                if (tagID != UInt32.MaxValue)
                                                    cmdParts[0] = "\"" + CreateVarString(tagID, objectTypeName) + "\"";
                                                else
                                                    Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_CONVERT_TAG_IN_MACRO, sTag, sSID, iCodeLine.ToString(CultureInfo.InvariantCulture)));
                                            }
                                        }
                                        else
                                            Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_CONVERT_TAG_IN_MACRO, "<empty parameter>", sSID, iCodeLine.ToString(CultureInfo.InvariantCulture)));

                                        // The TAG rename of the second argument runs even when the
                                        // first argument failed to resolve.
                                        if (bFoundMessageBox && cmdParts.Count > 1 && cmdParts[1].Equals(ResMacros.TAG, StringComparison.OrdinalIgnoreCase))
                                        {
                                            cmdParts[1] = ResMacros.VARIABLE;
                                        }
                                        // The call is emitted as WRITEVARIABLE from ResXML in
                                        // place of the matched WRITETAG, with its three arguments
                                        // in order. An unresolved first argument stays as it was
                                        // written.
                                        sMacroCommands += strCommands[0] + "\n" + ResXML.WRITEVARIABLE + "(" + cmdParts[0] + "," + cmdParts[1] + "," + cmdParts[2] + ")\n\n";
                                    }
                                }
                                else if (sCode.IndexOf(ResMacros.READTAG, StringComparison.Ordinal) > -1)
                                {
                                    string[] strCommands = sCode.Split('\n');
                                    if (strCommands.Length == 2)
                                    {
                                        List<string> cmdParts = ExtractCommandParams(strCommands[1], 3);
                                        if ((cmdParts.Count == 3) && (cmdParts[0].Length > 0))
                                        {
                                            // Uses the same resolution as WRITETAG, except that a
                                            // tag found by name is written as its ID and name: an
                                            // item with ObjectID 7 and Name Speed becomes "@7 -
                                            // Speed" in quotes. Only the first argument is
                                            // changed.
                                            var sTag = cmdParts[0].Trim('\"');
                                            VariableItem tagItem = FindVariableFromTag(sTag);
                                            if (tagItem != null)
                                                cmdParts[0] = "\"@" + tagItem.ObjectID.ToString() + " - " + tagItem.Name + "\"";
                                            else
                                            {
                                                UInt32 tagID = UInt32.MaxValue;
                                                string objectTypeName = string.Empty;
                                                if (sTag.IndexOf('@') == 0)
                                                {
                                                    tagID = JVConvert.ToUInt(sTag.TrimStart('@'));
                                                    if (!IsVariableObject(tagID, out objectTypeName))
                                                        tagID = UInt32.MaxValue;
                                                }
                                                if (tagID != UInt32.MaxValue)
                                                    cmdParts[0] = "\"" + CreateVarString(tagID, objectTypeName) + "\"";
                                                else
                                                    Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_CONVERT_TAG_IN_MACRO, sTag, sSID, iCodeLine.ToString(CultureInfo.InvariantCulture)));
                                            }
                                        }
                                        else
                                            Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_CONVERT_TAG_IN_MACRO, "<empty parameter>", sSID, iCodeLine.ToString(CultureInfo.InvariantCulture)));

                                        // Emitted as READVARIABLE from ResXML with the other two
                                        // arguments unchanged.
                                        sMacroCommands += strCommands[0] + "\n" + ResXML.READVARIABLE + "(" + cmdParts[0] + "," + cmdParts[1] + "," + cmdParts[2] + ")\n\n";
                                    }
                                }
                                else
                                {
                                    // An entry that matched no command, or whose command needs a
                                    // TAG slot that was not found, is copied with its separator
                                    // restored. A lone NUL entry is copied without a separator.
                                    if (sCode != "\0")
                                        sMacroCommands += sCode + "\n\n";
                                    else
                                        sMacroCommands += "\0";
                                }
                            }
                            // CODE is rewritten only when the rebuilt text is non-empty, and it is
                            // encoded with the same UTF-16 Base64 scheme it was read with.
                            if (!string.IsNullOrEmpty(sMacroCommands))
                            {
                                string sMacroCommandsBase64 = System.Convert.ToBase64String(Encoding.Unicode.GetBytes(sMacroCommands));
                                XmlUtils.SetPropertyValue(macroNode, ResXML.CODE, sMacroCommandsBase64, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits the argument list of a single-line call into exactly nCount trimmed strings.
        /// Because the list is filled beforehand, missing arguments come back empty and arguments
        /// past nCount are dropped, and without an opening parenthesis every entry is empty. For
        /// example, with nCount 2, Foo("a,b", 5) gives "a,b" with its quotes, and 5.
        /// </summary>
        protected List<string> ExtractCommandParams(string sCommand, int nCount)
        {
            var result = new List<string>();
            for (int i = 0; i < nCount; i++) result.Add("");
            int nStart = sCommand.IndexOf('(');
            if (nStart > -1)
            {
                // Takes everything after the first opening parenthesis and removes all trailing
                // closing parentheses, not just one. A call ending in a nested call, such as
                // f(g(x)), therefore gives g(x without its own closing parenthesis.
                var sParams = sCommand.Substring(nStart + 1).TrimEnd(')');
                int nIdx = 0;
                bool bInQuote = false;
                foreach (var s in sParams)
                {
                    // Stops at the first character after the nCount-th top-level comma, which cuts
                    // off any extra arguments.
                    if (nIdx >= nCount) break;
                    // Quote characters are kept in the argument and toggle whether commas separate
                    // arguments. There is no escape handling, so the state flips at every double
                    // quote.
                    if (s == '\"')
                    {
                        bInQuote = !bInQuote;
                        result[nIdx] += s;
                        continue;
                    }

                    if (s == ',')
                    {
                        // A comma inside quotes does not end the argument. The comma itself is
                        // kept in the argument text.
                        if (bInQuote)
                        {
                            result[nIdx] += s;
                            continue;
                        }
                        // A comma outside quotes moves on to the next slot and is not stored.
                        nIdx++;
                        continue;
                    }
                    result[nIdx] += s;
                }
            }

            // Trimming after the loop removes the spaces that follow commas, so "a, b" gives "a"
            // and "b".
            for (int i = 0; i < result.Count; i++)
                result[i] = result[i].Trim();
            return result;
        }

        /// <summary>
        /// Reports whether the dictionary holds a key equal to sItem ignoring case, by scanning
        /// every key; a null or empty item is never found. This lets an argument match an external
        /// slot written in another letter case, which the dictionary's own case-sensitive lookup
        /// would miss.
        /// </summary>
        protected bool DoesContainKey(Dictionary<string, string> dictItems, string sItem)
        {
            if ((dictItems.Count < 0) || string.IsNullOrEmpty(sItem)) return false;
            foreach (var key in dictItems.Keys)
            {
                if (key.Equals(sItem, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }
    }
}
