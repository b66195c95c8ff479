/*
 * Turns macro command lines into MacroCommand objects, using the command catalogue in the platform
 * XML document. CreateMacroCommand matches a line against the regex patterns that RegExPatterns
 * reads lazily, and takes capture group 1 as the command name. It then either clones a registered
 * prototype for commands with their own compile logic or builds a generic MacroCommand. Create
 * fills a command's name, RID, return type and parameter list from the matching Commands/Command
 * node, and VerifyCommand adds LED warnings for SetLEDState. The constructor publishes the
 * instance through the static This property, so the factory built last is the one reachable there.
 */
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERCompilerDotNet.Items.Objects.Macros;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Macros
{
    public class MacroCommandFactory
    {
        /// <summary>
        /// Owning compiler object; VerifyCommand reaches the project manager through it.
        /// </summary>
        private readonly ObjectCompiler _parent;
        /// <summary>
        /// Cache filled by RegExPatterns; an empty list means no pattern has been loaded yet.
        /// </summary>
        private readonly List<string> _listRegExCmdPattern;
        /// <summary>
        /// Prototypes keyed by the command name as captured by the patterns; CreateMacroCommand
        /// hands out clones, never the stored instance.
        /// </summary>
        private readonly Dictionary<string, MacroCommand> _macroSpecificCompileDict;

        public static MacroCommandFactory This { get; private set; }

        public MacroCommandFactory(ObjectCompiler parent)
        {
            _macroSpecificCompileDict = new Dictionary<string, MacroCommand>();
            This = this;
            _parent = parent;
            _listRegExCmdPattern = new List<string>();

            // MACROBEFEHLE, die einer eigenen verarbeitungslogik folgen
            _macroSpecificCompileDict.Add("ExecuteFunction", new ExecuteFunctionMacroCommand());
        }

        /// <summary>
        /// Returns false when the platform document is not loaded, no Command node has the trimmed
        /// name, or the node has no parameter list; otherwise true. The name is trimmed only for
        /// the lookup and is stored on cmd as passed. Parameters are added in document order.
        /// </summary>
        public bool Create(MacroCommand cmd, string name)
        {
            if (!PlatformMgr.IsValid)
            {
                return false;
            }

            XmlElement cmdNode = (XmlElement)PlatformMgr.Root.SelectSingleNode("Commands/" + "Command[@Name='" + name.Trim() + "']");
            if (cmdNode == null)
            {
                return false;
            }
            cmd.Name = name;
            cmd.RID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(cmdNode, "ID"));
            string sResultType = XmlUtils.GetXmlNodeAttribute(cmdNode, "ResultType");
            if (sResultType != string.Empty)
            {
                CompilerValueType resultType = CompilerUtil.GetTypeFromString(sResultType);

                // An unrecognised ResultType leaves cmd.ReturnType as it was.
                if (resultType != CompilerValueType.Unknown)
                {
                    cmd.ReturnType = resultType;
                }
            }
            // The clear-alarm-dialog command ignores the catalogue parameters and gets one fixed
            // Bool parameter that cannot be indirect.
            if (name.Equals(ResMacros.CLEARALARMDIALOG))
            {
                cmd.AddParam("ClearModalDialog", CompilerValueType.Bool, false);
            }
            else
            {
                XmlNodeList plist = cmdNode.SelectNodes("Parameters/Parameter");
                if (plist == null) { return false; }
                foreach (XmlNode attr in plist)
                {
                    string sParamName = XmlUtils.GetXmlNodeAttribute(attr, "Name");
                    CompilerValueType nParamValueType = CompilerUtil.GetTypeFromString(XmlUtils.GetXmlNodeAttribute(attr, "Type"));
                    bool bCanBeIndirect = JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(attr, "CanBeIndirect"));

                    cmd.AddParam(sParamName, nParamValueType, bCanBeIndirect);

                    // For a Navigate line that is not exactly one two-argument Navigate(...) call,
                    // the loop ends right after the current parameter, so only the parameters
                    // added so far are kept; the method still returns true. Example:
                    // Navigate("Main") has no comma, gives 0 matches and stops after the first
                    // catalogue parameter.
                    if (cmd.CmdLine.Contains(ResMacros.NAVIGATE))
                    {
                        if (new Regex(@"(Navigate)\s*\(\s*(\""?.*\""?)\s*\,\s*(\""?.*\""?)\s*\)").Matches(cmd.CmdLine).Count != 1)
                        {
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Only SetLEDState is checked; every finding is logged as a warning and the command is
        /// left unchanged.
        /// </summary>
        public void VerifyCommand(MacroCommand cmd)
        {
            if (cmd.Name.Equals("SetLEDState", StringComparison.OrdinalIgnoreCase))
            {
                if (_parent.Compiler.ProjectMgr.IsLEDDriverDisabled())
                {
                    WarningLogger.Log(1003, cmd.Parent.RID, cmd.Name);
                }

                MacroCommandParam cmdParam = cmd.GetParam(0);
                if (cmdParam != null && cmdParam.Name.Equals("SelectedLEDs", StringComparison.OrdinalIgnoreCase))
                {
                    // An indirect LED selection is known only at runtime, so the only check is
                    // whether at least one of the eight LEDs is enabled; the loop stops at the
                    // first enabled one.
                    if (cmdParam.IsIndirect)
                    {
                        bool result = false;
                        for (int i = 0; (i < 8) && !result; i++)
                        {
                            result = _parent.Compiler.ProjectMgr.IsLEDEnabledForVisu(i);
                        }
                        if (!result)
                        {
                            WarningLogger.Log(1004, cmd.Parent.RID, cmd.Name);
                        }
                    }
                    else
                    {
                        // A non-numeric value becomes -1 and, like 0, skips the per-LED check.
                        int nLedValue = JVConvert.toInt(cmdParam.Value, -1);
                        if (nLedValue > 0)
                        {
                            // Only the low eight bits reach the BitArray; bit i stands for LED i,
                            // reported 1-based. Example: 5 sets bits 0 and 2, so LEDs 1 and 3 are
                            // checked.
                            byte[] bytesLed = { (byte)nLedValue };
                            System.Collections.BitArray bitsLed = new System.Collections.BitArray(bytesLed);
                            for (int i = 0; i < 8; i++)
                            {
                                if (bitsLed.Get(i) && !_parent.Compiler.ProjectMgr.IsLEDEnabledForVisu(i))
                                {
                                    WarningLogger.Log(1006, cmd.Parent.RID, cmd.Name, i + 1);
                                }
                            }
                        }
                    }
                }
            }
        }

        public static bool IsCallSTXCommand(MacroCommand cmd)
        {
            return cmd.Name == "CallSTXFunction";
        }

        public static bool IsCallSTXCommandEx(MacroCommand cmd)
        {
            return cmd.Name == "CallSTXFunctionEx";
        }

        public List<string> RegExPatterns
        {
            get
            {
                // Once at least one pattern is loaded, later calls return the cache; while it is
                // still empty, each call reads the platform document again.
                if (_listRegExCmdPattern.Count > 0)
                {
                    return _listRegExCmdPattern;
                }
                if (!PlatformMgr.IsValid)
                {
                    return _listRegExCmdPattern;
                }

                // Only commands whose disabled attribute is exactly '0' contribute patterns.
                XmlNodeList lst = PlatformMgr.Root.SelectNodes("Commands/Command[@disabled='0']/RegExPattern");

                if (lst == null)
                {
                    return _listRegExCmdPattern;
                }

                foreach (XmlNode node in lst)
                {
                    // A RegExPattern node with no child or empty text is skipped, and any
                    // exception raised while reading it is swallowed.
                    try
                    {
                        if (!string.IsNullOrEmpty(node.FirstChild.InnerText))
                        {
                            _listRegExCmdPattern.Add(node.FirstChild.InnerText);
                        }
                    }
                    catch (Exception) { }
                }
                return _listRegExCmdPattern;
            }
        }

        /// <summary>
        /// Patterns are tried in catalogue order, and the first match with a non-empty group 1
        /// decides, even if a later pattern would also match. Returns null when nothing matches or
        /// a prototype fails to initialise. A pattern that throws is logged with code 1, and the
        /// next pattern is tried.
        /// </summary>
        internal MacroCommand CreateMacroCommand(string sResultVar, string sCmdLine, Macro parent)
        {
            // die Informationen sind aus dem Document Object Model der Platform
            foreach (string pattern in RegExPatterns)
            {
                try
                {
                    Regex regCmd = new Regex(pattern);
                    MatchCollection mc = regCmd.Matches(sCmdLine);
                    // If the catalogue's Navigate pattern finds nothing, the single-argument
                    // Navigate(target) form is tried on the same line.
                    if ((mc.Count < 1) && pattern.Contains(ResMacros.NAVIGATE) && sCmdLine.Contains(ResMacros.NAVIGATE))
                    {
                        Regex regExNavBack = new Regex(@"(Navigate)\s*\(\s*(\""?.*\""?)\s*\)");
                        mc = regExNavBack.Matches(sCmdLine);
                    }
                    if (mc.Count < 1)
                    {
                        continue;
                    }
                    // matched, wahrscheinlich, da es durchaus sein kann, dass 2 einen match liefern
                    // z.B. SetColor kann er von 2 regExp abgedeckt sein
                    foreach (Match match in mc)
                    {
                        if (match.Success)
                        {
                            string sCmdName = match.Groups[1].Value;

                            if (!string.IsNullOrEmpty(sCmdName))
                            {
                                MacroCommand cmd;
                                if (_macroSpecificCompileDict.TryGetValue(sCmdName, out cmd))
                                {
                                    // Each use gets its own clone, so line-specific data from
                                    // InitMacroCommand never lands on the registered prototype.
                                    cmd = cmd.Clone() as MacroCommand;

                                    // A failed initialisation ends the search with an error
                                    // instead of falling back to a generic command.
                                    if (cmd == null || !cmd.InitMacroCommand(sCmdName, parent, sCmdLine, sResultVar, match))
                                    {
                                        ErrorLogger.Log(EC.InvalidCompilerCmd, parent.RID, sCmdLine);
                                        return null;
                                    }
                                }
                                else
                                {
                                    cmd = new MacroCommand(sResultVar, sCmdLine, parent);
                                }

                                return cmd;
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    ErrorLogger.Log(1, parent.RID, exp.Message);
                }
            }
            return null;
        }
    }
}
