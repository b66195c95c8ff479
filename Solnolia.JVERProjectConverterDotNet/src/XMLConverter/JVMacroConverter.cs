/*
 * Rewrites the code of CMacro objects that mention ResMacros.CLEARALARMDIALOG. The code is read
 * from the Code property of the Macros sheet, base64-decoded as UTF-16 and cut into blocks at each
 * blank line ("\n\n"). Each block that mentions the name must be exactly two lines; it keeps its
 * first line and gets a second line that calls the name with empty parentheses. Other blocks are
 * kept, and the result is re-encoded the same way. The document is saved once if any macro was
 * rewritten.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using System;
using System.Text;
using System.Xml;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal class JVMacroConverter : CJVBaseConverter
    {
        public JVMacroConverter(SJVConverterInitialData intitialData) : base(intitialData, JVConversionItem.ObjectPool)
        {
        }

        /// <summary>
        /// Returns true in every path that completes, including when the pool has no macros.
        /// </summary>
        internal override bool Convert()
        {
            XmlNodeList macroNodes = Document.SelectNodes("JetView-ObjectPool/Objects/Object[@Class='CMacro']");
            if (macroNodes is not {Count: > 0})
            {
                return true;
            }

            bool changes = false;

            foreach (XmlNode macroNode in macroNodes)
            {
                XmlNode xPropertySheet = XmlUtils.GetPropertySheet(macroNode, ResXML.MACROS);
                string macroCode = XmlUtils.GetXmlProperty(xPropertySheet, ResXML.CODE);
                if (string.IsNullOrEmpty(macroCode))
                {
                    continue;
                }

                string newMacroCode = "";
                string macroString = Encoding.Unicode.GetString(System.Convert.FromBase64String(macroCode));

                // substitute ClearAlarmDialog
                if (!macroString.Contains(ResMacros.CLEARALARMDIALOG))
                {
                    continue;
                }

                // Consumes the decoded text block by block. Every kept block gets "\n\n" appended,
                // so a final block without a trailing separator gains one.
                string macroCodeCond = macroString;
                while (macroCodeCond.Length > 0)
                {
                    int nrSeperator = macroCodeCond.IndexOf("\n\n", StringComparison.Ordinal);
                    string block;
                    if (nrSeperator > -1)
                    {
                        block = macroCodeCond.Substring(0, nrSeperator);
                        macroCodeCond = macroCodeCond.Substring(nrSeperator + "\n\n".Length);
                    }
                    else
                    {
                        block = macroCodeCond;
                        macroCodeCond = "";
                    }

                    if (block.IndexOf(ResMacros.CLEARALARMDIALOG, StringComparison.Ordinal) > -1)
                    {
                        string[] funcArray = block.Split('\n');
                        // For example, a block with a header line and a body line becomes the
                        // header, a newline, the name followed by "()", and a blank line. A
                        // matching block with any other line count is dropped.
                        if (funcArray.Length == 2)
                        {
                            newMacroCode += funcArray[0] + "\n" + ResMacros.CLEARALARMDIALOG + "()\n\n";
                        }
                    }
                    else if (block != "\0")
                    {
                        newMacroCode += block + "\n\n";
                    }
                    else
                    {
                        newMacroCode += '\0';
                    }
                }

                if (string.IsNullOrEmpty(newMacroCode))
                {
                    continue;
                }

                // The rebuilt text is encoded as UTF-16 and then base64, matching the decoding
                // above.
                string encNewMacro = System.Convert.ToBase64String(Encoding.Unicode.GetBytes(newMacroCode));
                XmlUtils.SetPropertyValue(xPropertySheet, ResXML.CODE, encNewMacro, false);

                changes = true;
            }

            if (changes)
            {
                SaveDocument();
            }

            return true;
        }

        protected override void ResolveLinkedItems()
        {
            // no linkage for this converter 
        }
    }
}
