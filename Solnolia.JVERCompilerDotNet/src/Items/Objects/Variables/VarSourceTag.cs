/*
 * Pairs a variable with one endpoint of its tag source and writes that endpoint's description as a
 * TagItem record. The constructor takes an RID from VarTagSourceMgr and stores it back into the
 * variable's VarTagSource.SourceTagRID, which VariableBase.OnSave later writes for tag-sourced
 * variables. IsValid, GetDataSize and Save each look the endpoint up again through
 * VarTagSource.GetEndpointSource(Endpoint).
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVWorkspaceModel.ResourceManagement;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables;

public class VarSourceTag : ISerialize
{
    private readonly VariableBase _variable;

    public int RID { get; set; }

    public string Endpoint { get; set; }

    public int UpdateInterval { get; set; }

    public VarSourceTag(VariableBase var, string sEndpoint)
    {
        _variable = var;
        Endpoint = sEndpoint;
        // VarTagSourceMgr receives this object with Endpoint already assigned.
        RID = VarTagSourceMgr.GetTagRID(this);

        // The pattern matches only when var is non-null and has a tag source. Otherwise the RID
        // stays on this object alone.
        if (var is { VarTagSource: not null })
        {
            var.VarTagSource.SourceTagRID = RID;
        }

        UpdateInterval = 0;
    }

    public VariableBase Variable => _variable;

    public string KeyName => CreateKeyName(_variable.RID, Endpoint, "Variable");

    /// <summary>
    /// Example: CreateKeyName(42, "ep", "Variable") gives "Variable_42=&gt;ep", and
    /// CreateKeyName(42, "") gives "42". Invariant culture keeps the digits independent of the
    /// machine's locale.
    /// </summary>
    public static string CreateKeyName(int nObjectID, string sEndpoint, string sPrefix = "")
    {
        var sKey = "";

        if (!string.IsNullOrEmpty(sPrefix))
        {
            sKey += sPrefix + "_";
        }

        sKey += nObjectID.ToString(CultureInfo.InvariantCulture);

        if (!string.IsNullOrEmpty(sEndpoint))
        {
            sKey += "=>" + sEndpoint;
        }

        return sKey;
    }

    public bool IsValid
    {
        get
        {
            // An RID below VarTagSourceMgr.MinID makes the tag invalid, whatever the endpoint
            // holds.
            if (RID < VarTagSourceMgr.MinID)
                return false;

            //look for var 
            if (_variable == null)
                return false;

            // With no endpoint the tag counts as valid without looking up an endpoint source.
            if (string.IsNullOrEmpty(Endpoint))
                return true;


            //look for endpont
            VariableTagSource? pEPoint = _variable.VarTagSource.GetEndpointSource(Endpoint);
            // Otherwise the endpoint must exist and report ErrorInfo.None.
            return pEPoint != null && pEPoint.Error == VariableTagSource.ErrorInfo.None;
        }
    }

    /// <summary>
    /// Returns the endpoint's data size in bytes, checking in this order. A missing endpoint gives
    /// 0, indirect access gives 4 whatever the type, and a resident TagDBItem gives its own Size.
    /// Otherwise the size follows Jet32Type, and types not listed give 0.
    /// </summary>
    public int GetDataSize()
    {
        VariableTagSource? pEPoint = _variable.VarTagSource.GetEndpointSource(Endpoint);
        if (pEPoint == null)
            return 0;

        if (pEPoint.Indirect)
            return 4;

        if (pEPoint.TagDBItem != null)
            return pEPoint.TagDBItem.Size;

        int nSize = 0;

        switch (pEPoint.Jet32Type)
        {
            case Jet32DataTypes.Int: //int
            case Jet32DataTypes.Bin:
            case Jet32DataTypes.Uint:
            case Jet32DataTypes.Bool:
            case Jet32DataTypes.Float:
            case Jet32DataTypes.RefType:
            case Jet32DataTypes.AlarmBit:
                nSize = 4;
                break;

            case Jet32DataTypes.Ptr:
                nSize = 4;
                break;

            // Plain and packed strings take their byte size from the endpoint's Size.
            case Jet32DataTypes.Str:
                nSize = pEPoint.Size;
                break;

            case Jet32DataTypes.ImgStr:
            case Jet32DataTypes.ColText:
            case Jet32DataTypes.LocId:
            case Jet32DataTypes.LocText:
            case Jet32DataTypes.Date:
            case Jet32DataTypes.Time:
            case Jet32DataTypes.DateTime:
            case Jet32DataTypes.Font:
            case Jet32DataTypes.StlFont:
            case Jet32DataTypes.RefResourceId:
            case Jet32DataTypes.Struct:
                nSize = 4;
                break;

            case Jet32DataTypes.PackedStr:
            case Jet32DataTypes.LocPackedStr:
                nSize = pEPoint.Size;
                break;

            case Jet32DataTypes.Vector:
                // Example: a vector with Size 10 takes 10 * 4 = 40 bytes.
                nSize = pEPoint.Size * 4;
                break;

            case Jet32DataTypes.Struct_Button:
            case Jet32DataTypes.Struct_Color:
            case Jet32DataTypes.Struct_Graph:
            case Jet32DataTypes.Struct_Image:
            case Jet32DataTypes.Struct_RadioButton:
            case Jet32DataTypes.Struct_Rect:
            case Jet32DataTypes.Struct_Table:
            case Jet32DataTypes.Struct_Text:
            case Jet32DataTypes.Struct_Trend:
                nSize = 4;
                break;
        }

        return nSize;
    }

    public void Save(CompilerStreamWriter writer)
    {
        // Everything written between here and objWriter.Close forms the body of this TagItem
        // record, keyed by RID.
        ObjectWriter objWriter = new ObjectWriter(writer, Solnolia.JVERCompilerDotNet.Utils.ItemType.TagItem, RID, 8);

        VariableTagSource? pEPoint = _variable.VarTagSource.GetEndpointSource(Endpoint);
        writer.Write(2);
        writer.Write((int)pEPoint.Jet32Type);
        writer.Write(pEPoint.Number);
        writer.Write(pEPoint.BitNumber);
        writer.Write(pEPoint.Indirect ? 1 : 0);
        writer.Write(pEPoint.Offset);
        writer.Write(pEPoint.Size);

        // Min defaults to JVConvert.MIN_FLOAT. It is replaced only when pEPoint.Min differs from
        // double.MinValue by more than 1, and is then narrowed to float. The union writes the
        // float's bit pattern as an int.
        IntFloatUnion innerValueMin = new IntFloatUnion { floatValue = JVConvert.MIN_FLOAT };
        if (Math.Abs(pEPoint.Min - double.MinValue) > 1)
        {
            innerValueMin.floatValue = (float)JVConvert.toDouble(pEPoint.Min);
        }
        writer.Write(innerValueMin.intValue);

        IntFloatUnion innerValueMax = new IntFloatUnion { floatValue = JVConvert.MAX_FLOAT };
        // Max follows the same rule against double.MaxValue and JVConvert.MAX_FLOAT.
        if (Math.Abs(pEPoint.Max - double.MaxValue) > 1)
        {
            innerValueMax.floatValue = (float)JVConvert.toDouble(pEPoint.Max);
        }
        // For String: Max = StringLen

        if (pEPoint.StringLen > 0)
        {
            innerValueMax.floatValue = pEPoint.StringLen;
        }

        writer.Write(innerValueMax.intValue);
        writer.Write(pEPoint.ResidentDataTypeStringRID);

        CollectionWriter colWriter = new CollectionWriter(writer);

        List<int> rids = new List<int>();

        // When Size is positive an empty dimension list is written instead of the endpoint's
        // Dimensions.
        if (pEPoint.Size > 0)
        {
            colWriter.WriteRIDList(rids, CollectionType.Dimensions, false);
        }
        else
        {
            colWriter.WriteRIDList(pEPoint.Dimensions, CollectionType.Dimensions, false);
        }

        writer.Write(pEPoint.IsCustomResidentItem ? 1 : 0);

        //only for resident tags
        if (pEPoint.TagDBItem != null)
        {
            writer.Write(pEPoint.GetResidentByteOffset());
            writer.Write(pEPoint.GetResidentItemByteSize());
            writer.Write((int)pEPoint.TagDBItem.StxAccessType);
        }
        else
        {
            writer.Write(0);    //resident item offset
            writer.Write(0);    //resident item size
            writer.Write(0);
        }

        objWriter.Close();
    }
}
