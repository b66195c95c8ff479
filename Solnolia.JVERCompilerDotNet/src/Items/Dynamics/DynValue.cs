/*
 * Turns one property text into a typed compiler value and writes it out. InitValue sorts the text
 * into empty, string, variable reference, float, bool or int. A leading "@" marks a variable,
 * which is resolved through the communication service and registered with the tag-source or OPC UA
 * source manager. Depending on source and platform, it is then stored as a variable ID, a
 * tag-source ID or an OPC UA source ID. The result lives in one int/float union whose meaning
 * follows the stored type. Owners call AddToActiveVarSourceItems to collect the registered source
 * IDs and Save to emit the value record.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Dynamics
{
    [DebuggerDisplay("Type={_valueType}, StringValue={StringValue}, Value={_intFloatUnionValue}")]
    public class DynValue : ISerialize
    {
        /// <summary>
        /// The parent's RID is attached to logged errors and string-table entries, and 0 is used
        /// when there is no parent.
        /// </summary>
        readonly ObjectsBase _parent;

        CompilerValueType _valueType = CompilerValueType.Unknown;
        /// <summary>
        /// Which member, int or float, is meaningful follows _valueType.
        /// </summary>
        IntFloatUnion _intFloatUnionValue;

        /// <summary>
        /// Only a DynamicIOItem owner lets the platform allow empty attributes.
        /// </summary>
        readonly Dynamic _dynamic;

        uint _varId;
        string _endpoint = "";
        int _LinuxStructureItemAccessPathRID;
        /// <summary>
        /// Set from the tag string of a variable reference; left unchanged for other values.
        /// </summary>
        readonly BitFilter _bitFilter = new BitFilter("");
        public int VarSourceTagID => _varSourceTagId;
        int _varSourceTagId;
        private int _varSourceOpcUaId;
        public int VarSourceOpcUaID => _varSourceOpcUaId;
        /// <summary>
        /// When true, Save writes RID; otherwise it writes 0 in that slot. Only the first
        /// constructor sets it.
        /// </summary>
        readonly bool _isDynProperty;

        public int LinuxStructureItemAccessPathRID => _LinuxStructureItemAccessPathRID;

        public uint BitMask => _bitFilter.BitMask;

        /// <summary>
        /// Stays -1 until the owner sets it, and is written only for dynamic properties.
        /// </summary>
        int _rid = -1;
        public int RID
        {
            get => _rid;
            set => _rid = value;
        }

        public DynValue(string sValue, ObjectsBase parent, bool bIsDynProperty)
        {
            _parent = parent;
            _isDynProperty = bIsDynProperty;
            _dynamic = null;
            InitValue(sValue);
        }

        public DynValue(Dynamic dynamic, string sValue, ObjectsBase parent)
        {
            _parent = parent;
            _dynamic = dynamic;
            InitValue(sValue);
        }

        /// <summary>
        /// Only a null sValue gives the Empty type, so the fallback float replaces the value only
        /// then. The FloatValue setter also switches the type to Float.
        /// </summary>
        public DynValue(Dynamic dynamic, string sValue, float fEmptyValue, ObjectsBase parent)
        {
            _parent = parent;
            _dynamic = dynamic;
            InitValue(sValue);
            if (IsEmpty)
                FloatValue = fEmptyValue;
        }

        public DynValue(Dynamic dynamic, XmlNode node, string sKeyName, ObjectsBase parent)
        {
            _parent = parent;
            _dynamic = dynamic;
            InitValue(node, sKeyName, null);
        }

        /// <summary>
        /// oEmptyValue is used only when the attribute is empty and the fallback is a float or
        /// double.
        /// </summary>
        public DynValue(Dynamic dynamic, XmlNode node, string sKeyName, object oEmptyValue, ObjectsBase parent)
        {
            _parent = parent;
            _dynamic = dynamic;
            InitValue(node, sKeyName, oEmptyValue);
        }

        public void InitValue(XmlNode node, string sKeyName, object oEmptyValue)
        {
            // The platform decides from parent, target property and key name; for other dynamics
            // this stays false.
            var canBeEmpty = false;

            if (_parent != null && _dynamic != null && _dynamic.DynamicType == DynamicType.DynamicIOItem)
                canBeEmpty = PlatformMgr.CanDynIOValueBeEmpty(_parent, _dynamic.TargetProperty, sKeyName);

            var s = XmlUtils.GetXmlProperty(node, sKeyName);

            // An empty attribute with a float or double fallback becomes that number as Float and
            // stops here. With no fallback and no platform permission, a warning is logged and the
            // empty text is still parsed below as a string. A fallback of another type, such as an
            // int, is ignored.
            if (s == "")
            {
                if (oEmptyValue != null)
                {
                    if (oEmptyValue is float || oEmptyValue is double)
                    {
                        FloatValue = JVConvert.toFloat(oEmptyValue);
                        _valueType = CompilerValueType.Float;
                        return;
                    }
                }
                else if (!canBeEmpty && _parent != null)
                {
                    // -> Property Value {0} should not be empty!"
                    WarningLogger.Log((int)ECompilerError.CMP_WRN_PROPY_VALUE_EMPTY, _parent.RID, sKeyName);
                }
            }

            InitValue(s);

            // A tag-source value with a negative ID means the source could not be resolved.
            if (_parent != null && !canBeEmpty && _valueType == CompilerValueType.Tag && _intFloatUnionValue.intValue < 0)
            {
                // -> DynamicIO: Source does not contain a valid value! (s={0}, p={1})
                WarningLogger.Log((int)ECompilerError.CMP_WRN_DYNIO_HAS_INVALID_VALUE, _parent.RID, s, sKeyName);
            }
        }

        public void InitValue(string sValue)
        {
            // Reset first, so paths that return early without assigning leave the value Unknown.
            _valueType = CompilerValueType.Unknown;

            StringValue = sValue;
            // null becomes Empty with an empty string value, so StringValue is never null
            // afterwards.
            if (StringValue == null)
            {
                StringValue = "";
                _valueType = CompilerValueType.Empty;
                return;
            }

            if (StringValue == "")
            {
                // Empty text is still stored as a string-table entry and typed String, not Empty.
                _intFloatUnionValue.intValue = StringMgr.GetRID(StringValue, _parent?.RID ?? 0);
                _valueType = CompilerValueType.String;
                return;
            }

            // Cleared only for non-empty text; the null and empty paths above keep any previous
            // path RID.
            _LinuxStructureItemAccessPathRID = 0;

            if (StringValue.IndexOf("@", System.StringComparison.Ordinal) == 0)
            {
                // ------------------------------------
                // Variable
                // ------------------------------------

                var csMgr = CommunicationServiceUtils.Instance;

                // The bit filter and the variable ID both come from the same tag string.
                _bitFilter.Set(csMgr.GetBitFilterFromTagString(StringValue));
                _varId = csMgr.GetObjectIDFromTagString(StringValue);

                // A bare "@" logs an error. Any other text with a null ID falls through to the
                // final return and stays Unknown.
                if (CommunicationServiceUtils.IsNullID(_varId))
                {
                    if (StringValue == "@")
                    {
                        // ->Tag ("{0}") with Variable ID == CS_NULL_ID is invalid!
                        ErrorLogger.Log((int)ECompilerError.CMP_ERR_ZERO_OBJECT_ID_NOT_ALLOWED, _parent?.RID ?? 0, _varId);
                        return;
                    }
                }
                else
                {
                    _endpoint = csMgr.GetEndpointFromTagString(StringValue, false);
                    // A provisional value: the raw variable ID reinterpreted as int, so IDs above
                    // int.MaxValue become negative, for example 4294967295 becomes -1. It stays
                    // when the variable is not found.
                    _intFloatUnionValue.intValue = unchecked((int)_varId);
                    _valueType = CompilerValueType.OPVariable;

                    var varItem = ObjectCompiler.This.GetVariable(_varId);
                    if (varItem == null)
                    {
                        // ->Variable ObjectID ("{0}") used in object ("{1}") does not exist in symbol.xml!
                        ErrorLogger.Log((int)ECompilerError.CMP_ERR_VARIABLE_DOESNOT_EXIST, _parent?.RID ?? 0, _varId, _parent?.RID ?? 0);
                        return;
                    }

                    if (varItem.HasTagSource)
                    {
                        // Registers the variable with its endpoint. An ID below MinID logs the
                        // missing-variable error, but processing continues.
                        _varSourceTagId = VarTagSourceMgr.AddTag(varItem, _endpoint);
                        if (_varSourceTagId < VarTagSourceMgr.MinID)
                        {
                            // ->Variable ObjectID ("{0}") used in object ("{1}") does not exist in symbol.xml!
                            ErrorLogger.Log((int)ECompilerError.CMP_ERR_VARIABLE_DOESNOT_EXIST, _parent?.RID ?? 0, _varId, _parent?.RID ?? 0);
                        }
                        // Linux targets keep the variable ID as OPVariable. Other targets store
                        // the tag-source ID with type Tag, which the XML overload of InitValue
                        // then checks for a negative value.
                        if (ProjectMgr.Instance.IsJVERLinux)
                        {
                            _intFloatUnionValue.intValue = unchecked((int)_varId);
                            _valueType = CompilerValueType.OPVariable;
                        }
                        else
                        {
                            _intFloatUnionValue.intValue = _varSourceTagId;
                            _valueType = CompilerValueType.Tag;
                        }
                        // On Linux the tag database may supply a structure access path for the
                        // endpoint, which is stored as a string-table RID.
                        if (ProjectMgr.Instance.IsJVERLinux && varItem.HasTagSource && varItem.VarTagSource.TagDBItem != null)
                        {
                            var sStructureItemAccessPath = varItem.VarTagSource.TagDBItem.GetStructureItemAccessPath(_endpoint);
                            if (!string.IsNullOrEmpty(sStructureItemAccessPath))
                            {
                                _LinuxStructureItemAccessPathRID = StringMgr.GetRID(sStructureItemAccessPath, 0);
                            }
                        }
                    }
                    else if (varItem.HasOpcUaSource)
                    {
                        // OPC UA sources are registered without an endpoint and stored as
                        // OPVariable on every platform.
                        _varSourceOpcUaId = VarOpcUaSourceMgr.Add(varItem);
                        if (_varSourceOpcUaId < VarOpcUaSourceMgr.MinID)
                        {
                            // ->Variable ObjectID ("{0}") used in object ("{1}") does not exist in symbol.xml!
                            ErrorLogger.Log((int)ECompilerError.CMP_ERR_VARIABLE_DOESNOT_EXIST, _parent?.RID ?? 0, _varId, _parent?.RID ?? 0);
                        }
                        _intFloatUnionValue.intValue = _varSourceOpcUaId;
                        _valueType = CompilerValueType.OPVariable;
                    }
                }
                return;
            }

            // The order matters: text accepted as a double becomes Float before the bool and int
            // checks run. Text that no parser accepts becomes a string-table RID.
            if (JVConvert.CanConvertToDouble(StringValue))
            {
                _intFloatUnionValue.floatValue = (float)(JVConvert.toDouble(StringValue));
                _valueType = CompilerValueType.Float;
            }
            else if (JVConvert.CanConvertToBool(StringValue))
            {
                // Bools are stored as 1 or 0 in the int member.
                _intFloatUnionValue.intValue = JVConvert.toBool(StringValue) ?  1 :  0;
                _valueType = CompilerValueType.Bool;
            }
            else if (JVConvert.CanConvertToInt(StringValue))
            {
                _intFloatUnionValue.intValue = JVConvert.toInt(StringValue);
                _valueType = CompilerValueType.Int;
            }
            else
            {
                _intFloatUnionValue.intValue = StringMgr.GetRID(StringValue, _parent?.RID ?? 0);
                _valueType = CompilerValueType.String;
            }
        }

        public CompilerValueType Type => _valueType;

        public string StringValue { get; private set; }

        public float FloatValue
        {
            get => _intFloatUnionValue.floatValue;
            // Setting the float also switches the type to Float, whatever it was before.
            set
            {
                _intFloatUnionValue.floatValue = value;
                _valueType = CompilerValueType.Float;
            }
        }

        /// <summary>
        /// Returns the int member regardless of the stored type.
        /// </summary>
        public int GetIntValue => _intFloatUnionValue.intValue;

        /// <summary>
        /// True only after a null text, and only until FloatValue is set.
        /// </summary>
        public bool IsEmpty => _valueType == CompilerValueType.Empty;

        public void AddToActiveVarSourceItems(List<int> listVarSourceItemId)
        {
            // Tag-source and OPC UA IDs share one list. Only positive IDs are added, and IDs
            // already present are skipped.
            if (VarSourceTagID > 0 && !listVarSourceItemId.Contains(VarSourceTagID))
            {
                listVarSourceItemId.Add(VarSourceTagID);
            }
            if (VarSourceOpcUaID > 0 && !listVarSourceItemId.Contains(VarSourceOpcUaID))
            {
                listVarSourceItemId.Add(VarSourceOpcUaID);
            }
        }

        public void Save(CompilerStreamWriter writer)
        {
            // The value type becomes the record's ID. Four ints follow: the int member, the bit
            // mask, RID or 0, and the Linux path RID.
            var objWriter = new ObjectWriter(writer, ItemType.Property, (int)_valueType, 4);
            if (_isDynProperty)
            {
                writer.Write(_intFloatUnionValue.intValue);
                writer.Write(_bitFilter.BitMask);
                writer.Write(_rid);
                writer.Write(_LinuxStructureItemAccessPathRID);
            }
            else
            {
                writer.Write(_intFloatUnionValue.intValue);
                writer.Write(_bitFilter.BitMask);
                writer.Write(0);
                writer.Write(_LinuxStructureItemAccessPathRID);
            }
            objWriter.Close();
        }

        /// <summary>
        /// Writes a given value and type with an empty bit mask, leaving out the RID and path
        /// fields that Save adds.
        /// </summary>
        public static void SaveEmpty(CompilerStreamWriter writer, int nValue, CompilerValueType valType)
        {
            var objWriter = new ObjectWriter(writer, ItemType.Property, (int)valType, 1);
            writer.Write(nValue);
            writer.Write(BitFilter.BitMaskNone);
            objWriter.Close();
        }
    }
}
