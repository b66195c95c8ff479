/*
 * Holds one compiled macro command: its name, RID, result variable, return type and ordered list
 * of typed parameters, all written out by Save. It is built in one of two ways. The constructor
 * taking a command line sends CallSTXFunctionEx and ConditionalExitMacro lines to their own
 * parsers and tries the factory's regex patterns for everything else. InitMacroCommand instead
 * reads the command definition from the platform XML, fills parameters from a regex match and then
 * runs the DoMacroCommandSpecificCompile hook that subclasses override. Most parse problems are
 * logged against the parent macro's RID rather than thrown, and show up later through IsValid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Macros
{
    [DebuggerDisplay("[RID]={_rid}, Name = {_name}, CmdLine = {_cmdLine}, ResultVar = {_resultVar}, ReturnType = {_returnType}")]
    public class MacroCommand : ISerialize, ICloneable
    {
        #region Private
        private Macro _parent;
        private int _rid;
        private String _name = String.Empty;
        /// <summary>
        /// Position in this list is the parameter index used by SetParam, GetParam and the regex
        /// groups, and the 1-based number returned by GetParamRID.
        /// </summary>
        protected readonly List<MacroCommandParam> ListParam = new List<MacroCommandParam>();
        /// <summary>
        /// Cleared by SetParam when an index is out of range or a value is rejected; IsValid
        /// returns it only after its own checks pass.
        /// </summary>
        private bool _isValid = true;
        private string _cmdLine = String.Empty;
        private string _resultVar = String.Empty;
        /// <summary>
        /// -1 means no result variable; Save writes this value as is.
        /// </summary>
        private int _resultRid = -1;
        private CompilerValueType _returnType = CompilerValueType.Empty;
        #endregion

        public MacroCommand()
        {
        }

        public MacroCommand(String sResultVar, String sCmdLine, Macro parent)
        {
            _parent = parent;
            _resultVar = sResultVar;
            _resultRid = -1;
            // Result variables are looked up by their lowercased name, so Speed and speed ask
            // StringMgr for the same key.
            if (_resultVar.Length > 0)
            {
                _resultRid = StringMgr.GetRID(_resultVar.ToLower(), 0);
            }
            _cmdLine = sCmdLine;

            // These prefix tests are case-sensitive and run before the regex patterns, so matching
            // lines never reach Create.
            if (sCmdLine.StartsWith("CallSTXFunctionEx"))
            {
                CompileCallSTXFunctionEx(sCmdLine);
                return;
            }

            if (sCmdLine.StartsWith("ConditionalExitMacro"))
            {
                CompileConditionalExit(sCmdLine);
                return;
            }

            Create();
        }

        #region Public
        public Macro Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public string CmdLine
        {
            get
            {
                return _cmdLine;
            }
            set
            {
                _cmdLine = value;
            }
        }

        public int RID
        {
            get
            {
                return _rid;
            }
            set
            {
                _rid = value;
            }
        }

        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Names are stored trimmed, so " Goto " is kept as "Goto".
                _name = value.Trim();
            }
        }

        public CompilerValueType ReturnType
        {
            get
            {

                return _returnType;
            }
            set
            {
                _returnType = value;
            }
        }

        public bool IsValid
        {
            get
            {

                // A command is valid only with a name, a RID of at least 1 and a valid value in
                // every parameter; Tag parameters may stay unresolved while
                // Compiler.IsMacroCompiling is set.
                if (_name.Length < 1)
                {
                    return false;
                }
                if (_rid < 1)
                {
                    return false;
                }

                foreach (MacroCommandParam param in ListParam)
                {
                    if (!param.HasValidValue)
                    {
                        if (Compiler.IsMacroCompiling && param.Type == CompilerValueType.Tag)
                        {
                            continue;
                        }
                        return false;
                    }
                }
                return _isValid;
            }
        }

        public bool IsCallSTXCommand
        {
            get { return MacroCommandFactory.IsCallSTXCommand(this); }
        }

        public bool IsCallSTXCommandEx
        {
            get { return MacroCommandFactory.IsCallSTXCommandEx(this); }
        }
        #endregion

        #region Private
        /// <summary>
        /// Tries each factory pattern in order and stops at the first one that matches. Group 1 of
        /// a match names the command, which the factory uses to set up this command's parameters.
        /// Groups 2 and on fill those parameters in order, and groups beyond the parameter count
        /// are dropped.
        /// </summary>
        protected void Create()
        {
            var matchSuccess = false;
            foreach (var szPattern in MacroCommandFactory.This.RegExPatterns)
            {
                try
                {
                    var regEx = new Regex(szPattern);
                    var matches = regEx.Matches(_cmdLine, 0);

                    //Fix for parsing potentially empty expression.
                    if ((matches.Count < 1) && (szPattern.Contains(ResMacros.NAVIGATE)) && (_cmdLine.Contains(ResMacros.NAVIGATE)))
                    {
                        // The fallback accepts any text between the parentheses, so Navigate()
                        // yields an empty second group instead of no match.
                        var regExNav = new Regex(@"(Navigate)\s*\(\s*(\""?.*\""?)\s*\)");
                        matches = regExNav.Matches(_cmdLine, 0);
                    }

                    if (matches.Count > 0)
                    {
                        matchSuccess = true;
                        foreach (Match match in matches)
                        {
                            // nParam restarts at 0 for each match, so each match fills the
                            // parameters from the first one.
                            int nParam = 0;
                            for (int nMachtIndex = 1; nMachtIndex < match.Groups.Count; nMachtIndex++)
                            {
                                if (nMachtIndex == 1)
                                {
                                    // An unknown name ends Create at once: InvalidCompilerCmd is
                                    // not logged and the command is not registered as a CallSTX
                                    // call.
                                    if (!MacroCommandFactory.This.Create(this, match.Groups[nMachtIndex].Value))
                                    {
                                        ErrorLogger.Log(EC.MacroCommandUnknown, Parent.RID, new object[] { CmdLine });
                                        return;
                                    }
                                }
                                else
                                {
                                    if (nParam < ListParam.Count)
                                    {
                                        SetParam(nParam++, match.Groups[nMachtIndex].Value);
                                    }
                                }
                            }
                        }
                        break;//We found it!
                    }

                }
                catch (Exception ex)
                {
                    // A pattern that throws, for example one that is not a valid regex, is logged
                    // and the next pattern is tried.
                    ErrorLogger.Log(EC.InvalidCompilerPattern, Parent.RID, new object[] { ex.Message });
                }
            }

            if (matchSuccess)
            {
                // Registration happens only after a pattern matched, so ProjectMgr receives
                // CallSTX commands with their parameters already set.
                if (IsCallSTXCommand)
                {
                    ProjectMgr.Instance.AddCallSTXCommand(this);
                }
            }
            else
            {
                ErrorLogger.Log(EC.InvalidCompilerCmd, Parent.RID, new object[] { CmdLine });
            }

        }

        /// <summary>
        /// Parses the comma-separated form by hand. Example: CallSTXFunctionEx(right,speed,INT)
        /// splits into "CallSTXFunctionEx(right", "speed" and "INT)". Removing the command name
        /// held in _name and the '(' leaves the function name right. Then speed and INT form one
        /// VarName/VarType pair, with the final ')' removed from INT.
        /// </summary>
        private void CompileCallSTXFunctionEx(string sCmdLine)
        {
            if (!MacroCommandFactory.This.Create(this, "CallSTXFunctionEx"))
            {
                ErrorLogger.Log(EC.MacroCommandUnknown, Parent.RID, new object[] { CmdLine });
                return;
            }

            var cmdLineParts = sCmdLine.Split(',');

            //Command = CallSTCFunction("right",1,'R')
            if (cmdLineParts.Length > 0)
            {
                cmdLineParts[0] = cmdLineParts[0].Replace(_name, " ");
                cmdLineParts[0] = cmdLineParts[0].Replace('(', ' ');
                // A ')' is stripped from the first part only when there are no further arguments,
                // as in CallSTXFunctionEx(f).
                if (cmdLineParts.Length == 1)
                {
                    cmdLineParts[0] = cmdLineParts[0].Replace(')', ' ');
                }

                var functionName = cmdLineParts[0].Trim();

                SetParam(0, functionName);
            }

            //CallSTCFunction("right",1,'R')

            bool bOK = true;
            for (var i = 1; i < cmdLineParts.Length; i++)
            {
                var nVarIndex = 0;
                // Parts are consumed in pairs; a last part without a partner, as in
                // CallSTXFunctionEx(f,a), adds no parameter.
                if (cmdLineParts.Length > i + 1)//VarName + VarType exists
                {
                    var szVarName = cmdLineParts[i].Trim();
                    i++; //Advance to VarType
                    // Only the last part carries the closing parenthesis, so ')' is removed just
                    // from it.
                    if (i == cmdLineParts.Length - 1)
                    {
                        cmdLineParts[i] = cmdLineParts[i].Replace(')', ' ');
                    }
                    var szVarType = cmdLineParts[i].Trim();

                    //VarName
                    AddParam("VarName" + nVarIndex.ToString(CultureInfo.InvariantCulture), CompilerValueType.String, true);
                    if (!ListParam[ListParam.Count - 1].SetValue(szVarName))
                    {
                        bOK = false;
                    }

                    //VarType
                    AddParam("VarType" + nVarIndex.ToString(CultureInfo.InvariantCulture), CompilerValueType.STXVarType, false);
                    if (!ListParam[ListParam.Count - 1].SetValue(szVarType))
                    {
                        bOK = false;
                    }
                }
            }
            // The command is registered with ProjectMgr only if every name and type value was
            // accepted.
            if (bOK)
            {
                ProjectMgr.Instance.AddCallSTXCommandEx(this);
            }
        }

        /// <summary>
        /// Replaces the factory's parameters with three: OP1, OP2 and Operation. Example:
        /// ConditionalExitMacro(speed &gt;= 10) gives the condition speed &gt;= 10. The first
        /// operator character is '&gt;' and the next is '=', so the operation is &gt;=, OP1 is
        /// speed and OP2 is 10.
        /// </summary>
        private void CompileConditionalExit(string sCmdLine)
        {
            if (!MacroCommandFactory.This.Create(this, "ConditionalExitMacro") || sCmdLine == null)
            {
                ErrorLogger.Log(EC.MacroCommandUnknown, Parent.RID, new object[] { CmdLine });
                return;
            }


            int index = sCmdLine.IndexOf("ConditionalExitMacro", StringComparison.InvariantCulture);
            if (index < 0)
            {
                return;
            }

            string szCondition = sCmdLine.Substring(index + "ConditionalExitMacro".Length);
            // Every leading '(' and every trailing ')' is removed, not only one pair.
            szCondition = szCondition.TrimStart('(').TrimEnd(')');

            string sOperand1 = "", sOperand2 = "";
            string sOperation = "=";

            index = szCondition.IndexOfAny("=!<>".ToCharArray());
            // With no operator, or one that is the last character, both operands stay empty and
            // the operation keeps its default "=".
            if (index > -1 && (index < (szCondition.Length - 1)))
            {
                // Spaces around the operator are optional: "x = 5" and "x=5" both give "x" here.
                sOperand1 = szCondition.Substring(0, index).Trim();
                // Only a following '=' makes a two-character operator, so "a == b" yields "==" and
                // "a ! b" yields "!", and the switch below rejects both.
                if (szCondition[index + 1] == '=')
                {
                    sOperation = szCondition.Substring(index, 2);
                    // Spaces after the operator are trimmed too, e.g. "a >= b" gives "b".
                    sOperand2 = szCondition.Substring(index + 2).Trim();
                }
                else
                {
                    sOperation = szCondition.Substring(index, 1);
                    sOperand2 = szCondition.Substring(index + 1).Trim();
                }
            }

            // Drops the parameters created from the command definition, so the three added below
            // are the only ones, in this order.
            ListParam.Clear();

            // Numbers and anything containing a double quote become string literals with the
            // quotes trimmed. Names known as locals of the parent macro use their local RID. Any
            // other name is added to the parent as an external variable and stored as an event
            // parameter.
            if (sOperand1.IsNumeric() || sOperand1.IndexOf('"') > -1)
            {
                AddParam("OP1", CompilerValueType.String, false);
                ListParam[ListParam.Count - 1].SetValue(sOperand1.Trim('"'));
            }
            else if (Parent.IsLocalVariable(sOperand1))
            {
                AddParam("OP1", CompilerValueType.LocalVar, true);
                int rid = Parent.GetLocalVarRID(sOperand1);
                ListParam[ListParam.Count - 1].SetIntValue(rid);
            }
            else
            {
                int rid = Parent.AddExternVar(sOperand1);
                AddParam("OP1", CompilerValueType.EventParam, true);
                ListParam[ListParam.Count - 1].SetIntValue(rid);
            }
            // OP2 is classified by the same rules as OP1.
            if (sOperand2.IsNumeric() || sOperand2.IndexOf('"') > -1)
            {
                AddParam("OP2", CompilerValueType.String, false);
                ListParam[ListParam.Count - 1].SetValue(sOperand2.Trim('"'));
            }
            else if (Parent.IsLocalVariable(sOperand2))
            {
                AddParam("OP2", CompilerValueType.LocalVar, true);
                int rid = Parent.GetLocalVarRID(sOperand2);
                ListParam[ListParam.Count - 1].SetIntValue(rid);
            }
            else
            {
                int rid = Parent.AddExternVar(sOperand2);
                AddParam("OP2", CompilerValueType.EventParam, true);
                ListParam[ListParam.Count - 1].SetIntValue(rid);
            }
            ConditionalOperation operation = ConditionalOperation.None;
            switch (sOperation)
            {
                case "=":
                    operation = ConditionalOperation.Equal;
                    break;
                case "!=":
                    operation = ConditionalOperation.NotEqual;
                    break;
                case "<":
                    operation = ConditionalOperation.LessThan;
                    break;
                case ">":
                    operation = ConditionalOperation.GreaterThan;
                    break;
                case "<=":
                    operation = ConditionalOperation.LessOrEqualThan;
                    break;
                case ">=":
                    operation = ConditionalOperation.GreaterOrEqualThan;
                    break;
                // An unsupported operator is logged, but the Operation parameter is still added,
                // holding the integer value of ConditionalOperation.None.
                default:
                    ErrorLogger.Log(EC.ConditionalOpNotSupported, Parent.RID, new object[] { sCmdLine });
                    break;
            }

            AddParam("Operation", CompilerValueType.Short, false);
            // The operation is stored as the enum's integer, written as invariant text.
            ListParam[ListParam.Count - 1].SetValue(((int)operation).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Appends a parameter without a value; its position in ListParam becomes its index.
        /// </summary>
        public void AddParam(String sParam, CompilerValueType type, bool bCanBeIndirect)
        {
            var param = new MacroCommandParam(this)
                            {
                                Name = sParam,
                                Type = type,
                                CanBeIndirect = bCanBeIndirect
                            };

            ListParam.Add(param);
        }

        public MacroCommandParam GetParam(int nIndex)
        {
            // An out-of-range index gives null rather than an exception.
            if ((nIndex < 0) || (nIndex >= ListParam.Count))
            {
                return null;
            }

            return ListParam[nIndex];
        }

        public int GetParamCount()
        {
            return ListParam.Count;
        }

        /// <summary>
        /// Returns the 1-based position of param, compared with ==, or 0 when it is not in this
        /// command. Example: the third parameter gives 3.
        /// </summary>
        public int GetParamRID(MacroCommandParam param)
        {
            var nRID = 0;
            foreach (var listedParam in ListParam)
            {
                nRID += 1;
                if (param == listedParam)
                {
                    return nRID;
                }
            }
            return 0;
        }

        public bool SetParam(int nIndex, String sParam)
        {
            // An out-of-range index marks the whole command invalid as well as returning false.
            if (nIndex < 0 || nIndex >= ListParam.Count)
            {
                _isValid = false;
                return false;
            }

            // For CallSTX commands, parameter 0 is the function name; a reserved STX keyword is
            // logged, but the value is still set.
            if (IsCallSTXCommand && nIndex == 0)
            {
                if (PlatformMgr.IsReservedSTXKeyWord(sParam))
                {
                    ErrorLogger.Log(EC.STXReservedKeyWord, Parent.RID, new object[] { CmdLine });
                }
            }
            else if (IsCallSTXCommandEx && nIndex == 0)
            {
                if (PlatformMgr.IsReservedSTXKeyWord(sParam))
                {
                    ErrorLogger.Log(EC.STXReservedKeyWord, Parent.RID, new object[] { CmdLine });
                }
            }

            // A rejected value only clears _isValid; the method still returns true, so callers see
            // the failure through IsValid.
            if (!ListParam[nIndex].SetValue(sParam))
            {
                _isValid = false;
            }
            return true;
        }
        #endregion

        #region ISerialize Members

        /// <summary>
        /// The items are copied into a new List&lt;ISerialize&gt; because a
        /// List&lt;MacroCommandParam&gt; cannot be passed where a List&lt;ISerialize&gt; is
        /// expected.
        /// </summary>
        protected List<ISerialize> ParamSerializeItems
        {
            get
            {
                var arrItems = new List<ISerialize>();
                foreach (var param in ListParam)
                {
                    arrItems.Add(param);
                }
                return arrItems;
            }
        }

        public void Save(CompilerStreamWriter writer)
        {
            // The fields below go inside the object block in a fixed order: result RID, return
            // type as an int, then the parameter collection. om.Close ends the block only after
            // all of them.
            var om = new ObjectWriter(writer, ItemType.MacroCmd, _rid, 1);
            writer.Write(_resultRid);
            writer.Write((int) _returnType);

            var cm = new CollectionWriter(writer);
            cm.WriteItems(ParamSerializeItems, CollectionType.MacroCmdParams);
            om.Close();
        }
        #endregion

        /// <summary>
        /// The base returns null; subclasses such as ExecuteFunctionMacroCommand return a new
        /// instance.
        /// </summary>
        public virtual object Clone()
        {
            return null;
        }

        /// <summary>
        /// InitMacroCommand runs this hook after the parameters get their raw values; the base does
        /// nothing, and its result is ignored there.
        /// </summary>
        public virtual bool DoMacroCommandSpecificCompile()
        {
            return false;
        }

        /// <summary>
        /// Returns false without changing anything when any input is missing, the match did not
        /// succeed or the platform data is not valid.
        /// </summary>
        internal bool InitMacroCommand(string cmdName, Macro parent, string cmdLine, string sResultVar, Match match)
        {
            if (String.IsNullOrEmpty(cmdName) || parent == null || String.IsNullOrEmpty(cmdLine) || match == null || !match.Success || !PlatformMgr.IsValid)
            {
                return false;
            }

            // The command definition is found by its trimmed name in the platform XML; its ID
            // attribute becomes the RID and its ResultType the return type.
            var nodeCommand = (XmlElement)PlatformMgr.Root.SelectSingleNode("Commands/Command[@Name='" + cmdName.Trim() + "']");
            if (nodeCommand == null)
            {
                return false;
            }
            
            _parent = parent;
            _cmdLine = cmdLine;
            _name = cmdName;
            _rid = XmlUtils.GetXmlNodeAttribute(nodeCommand, @"ID").toInt();
            // A blank result variable leaves _resultRid at -1.
            if (!String.IsNullOrWhiteSpace(sResultVar))
            {
                _resultVar = sResultVar;
                _resultRid = StringMgr.GetRID(_resultVar.ToLower(), 0);
            }

            _returnType = CompilerUtil.GetTypeFromString(XmlUtils.GetXmlNodeAttribute(nodeCommand, @"ResultType"));

            // Parameters are created in the order of the Parameter nodes, which fixes the index of
            // each one.
            var nodeParameters = nodeCommand.SelectNodes(@"Parameters/Parameter");
            if (nodeParameters != null)
            {
                foreach (XmlNode nodeParam in nodeParameters)
                {
                    string szName = XmlUtils.GetXmlNodeAttribute(nodeParam, "Name");
                    CompilerValueType nType = CompilerUtil.GetTypeFromString(XmlUtils.GetXmlNodeAttribute(nodeParam, @"Type"));
                    bool bCanBeIndirect = XmlUtils.GetXmlNodeAttribute(nodeParam, @"CanBeIndirect").toBool();
                    AddParam(szName, nType, bCanBeIndirect);
                }
            }

            var nIndex = 0;
            // Group 0 is the whole match and group 1 the command name, so values start at group 2;
            // they are stored raw through Value, without SetValue.
            for (int nMachtIndex = 2; nMachtIndex < match.Groups.Count; nMachtIndex++)
            {
                if (nIndex < ListParam.Count)
                {
                    ListParam[nIndex++].Value = match.Groups[nMachtIndex].Value;
                }
            }

            // Runs after the raw values are in place so a subclass can rewrite them, as
            // ExecuteFunctionMacroCommand does with local names.
            DoMacroCommandSpecificCompile();

            // Each value, raw or rewritten, is passed through SetValue once more; its result is
            // not checked here.
            foreach (var param in ListParam)
            {
                param.SetValue(param.Value);
            }
            // CallSTX commands are registered only after their parameters are final.
            if (IsCallSTXCommand)
            {
                ProjectMgr.Instance.AddCallSTXCommand(this);
            }

            return true;
        }
    }
}
