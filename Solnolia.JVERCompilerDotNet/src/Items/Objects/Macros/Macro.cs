/*
 * Compiles a macro object from its XML property sheet, which holds three parts. These are a
 * comma-separated list of local variable names, a Base64-encoded XML document of external
 * variables, and Base64-encoded code. The code is split into commands that the compiler's command
 * factory builds and verifies. Compilation runs inside the constructor, and validity reflects only
 * commands the factory built but marked invalid. OnSave then writes the variable names and values
 * as string-table RIDs around the command collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using Solnolia.Common;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Macros
{
    [DebuggerDisplay("RID={RID}, Type={Type}, Anzahl={m_listCommands.Count}")]
    public class Macro : ObjectsBase
    {
        protected ObjectCompiler m_objectCompiler;

        /// <summary>
        /// Matches "Tag." or "Local." followed by an identifier starting with a letter or
        /// underscore, such as "Tag.Speed" or "Local.count_1".
        /// </summary>
        protected string           TAGLOCAL_SEARCHPATTERN  = @"(Tag|Local)\.[a-zA-Z_]+\w*";
        protected List<MacroCommand> m_listCommands        = new List<MacroCommand>();
        protected List<MacroCommand> m_listInvalidCommands = new List<MacroCommand>();


        /// <summary>
        /// Both maps are keyed by MacroVariable.Key; IsLocalVariable and AddExternVar look up
        /// lower-cased names.
        /// </summary>
        protected Dictionary <string, MacroVariable> m_dictLocalVars  = new Dictionary<string, MacroVariable>();
        protected Dictionary <string, MacroVariable> m_dictExternVars = new Dictionary<string, MacroVariable>();

        public Macro(ObjectCompiler objCompiler, XmlNode macroNode) : base(macroNode)
        {
            m_objectCompiler = objCompiler;
            // Compile runs here and its return value is discarded, so callers check IsValid
            // instead.
            Version = 3;
            Compile(macroNode);
        }

        protected bool Compile(XmlNode macroNode)
        {
            // A failure while reading local variables is logged with 2201 and does not stop
            // compilation of the external variables or the code.
            XmlNode localVarNode = macroNode.SelectSingleNode("PropertySheet/Property[@Name='LocalVars']/Value");
            if (localVarNode != null)
            {
                if (localVarNode.FirstChild != null)
                {
                    try
                    {
                        string[] localVars = localVarNode.FirstChild.InnerText.Split(',');
                        foreach (string localVar in localVars)
                        {
                            MacroVariable macroVar = new MacroVariable(localVar, null);
                            if (macroVar.IsValid)
                            {
                                m_dictLocalVars[macroVar.Key] = macroVar;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ErrorLogger.Log(2201, RID, e.Message);
                        Trace.TraceError(e.Message);
                    }
                } 
            }

            //Extern Variables
            XmlNode externVarNode = macroNode.SelectSingleNode("PropertySheet/Property[@Name='ExternVars']/Value");
            if (externVarNode != null)
            {
                if (externVarNode.FirstChild != null)
                {
                    try
                    {
                        // The external variables are a Base64 string holding an XML document whose
                        // vars/var elements each become a MacroVariable. Entries with the same key
                        // overwrite earlier ones.
                        string xmlDocString = Compiler.This.DecodeBase64(externVarNode.FirstChild.InnerText);
                        if(!string.IsNullOrEmpty(xmlDocString))
                        {
                            XmlDocument xmlExternVars = new XmlDocument();
                            xmlExternVars.LoadXml(xmlDocString);
                            if(xmlExternVars.DocumentElement != null)
                            {
                                XmlNodeList varNodeList = xmlExternVars.DocumentElement.SelectNodes("vars/var");
                                if(varNodeList != null)
                                {
                                    foreach(var item in varNodeList)
                                    {
                                        XmlNode varNode = (XmlNode) item;
                                        MacroVariable macroVar = new MacroVariable(varNode);
                                        if(macroVar.IsValid)
                                        {
                                            m_dictExternVars[macroVar.Key] = macroVar;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ErrorLogger.Log(2203, RID, e.Message);
                        Trace.TraceError(e.Message);
                    }
                } 
            }


            //CODE
            XmlNode macroValue = macroNode.SelectSingleNode("PropertySheet/Property[@Name='Code']/Value");
            if (macroValue == null)
            {
                // Without a Code property the macro has no commands, the 1001 warning for an empty
                // macro is not issued, and IsValid stays true.
                return false;
            }

            // Commands are separated by a blank line. Within a block the first line is the command
            // name and the second its parameters; further lines are ignored. Example: decoded text
            // "A\nx\n\nB\ny" gives command A with "x" and command B with "y". A block with a
            // single line is skipped without a log entry.
            string[] cmds = Compiler.This.DecodeBase64(macroValue.InnerText).Split(new[] { "\n\n" }, StringSplitOptions.None);
            foreach (string cmd in cmds)
            {
                
                string[] keyVal = cmd.Split(new []{'\n'});
                if (keyVal.Length >= 2)
                {
                    MacroCommand newMacroCommand = m_objectCompiler.MacroCmdFactory.CreateMacroCommand(keyVal[0], keyVal[1], this);
                    if (newMacroCommand != null)
                    {
                        if (newMacroCommand.IsValid)
                        {
                            m_listCommands.Add(newMacroCommand);
                            m_objectCompiler.MacroCmdFactory.VerifyCommand(newMacroCommand);
                        }
                        else    // Not a valid macro
                        {
                            // Only commands the factory built but marked invalid make IsValid
                            // false; a null result is logged with the same 1002 code but leaves
                            // validity unchanged.
                            ErrorLogger.Log(1002, RID, keyVal[1]);
                            m_listInvalidCommands.Add(newMacroCommand);
                        }
                    }
                    else
                    {
                        ErrorLogger.Log(1002, RID, keyVal[1]);
                    }
                }
            }

            if (m_listCommands.Count < 1)
            {
                WarningLogger.Log(1001, RID);
            }

            return IsValid;
        }

        public override bool IsValid
        {
            get { return m_listInvalidCommands.Count < 1; }
        }

        /// <summary>
        /// Returns the string-table RID of the lower-cased name without checking that it is a
        /// declared local variable.
        /// </summary>
        public int GetLocalVarRID(string sName)
        {
            return StringMgr.GetRID(sName.ToLower(), 0);
        }

        public bool IsLocalVariable(string sName)
        {
            return m_dictLocalVars.ContainsKey(sName.ToLower());
        }

        public bool IsExternVariable(string sName)
        {
            return m_dictExternVars.ContainsKey(sName);
        }

        /// <summary>
        /// Joins the display names with ',' in dictionary enumeration order; the result is empty
        /// when there are no external variables.
        /// </summary>
        public string ExternVarNames
        {
            get
            {
                string externVars = "";
                foreach (string key in m_dictExternVars.Keys)
                {
                    MacroVariable macroVar = m_dictExternVars[key];
                    if(externVars == "")
                    {
                        externVars = macroVar.Name;
                    }
                    else
                    {
                        externVars = externVars + "," + macroVar.Name;
                    }
                }
                return externVars;
            }
        }

        /// <summary>
        /// Adds the name only when its lower-cased form is not yet a key. It returns the
        /// lower-cased name's string-table RID in either case, so repeated calls give the same RID.
        /// </summary>
        public int AddExternVar(string sName)
        {
            if(!m_dictExternVars.ContainsKey(sName.ToLower()))
            {
                MacroVariable macroVar = new MacroVariable(sName, null);
                if (macroVar.IsValid)
                {
                    m_dictExternVars[macroVar.Key] = macroVar;
                }
            }

            return StringMgr.GetRID(sName.ToLower(), 0);
        }

        protected List<ISerialize> CommandSerializeItems
        {
            get
            {
                List<ISerialize> items = new List<ISerialize>();
                foreach (MacroCommand cmd in m_listCommands)
                {
                    items.Add(cmd);
                }
                return items;
            }
        }
        
        public List<MacroCommand> MacroCommands
        {
            get { return m_listCommands; }
        }

        /// <summary>
        /// Stream order: local variable name RIDs, external variable name RIDs, the command
        /// collection, the external name RIDs a second time, then the external value RIDs. The last
        /// two lists are built in the same loop, so position n in each belongs to the same
        /// variable.
        /// </summary>
        public override void OnSave(CompilerStreamWriter writer)
        {
            CollectionWriter cWriter = new CollectionWriter(writer);
            
            List<int> localVarRIDs = new List<int>();
            foreach (string key in m_dictLocalVars.Keys)
            {
                int rid = StringMgr.GetRID(m_dictLocalVars[key].Name.ToLower(), 0);
                localVarRIDs.Add(rid);
            }

            cWriter.WriteRIDList(localVarRIDs, CollectionType.Strings, true);

            List<int> externVarRIDsKeys = new List<int>();
            List<int> externVarRIDsValues = new List<int>();
            foreach (string key in m_dictExternVars.Keys)
            {
                MacroVariable macroVar = m_dictExternVars[key];
                int rid = StringMgr.GetRID(macroVar.Name.ToLower(), 0);
                externVarRIDsKeys.Add(rid);
                // Values are registered with the macro's RID as the second argument, while names
                // use 0.
                rid = StringMgr.GetRID(macroVar.Value, m_nRID);
                externVarRIDsValues.Add(rid);
            }

            cWriter.WriteRIDList(externVarRIDsKeys, CollectionType.Strings, true);
            cWriter.WriteItems(CommandSerializeItems, CollectionType.MacroCmds);
            cWriter.WriteRIDList(externVarRIDsKeys, CollectionType.Strings, true);
            cWriter.WriteRIDList(externVarRIDsValues, CollectionType.Strings, true);
        }

        /// <summary>
        /// Writes nothing beyond OnSave for this type.
        /// </summary>
        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
        }
    }
}
