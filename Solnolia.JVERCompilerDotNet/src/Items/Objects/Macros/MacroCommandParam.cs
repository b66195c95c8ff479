/*
 * Holds one macro command parameter: its source text, its compiled value, its value type and
 * whether it refers to a variable at runtime. SetValue converts the text according to the type the
 * owning command set beforehand. It resolves tag strings, local and extern variables, resources
 * and enum names, and clears the text when the value is invalid. Save later writes the type, the
 * integer value and the bit filter as one block. Before that, ParseParam resolves mask paths and
 * checks variable references against the project's files and compiled objects.
 */
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using AnimationDirection = Solnolia.Controls.Dialogs.MacroCmdDialogs.AnimateDirection;
using ValueProperty = Solnolia.Common.DataTypes.JetViewSystem.DynamicTargetProperty;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Macros
{
    [DebuggerDisplay("Name = {m_sName}, Wert = {m_sValue}, Typ = {m_type}, CanBeIndirect = {m_bCanBeIndirect}, IsIndirect = {m_bIsIndirect}")]
    public class MacroCommandParam : ISerialize
    {
        //Attribute
        private readonly MacroCommand m_parent;
        /// <summary>
        /// Source text as accepted; null when never set or after a failed SetValue, which
        /// HasValidValue reports.
        /// </summary>
        private string m_sValue;
        /// <summary>
        /// Compiled value, set through either its intValue or its floatValue member; Save writes
        /// intValue.
        /// </summary>
        private IntFloatUnion m_value;
        /// <summary>
        /// Type the text is converted to; SetValue may change it to OPVariable, Tag, LocalVar or
        /// EventParam when the text resolves to a variable.
        /// </summary>
        private CompilerValueType m_type;
        private bool m_bIsIndirect;
        private bool m_bCanBeIndirect;
        private string m_sName = "";
        /// <summary>
        /// Bit selection parsed from a tag string; Save writes it after the value even when no tag
        /// was given.
        /// </summary>
        private readonly BitFilter m_bitFilter = new BitFilter("");

        //Konstruktoren
        public MacroCommandParam(MacroCommand parent)
        {
            m_parent = parent;
            m_value.intValue = 0;
        }

        //Properties
        public MacroCommand Parent
        {
            get { return m_parent; }
        }

        public int RID
        {
            // The RID is assigned by the owning command, not stored here.
            get { return Parent.GetParamRID(this); }
        }

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public string Value
        {
            get
            {
                // Callers get an empty string instead of null; HasValidValue tells a missing value
                // from an empty one.
                if (m_sValue == null)
                {
                    return "";
                }
                return m_sValue;
            }
            set { m_sValue = value; }
        }

        /// <summary>
        /// Returns false for null input or an invalid conversion. For parameters that may be
        /// indirect, numbers and quoted strings are literals, with the quotes removed, and go on to
        /// the type conversion below. Any other text is taken as a variable reference, and the
        /// method returns true without the type conversion.
        /// </summary>
        public bool SetValue(string sValue)
        {
            if (sValue == null)
            {
                return false;
            }
            m_sValue = null;
            if (m_bCanBeIndirect)
            {
                m_bIsIndirect = sValue.Length > 0;
                if (CompilerUtil.IsNumber(sValue))
                {
                    m_sValue = sValue.Trim();
                    m_bIsIndirect = false;
                }
                else if (sValue.Length > 0 && sValue[0] == '"')
                {
                    m_sValue = sValue.Trim().TrimStart('"').TrimEnd('"');
                    m_bIsIndirect = false;
                }
                else
                {
                    m_sValue = sValue.Trim();
                    m_bIsIndirect = true;
                    // The text is first read as a communication tag string; a non-null object ID
                    // means it names a project variable.
                    CommunicationServiceUtils csUtils = CommunicationServiceUtils.Instance;
                    m_bitFilter.Set(csUtils.GetBitFilterFromTagString(m_sValue));
                    uint objID = csUtils.GetObjectIDFromTagString(m_sValue);
                    if (!CommunicationServiceUtils.IsNullID(objID))
                    {
                        string endpoint = csUtils.GetEndpointFromTagString(m_sValue);
                        // An object ID with no compiled variable logs 2206 and leaves value and
                        // type unchanged.
                        VariableBase variable = ObjectCompiler.This.GetVariable(objID);
                        if (variable == null)
                        {
                            ErrorLogger.Log(2206, m_parent.Parent.RID, m_parent.CmdLine);
                        }
                        else
                        {
                            // A variable with a tag source is referenced by its object ID on Linux
                            // targets. Otherwise it is registered with the tag source manager, and
                            // a returned ID below MinID is logged as 2206.
                            if (variable.HasTagSource)
                            {
                                if (ProjectMgr.Instance.IsJVERLinux)
                                {
                                    m_value.intValue = (int)objID;
                                    m_type = CompilerValueType.OPVariable;
                                }
                                else
                                {
                                    m_value.intValue = VarTagSourceMgr.AddTag(variable, endpoint);
                                    m_type = CompilerValueType.Tag;

                                    if (m_value.intValue < VarTagSourceMgr.MinID)
                                    {
                                        ErrorLogger.Log(2206, m_parent.Parent.RID, m_parent.CmdLine);
                                    }
                                }
                            }
                            else
                            {
                                m_value.intValue = variable.RID;
                                m_type = CompilerValueType.OPVariable;
                            }
                        }
                    }
                    else if (Parent.Parent.IsLocalVariable(m_sValue))
                    {
                        m_value.intValue = Parent.Parent.GetLocalVarRID(m_sValue);
                        m_type = CompilerValueType.LocalVar;
                    }
                    else
                    {
                        m_value.intValue = Parent.Parent.AddExternVar(m_sValue);
                        m_type = CompilerValueType.EventParam;
                    }

                    return true;
                }
            }

            // Parameters that cannot be indirect keep the text exactly as given, untrimmed and
            // with any quotes.
            if (m_sValue == null)
            {
                m_sValue = sValue;
            }

            bool bValid = true;
            bool bLogErrMsg = true;
            // Reset so that types whose text matches none of their cases, such as Direction or
            // ReferencePoint, end with 0.
            m_value.intValue = 0;
            switch (m_type)
            {
                // Any, String, Void and Empty all store the ID StringMgr returns for the text.
                case CompilerValueType.Any:
                    m_value.intValue = StringMgr.GetRID(m_sValue, 0);
                    break;
                case CompilerValueType.Bool:
                    bValid = m_sValue.CanConvertToBool();
                    m_value.intValue = JVConvert.toBool(m_sValue) ? 1 : 0;
                    break;
                case CompilerValueType.Int:
                    bValid = m_sValue.CanConvertToInt();
                    // Int, Short, Long, Byte and character use the same integer parse, with no
                    // narrower range check here.
                    m_value.intValue = JVConvert.toInt(m_sValue);
                    break;
                case CompilerValueType.Float:
                    bValid = m_sValue.CanConvertToDouble();
                    // Zoom's Factor also accepts words: text starting with Out in any case gives
                    // 0.8, and any other non-number gives 1.25. The text is then replaced by the
                    // stored value's string form.
                    if (!bValid && m_sName == "Factor" && Parent.Name == "Zoom")
                    {
                        if (m_sValue.StartsWith("Out", StringComparison.OrdinalIgnoreCase))
                        {
                            m_value.floatValue = (float)0.8;
                        }
                        else
                        {
                            m_value.floatValue = (float)1.25;
                        }
                        m_sValue = m_value.ToString();
                        bValid = true;
                    }
                    else
                    {
                        m_value.floatValue = (float)m_sValue.toDouble();
                    }
                    break;
                case CompilerValueType.String:
                    m_value.intValue = StringMgr.GetRID(m_sValue, 0);
                    break;
                case CompilerValueType.Void:
                    m_value.intValue = StringMgr.GetRID(m_sValue, 0);
                    break;
                case CompilerValueType.Short:
                    bValid = m_sValue.CanConvertToInt();
                    m_value.intValue = JVConvert.toInt(m_sValue);
                    break;
                case CompilerValueType.Long:
                    bValid = m_sValue.CanConvertToInt();
                    m_value.intValue = JVConvert.toInt(m_sValue);
                    break;
                case CompilerValueType.DWord:
                    bValid = JVConvert.CanConvertToDWord(m_sValue);
                    m_value.intValue = JVConvert.toInt(m_sValue);
                    break;
                case CompilerValueType.Word:
                    bValid = JVConvert.CanConvertToDWord(m_sValue);
                    m_value.intValue = JVConvert.toInt(m_sValue);
                    break;
                // Double parameters are narrowed to float before storing.
                case CompilerValueType.Double:
                    bValid = m_sValue.CanConvertToDouble();
                    m_value.floatValue = (float)m_sValue.toDouble();
                    break;
                case CompilerValueType.Byte:
                    bValid = m_sValue.CanConvertToInt();
                    m_value.intValue = JVConvert.toInt(m_sValue);
                    break;
                case CompilerValueType.character:
                    bValid = m_sValue.CanConvertToInt();
                    m_value.intValue = JVConvert.toInt(m_sValue);
                    break;
                case CompilerValueType.IPAdress:
                    // IP addresses are trimmed, checked for form and stored as a string ID.
                    m_sValue = m_sValue.Trim();
                    bValid = m_sValue.IsValidIPAdtress();
                    m_value.intValue = StringMgr.GetRID(m_sValue, 0);
                    break;
                // Non-numeric mask text is marked with -1 and resolved as a file path by
                // ParseParam during Save.
                case CompilerValueType.Mask:
                    if (m_sValue.CanConvertToInt())
                    {
                        m_value.intValue = JVConvert.toInt(m_sValue);
                    }
                    else
                    {
                        m_value.intValue = -1;
                    }
                    break;
                // Text that starts with @@ and gives no object ID is read as a variable pointer
                // and mapped to an object ID through the host callback; a result of 0 leaves the
                // value 0. Unlike the indirect branch above, Linux targets here store the
                // variable's RID.
                case CompilerValueType.OPVariable:
                    CommunicationServiceUtils csUtils = CommunicationServiceUtils.Instance;
                    m_bitFilter.Set(csUtils.GetBitFilterFromTagString(m_sValue));
                    uint objID = csUtils.GetObjectIDFromTagString(m_sValue);
                    if (CommunicationServiceUtils.IsNullID(objID) && m_sValue.StartsWith("@@"))
                    {
                        int varPtr = csUtils.GetVarPointerFromTagString(m_sValue);
                        objID = (uint)Compiler.This.JverCompiler.JvsCallback.GetObjectIDFromObjectPointer(Compiler.This.ProjectMgr.GuidProject, varPtr);
                        if (objID > 0)
                        {
                            m_value.intValue = (int)objID;
                            m_type = CompilerValueType.OPVariable;
                        }
                    }
                    else if (!CommunicationServiceUtils.IsNullID(objID))
                    {
                        VariableBase variable = ObjectCompiler.This.GetVariable(objID);
                        if (variable == null)
                        {
                            ErrorLogger.Log(2206, m_parent.Parent.RID, m_parent.CmdLine);
                        }
                        else
                        {
                            if (variable.HasTagSource)
                            {
                                if (ProjectMgr.Instance.IsJVERLinux)
                                {
                                    m_value.intValue = variable.RID;
                                    m_type = CompilerValueType.OPVariable;
                                }
                                else
                                {
                                    string endpoint = csUtils.GetEndpointFromTagString(m_sValue);
                                    m_value.intValue = VarTagSourceMgr.AddTag(variable, endpoint);
                                    m_type = CompilerValueType.Tag;

                                    if (m_value.intValue < VarTagSourceMgr.MinID)
                                    {
                                        ErrorLogger.Log(2206, m_parent.Parent.RID, m_parent.CmdLine);
                                    }
                                }
                            }
                            else
                            {
                                m_value.intValue = variable.RID;
                                m_type = CompilerValueType.OPVariable;
                            }
                        }
                    }
                    break;
                // Tag text that names an OP variable switches the type to OPVariable with that
                // RID; any other text only has to be a valid identifier and keeps the value 0.
                case CompilerValueType.Tag:
                    {
                        bool bLinux = ProjectMgr.Instance.IsJVERLinux;
                        bValid = m_sValue.Length > 0;
                        if (bValid)
                        {
                            int opVarRID = 0;
                            if (m_sValue.IsOPVarIdentifier(ref opVarRID))
                            {
                                m_type = CompilerValueType.OPVariable;
                                m_value.intValue = opVarRID;
                            }
                            else
                            {
                                bValid = m_sValue.IsValidIdentifier();
                            }
                        }
                    }
                    break;
                // Resource symbols are looked up uppercased, with surrounding quotes removed. An
                // ID below 1 logs 2207, clears the text and suppresses the generic 2208 message.
                case CompilerValueType.Resource:
                    bValid = m_sValue.Length > 0;
                    if (bValid)
                    {
                        string sSymbol = m_sValue;
                        sSymbol = sSymbol.ToUpper().Trim(new[] { '"' });
                        m_value.intValue = ResourceMgr.GetRuntimeId(sSymbol);
                        if (m_value.intValue < 1)
                        {
                            bValid = false;
                            ErrorLogger.Log(2207, m_parent.Parent.RID, m_parent.CmdLine);
                            m_sValue = null;
                            bLogErrMsg = false;
                        }
                    }
                    break;
                case CompilerValueType.Empty:
                    m_value.intValue = StringMgr.GetRID(m_sValue, 0);
                    break;
                case CompilerValueType.STXVarType:
                    // A type code of 0 or less logs 2221 in place of the generic message and
                    // clears the text.
                    m_value.intValue = (int)CompilerUtil.GetSTXVarType(m_sValue);
                    if (m_value.intValue <= 0)
                    {
                        ErrorLogger.Log(2221, Parent.RID, m_sValue, m_parent.CmdLine);
                        bValid = false;
                        m_sValue = null;
                        bLogErrMsg = false;
                    }
                    break;
                case CompilerValueType.Direction:
                    // Matched case-insensitively after stripping quotes; none stores -1, and
                    // unknown words keep 0 while the value stays valid.
                    switch (sValue.ToLower().Trim('"'))
                    {
                        case "up":
                            m_value.intValue = (int)AnimationDirection.Up;
                            break;
                        case "right":
                            m_value.intValue = (int)AnimationDirection.Right;
                            break;
                        case "down":
                            m_value.intValue = (int)AnimationDirection.Down;
                            break;
                        case "left":
                            m_value.intValue = (int)AnimationDirection.Left;
                            break;
                        case "none":
                            m_value.intValue = -1; //-1 == undefined
                            break;
                    }
                    break;
                case CompilerValueType.DisplayType:
                    try
                    {
                        // Spaces, parentheses and quotes are trimmed before parsing; any parse
                        // failure falls back to 1 without a message.
                        JVDisplayType jVDisplayType = (JVDisplayType)Enum.Parse(typeof(JVDisplayType), sValue.Trim(' ', '(', ')', '\"'));
                        m_value.intValue = (int)jVDisplayType;
                    }
                    catch (Exception)
                    {
                        m_value.intValue = 1;
                    }
                    break;
                case CompilerValueType.ObjectID:
                    m_value.intValue = -1; // -1 == undefined
                    // Only the part before the first dash counts. Example: "12 - Button" gives 12;
                    // text whose first part is not an integer gives -1.
                    string[] parts = sValue.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 0)
                    {
                        string trimedPart = parts[0].Trim('"', ' ');
                        m_value.intValue = trimedPart.toInt(-1);
                    }
                    break;
                case CompilerValueType.ReferencePoint:
                    // The raw argument is lowercased but not trimmed, so only these exact phrases
                    // map to 0 through 4; anything else keeps 0.
                    switch (sValue.ToLower())
                    {
                        case "top left":
                            m_value.intValue = 0;
                            break;
                        case "top right":
                            m_value.intValue = 1;
                            break;
                        case "bottom right":
                            m_value.intValue = 2;
                            break;
                        case "bottom left":
                            m_value.intValue = 3;
                            break;
                        case "center":
                            m_value.intValue = 4;
                            break;
                    }
                    break;
                case CompilerValueType.Property:
                    {
                        ValueProperty valueProperty;
                        // Names are matched case-insensitively after trimming quotes, spaces and
                        // tabs.
                        bValid = Enum.TryParse(sValue.Trim('"', ' ', '\t'), true, out valueProperty);
                        if (bValid)
                        {
                            m_value.intValue = (int)valueProperty;
                        }
                        else
                        {
                            ErrorLogger.Log(2208, m_parent.Parent.RID, m_sValue, m_parent.CmdLine);
                        }
                    }
                    break;
                default:
                    // A type with no conversion makes the value invalid without a message.
                    bValid = false;
                    bLogErrMsg = false;
                    m_sValue = null;
                    break;
            }
            // Other failures log 2208 here and clear the text, so HasValidValue turns false.
            if (!bValid && bLogErrMsg)
            {
                ErrorLogger.Log(2208, m_parent.Parent.RID, m_sValue, m_parent.CmdLine);
                m_sValue = null;
            }

            return bValid;
        }

        public void SetIntValue(int nValue)
        {
            m_value.intValue = nValue;
            // Keeps the text in step with the number, using invariant digits, so HasValidValue is
            // true afterwards.
            m_sValue = nValue.ToString(CultureInfo.InvariantCulture);
        }

        public bool HasValidValue
        {
            get { return m_sValue != null; }
        }

        public CompilerValueType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public bool CanBeIndirect
        {
            get { return m_bCanBeIndirect; }
            set { m_bCanBeIndirect = value; }
        }

        public bool IsIndirect
        {
            get { return m_bIsIndirect; }
        }

        #region Save Operation
        /// <summary>
        /// The block is always written. A failure in ParseParam is logged as 3008, and the type,
        /// the integer value and the bit filter are still written in that order before the block is
        /// closed.
        /// </summary>
        public void Save(CompilerStreamWriter writer)
        {
            ObjectWriter block = new ObjectWriter(writer, ItemType.MacroCmdParam, RID, 1);
            try
            {
                ParseParam();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(3008, m_parent.Parent.RID, m_parent.CmdLine, m_sValue, ex.Message);
            }
            finally
            {
                writer.Write((int)m_type);
                writer.Write(m_value.intValue);
                m_bitFilter.Save(writer);
                block.Close();
            }
        }
        #endregion

        /// <summary>
        /// Runs at save time, when all masks and objects are known; it only changes mask values,
        /// and for OP variables it only logs.
        /// </summary>
        private void ParseParam()
        {
            if (m_type == CompilerValueType.Mask)
            {
                // -1 marks text that SetValue could not read as a mask number.
                if (m_value.intValue == -1)
                {
                    // The text is treated as a path through the project folders with / as
                    // separator, compared case-insensitively.
                    string sRelMaskPath = m_sValue.Replace('\\', '/');
                    string sMaskName = new FileInfo(m_sValue).Name;
                    List<FileItem> maskFileItems = new List<FileItem>();
                    // Candidates are project mask files whose file name equals the last path
                    // component of the text.
                    foreach (FileItem maskFileItem in ProjectMgr.Instance.GetFiles(FileType.Mask))
                    {
                        if (new FileInfo(maskFileItem.FilePath).Name.Equals(sMaskName, StringComparison.OrdinalIgnoreCase))
                        {
                            maskFileItems.Add(maskFileItem);
                        }
                    }
                    if (maskFileItems.Count == 0)
                    {
                        ErrorLogger.Log(3005, m_parent.Parent.RID, m_parent.CmdLine, m_sValue);
                        return;
                    }
                    Dictionary<string, FileItem> maskFileItemDict = new Dictionary<string, FileItem>();
                    foreach (FileItem maskFileItem in maskFileItems)
                    {
                        string sMaskFilePathToCheck = new FileInfo(maskFileItem.FilePath).Name;
                        // Each candidate's key is built by prepending the names of its enclosing
                        // folder items, up to the first ancestor that is not a folder. Example:
                        // Main.msk in folder Screens inside folder Sub gives
                        // "sub/screens/main.msk", so the text must name the whole chain, as
                        // Sub\Screens\Main.msk.
                        for (FileItem parentFileItem = maskFileItem.Parent; parentFileItem != null && parentFileItem.FileType == FileType.Folder; parentFileItem = parentFileItem.Parent)
                        {
                            DirectoryInfo parentDirInfo = new DirectoryInfo(parentFileItem.FilePath);
                            if (!parentDirInfo.Exists)
                            {
                                ErrorLogger.Log(3009, m_parent.Parent.RID, m_parent.CmdLine, m_sValue, parentDirInfo.ToString());
                                return;
                            }
                            sMaskFilePathToCheck = parentDirInfo.Name + "/" + sMaskFilePathToCheck;
                        }
                        // Two candidates with the same folder chain make the reference ambiguous;
                        // this logs 3006, and the value stays -1.
                        if (maskFileItemDict.ContainsKey(sMaskFilePathToCheck.ToLower()))
                        {
                            ErrorLogger.Log(3006, m_parent.Parent.RID, m_parent.CmdLine, m_sValue);
                            return;
                        }
                        maskFileItemDict.Add(sMaskFilePathToCheck.ToLower(), maskFileItem);
                    }
                    FileItem fileItem;
                    if (!maskFileItemDict.TryGetValue(sRelMaskPath.ToLower(), out fileItem))
                    {
                        ErrorLogger.Log(3007, m_parent.Parent.RID, m_parent.CmdLine, m_sValue);
                        return;
                    }
                    if (!new FileInfo(fileItem.FilePath).Exists)
                    {
                        ErrorLogger.Log(3005, m_parent.Parent.RID, m_parent.CmdLine, m_sValue);
                        return;
                    }
                    // If no compiled mask has this path, the value stays -1 and 2209 is logged.
                    Mask mask = ObjectCompiler.This.FindMask(fileItem.FilePath);
                    if (mask != null)
                    {
                        m_value.intValue = mask.RID;
                    }
                    if (m_value.intValue < 0)
                    {
                        ErrorLogger.Log(2209, m_parent.Parent.RID, m_parent.CmdLine);
                    }
                }
            }

            if (m_type == CompilerValueType.OPVariable)
            {
                // Only values up to 32767 are looked up as objects; larger values are written
                // without this check.
                if (m_value.intValue <= 32767)
                {
                    ObjectsBase obj = ObjectCompiler.This.GetObjectByID(m_value.intValue);
                    if (obj != null)
                    {
                        // The exact runtime type must be VariableBase; an object of a derived
                        // class also logs 2225.
                        if (obj.GetType() != typeof(VariableBase))
                        {
                            ErrorLogger.Log(2225, m_parent.Parent.RID, m_parent.CmdLine);

                        }
                    }
                    else
                    {
                        ErrorLogger.Log(2224, m_parent.Parent.RID, m_parent.CmdLine);
                    }
                }
            }
        }
    }
}
