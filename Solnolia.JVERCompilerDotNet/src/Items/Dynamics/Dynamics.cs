/*
 * Turns a parent object's XML dynamic definitions into compiled binary records. The Dynamic base
 * constructor reads the tag and target property; subclass constructors then parse their own
 * settings and log numbered errors or warnings for bad input. AddToActiveVarSourceItems gathers
 * the variable-source ids each dynamic uses into one shared list, with no duplicates. Save writes
 * each dynamic as one ObjectWriter record, and its order of writes fixes the record layout, so a
 * dynamic must be fully built before Save is called. DynColorChangeLimit parses one colour-change
 * limit, and DynDataColTypeInfo writes the metadata of one data column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using VarSrcItemMgr = Solnolia.JVERCompilerDotNet.Items.Objects.Variables.VarTagSourceMgr;
using StrMgr = Solnolia.JVERCompilerDotNet.Singletons.StringMgr;
using PlatMgr = Solnolia.JVERCompilerDotNet.Singletons.PlatformMgr;

namespace Solnolia.JVERCompilerDotNet.Items.Dynamics;

////////////////////////////////////////////////////////////////////////////
public class Dynamic : ISerialize
{
    //-----------------------------------------------------------------------
    #region Class Members
    //-----------------------------------------------------------------------
    public DynTag Tag { get; protected set; }
    /// <summary>
    /// Set from the constructor argument; the parameterless constructor leaves it Unknown.
    /// </summary>
    public DynamicType DynamicType { get; protected set; }
    public DynamicTargetProperty TargetProperty { get; protected set; }
    /// <summary>
    /// Starts at -1; DynColorChange.Save writes 0 in the record header while it is still negative.
    /// </summary>
    public int RID { get; set; }
    /// <summary>
    /// When the constructor gets a null node, XmlNode stays null and Tag is never created. IsValid
    /// then returns false, and subclass constructors use this to skip all parsing.
    /// </summary>
    protected ObjectsBase Parent;
    protected XmlNode XmlNode;

    // Target Animation Properties
    protected int TargetAnimationDuration;
    /// <summary>
    /// Read as integers from the node's properties and written as a pair by WriteTargetAnimation.
    /// </summary>
    protected int TargetAnimationEasingCurve;

    public enum RefPoint
    {
        /// <summary>
        /// The numeric values match the input numbers that MakeRefPoint maps to each member.
        /// </summary>
        rpUnknown = -1, rpTopLeft = 0, rpTopRight = 1, rpBottomRight = 2, rpBottomLeft = 3, rpCenter = 4, rpFree = 5
    }

    //-----------------------
    protected enum VariableIsScalarResult
    {
        /// <summary>
        /// NoVariable means there is nothing to check, so ValidateVariableIsScalar logs nothing.
        /// </summary>
        NoVariable = 0,
        IsScalar,
        IsNotScalar
    }
    //-----------------------------------------------------------------------
    #endregion Class Members
    //-----------------------------------------------------------------------    


    //-----------------------------------------------------------------------
    #region Constructors
    //-----------------------------------------------------------------------
    public Dynamic()
    {
        // The XML constructor chains here first, so these defaults hold until the node is parsed.
        RID = -1;
        DynamicType = DynamicType.Unknown;
    }
    //-----------------------------------------------------------------------
    public Dynamic(XmlNode node, ObjectsBase parent, DynamicType type) : this()
    {
        Parent = parent;

        DynamicType = type;

        // With no node, Tag stays null and TargetProperty keeps its default value.
        if (node == null) return;
        XmlNode = node;

        // Only a parent whose exact type is GridObject (not a subclass), and only for nodes not
        // named DynIOItem, uses the attribute fallbacks. Every other parent reads named properties
        // only.
        if (Parent.GetType() == typeof(GridObject) && XmlNode.Name != "DynIOItem")
        {
            string tag = XmlUtils.GetXmlProperty(node, "Tag");
            // An empty Tag property falls back to the node's Tag attribute.
            if (tag.Length < 1)
                tag = XmlUtils.GetXmlNodeAttribute(node, "Tag");
            Tag = new DynTag(tag, Parent);
            string targetProperty = XmlUtils.GetXmlNodeAttribute(node, "TargetProperty");
            // An empty or non-numeric TargetProperty, for example "abc", is replaced by the
            // TargetPropertyJVER value. That value is converted whatever it holds.
            if (string.IsNullOrEmpty(targetProperty) || !JVConvert.IsNumeric(targetProperty))
                targetProperty = XmlUtils.GetXmlNodeAttribute(node, "TargetPropertyJVER");
            // The integer is cast straight to the enum, so a number that no member defines still
            // becomes a DynamicTargetProperty value.
            TargetProperty = (DynamicTargetProperty)JVConvert.toInt(targetProperty);
        }
        else
        {
            // On this path Tag has no attribute fallback; an empty property gives a DynTag built
            // from an empty name.
            Tag = new DynTag(XmlUtils.GetXmlProperty(node, "Tag"), Parent);
            string targetProperty = XmlUtils.GetXmlProperty(node, "TargetProperty");
            if (string.IsNullOrEmpty(targetProperty) || !JVConvert.IsNumeric(targetProperty))
                targetProperty = XmlUtils.GetXmlProperty(node, "TargetPropertyJVER");
            TargetProperty = (DynamicTargetProperty)JVConvert.toInt(targetProperty);
        }

        // Target Animation Properties
        TargetAnimationDuration = JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "TargetAnimationDuration"));
        TargetAnimationEasingCurve = JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "TargetAnimationEasingCurve"));
    }

    //-----------------------------------------------------------------------
    #endregion Constructors
    //-----------------------------------------------------------------------

    /////////////////////////////////////////////////////////////////////////
    #region Properties
    /////////////////////////////////////////////////////////////////////////    

    //-----------------------------------------------------------------------
    public virtual RefPoint MakeRefPoint(int nValue)
    {
        // Inputs 0 to 5 map to the member with the same number, and anything else gives rpUnknown.
        // For example, 5 gives rpFree and 7 gives rpUnknown.
        switch (nValue)
        {
            case 0: return RefPoint.rpTopLeft;
            case 1: return RefPoint.rpTopRight;
            case 2: return RefPoint.rpBottomRight;
            case 3: return RefPoint.rpBottomLeft;
            case 4: return RefPoint.rpCenter;
            case 5: return RefPoint.rpFree;
            default: return RefPoint.rpUnknown;
        }
    }

    //-----------------------------------------------------------------------
    public virtual bool IsValid
    {
        get
        {
            if (XmlNode == null) return false;
            
            // Tag is always set whenever XmlNode is set, so it can be dereferenced here. The
            // dynamic counts as valid only when the tag resolved to a variable id.
            return !CommunicationServiceUtils.IsNullID(Tag.VarID);
        }
    }
    //-----------------------------------------------------------------------
    public virtual void AddToActiveVarSourceItems(List<int> listVarSourceItemId)
    {
        if (Tag != null)
        {
            // Only positive ids are added, and each one only once. Several dynamics can share one
            // list, and each source id appears in it a single time.
            if (Tag.VarSourceTagID > 0 && !listVarSourceItemId.Contains(Tag.VarSourceTagID))
                listVarSourceItemId.Add(Tag.VarSourceTagID);
            if (Tag.VarSourceOpcUaID > 0 && !listVarSourceItemId.Contains(Tag.VarSourceOpcUaID))
                listVarSourceItemId.Add(Tag.VarSourceOpcUaID);
        }
    }
    //-----------------------------------------------------------------------
    protected void WriteNumericValue(string value, CompilerStreamWriter writer)
    {
        // For vector targets the string is written as a double; otherwise it is written as an
        // integer. So "12.5" is written as 12.5 on vector targets and as JVConvert.toInt("12.5")
        // elsewhere.
        if (ProjectMgr.Instance.IsJVER_STX_Vector)
            writer.Write(JVConvert.toDouble(value));
        else
            writer.Write(JVConvert.toInt(value));
    }
    //-----------------------------------------------------------------------
    protected void WriteTargetAnimation(CompilerStreamWriter writer)
    {
        // Duration is written first, then the easing curve; callers place this pair at a fixed
        // point in their record.
        writer.Write(TargetAnimationDuration);
        writer.Write(TargetAnimationEasingCurve);
    }
    //-----------------------------------------------------------------------
    protected VariableIsScalarResult GetVariableIsScalar()
    {
        if (Tag == null || Tag.Variable == null)
            return VariableIsScalarResult.NoVariable;

        // Variables of type Tag, and variables without a tag source, are not checked.
        if (Tag.Variable.Type == ObjectType.Tag || Tag == null || !Tag.Variable.HasTagSource)
            return VariableIsScalarResult.NoVariable;

        // The tag's endpoint selects which source of the variable decides scalarity.
        var varTagSource = Tag.Variable.VarTagSource.GetEndpointSource(Tag.Endpoint);

        if (varTagSource == null)
            return VariableIsScalarResult.NoVariable;

        // A TagDB item decides the result on its own; if it is present but not scalar, the result
        // is IsNotScalar. Without one, a source is scalar only when its Size is below 1 and it has
        // no dimensions. For example, Size 4 gives IsNotScalar.
        if (varTagSource.TagDBItem != null)
        {
            if (varTagSource.TagDBItem.IsScalarType)
                return VariableIsScalarResult.IsScalar;
        }
        else if (varTagSource.Size < 1 && varTagSource.Dimensions.Count < 1)
        {
            return VariableIsScalarResult.IsScalar;
        }

        return VariableIsScalarResult.IsNotScalar;
    }
    //-----------------------------------------------------------------------
    public void ValidateVariableIsScalar(int errorMsgID)
    {
        // Logs errorMsgID only when the tag's source is definitely not scalar. UdpOutput targets
        // and GridObject or XYGraph parents are exempt.
        if (Tag == null || Tag.Variable == null)
            return;
        var varType = Tag.Variable.Type;
        if (this.TargetProperty == DynamicTargetProperty.UdpOutput)
            return;
        // These "is" checks also match subclasses, unlike the exact type check in the base
        // constructor.
        if (Parent is GridObject)
            return;
        if (Parent is XYGraph)
            return;
        if (GetVariableIsScalar() == VariableIsScalarResult.IsNotScalar)
        {
            // An errorMsgID of 0 or less makes the check silent.
            if (errorMsgID > 0)
                ErrorLogger.Log(errorMsgID, Parent.RID, Tag.Endpoint);
        }
    }
    //-----------------------------------------------------------------------
    public virtual void Save(CompilerStreamWriter writer) {}
    //-----------------------------------------------------------------------
    #endregion Properties
    //-----------------------------------------------------------------------
}
////////////////////////////////////////////////////////////////////////////


/////////////////////////////////////////////////////////////////////////////
public class DynBargraph : Dynamic
{
    //-----------------------------------------------------------------------
    #region Class Members
    //-----------------------------------------------------------------------
    //DynVariable
    private readonly DynValue _min;
    /// <summary>
    /// _min and _max are built with JVConvert.MIN_FLOAT as their default; _targetValue and
    /// _posValue are built with no default.
    /// </summary>
    private readonly DynValue _max;
    private readonly BarType _barType;
    /// <summary>
    /// These initial values are kept only when the node is null; otherwise the constructor
    /// overwrites them.
    /// </summary>
    private readonly FillType _fillType = FillType.ftUnknown;
    private Color _foreColor = Color.Empty;
    private readonly Color _backColor = Color.Empty;
    private readonly BackMode _backMode = BackMode.bmTransparent;
    // Bargraph properties
    private readonly string _startAngle;
    private readonly string _endAngle;
    private readonly int _noOfTicks;
    private readonly Color _tickColor = Color.Empty;
    private readonly string _tickLength;
    private readonly string _tickWidth;
    private readonly bool _showTicks;
    /// <summary>
    /// Not readonly because ShowBorder and ForeColor have public setters.
    /// </summary>
    private bool _showBorder;
    private readonly bool _showTargetLine;
    private readonly DynValue _targetValue;
    private readonly Color _targetLineColor = Color.Empty;
    private readonly string _targetLineWidth;
    private readonly DynValue _posValue;
    private readonly int _overrideUpdateInterval;
    /// <summary>
    /// Filled by casting the XML "Type" integer directly, so the enum numbers must match the stored
    /// values.
    /// </summary>
    private enum BarType
    {
        btUnknown = -1,
        btNone = 0,
        btBottomToTop = 1,
        btTopToBottom = 2,
        btLeftToRight = 3,
        btRightToLeft = 4,
        btCenterH = 5,
        btCenterV = 6,
        // Clockwise and anti clockwise
        btClockwise = 7,
        btAntiClockwise = 8
    }
    /// <summary>
    /// The XML value does not map to the same numbers: 0 gives ftSolid, 1 gives ftLine, and
    /// anything else gives ftNoFill.
    /// </summary>
    private enum FillType
    {
        ftUnknown = -1,
        ftNoFill = 0,
        ftSolid = 1,
        ftLine = 2
    }
    /// <summary>
    /// No member has the value 0, so a BackMode of 0 casts to an unnamed value.
    /// </summary>
    private enum BackMode
    {
        bmUnknown = -1,
        bmTransparent = 1,
        bmOpaque = 2
    }
    //-----------------------------------------------------------------------
    #endregion Class Members
    //-----------------------------------------------------------------------    


    //-----------------------------------------------------------------------
    #region Constructors
    //-----------------------------------------------------------------------
    public DynBargraph(XmlNode node, ObjectsBase parent) : base(node, parent, DynamicType.Bargraph)
    {
        // With no node, every readonly field keeps its initializer, and _min, _max, _targetValue
        // and _posValue stay null.
        if (XmlNode == null) return;

        // Error 1101 needs three things at once: no variable id, a tag name that is not a number,
        // and a platform that does not make the tag optional. A constant tag name such as "42"
        // never triggers it.
        if (CommunicationServiceUtils.IsNullID(Tag.VarID) && !CompilerUtil.IsNumber(Tag.Name) &&
        !PlatMgr.IsDynBargraphTagOptional(false))
            ErrorLogger.Log(1101, parent.RID);

        _min = new DynValue(this, node, "Min", JVConvert.MIN_FLOAT, Parent);
        _max = new DynValue(this, node, "Max", JVConvert.MIN_FLOAT, Parent);

        // For Min and Max sourced from a tag or OP variable, a negative GetIntValue logs warning
        // 1012 with the source string and the field name.
        if (_min.Type == CompilerValueType.Tag || _min.Type == CompilerValueType.OPVariable)
            if (_min.GetIntValue < 0)
                WarningLogger.Log(1012, parent.RID, _min.StringValue, "Min");
        if (_max.Type == CompilerValueType.Tag || _max.Type == CompilerValueType.OPVariable)
            if (_max.GetIntValue < 0)
                WarningLogger.Log(1012, parent.RID, _max.StringValue, "Max");

        // If the conversion throws, the bar type falls back to btNone and error 1102 is logged.
        try
        {
            _barType = (BarType)JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "Type"));
        }
        catch (Exception)
        {
            _barType = BarType.btNone;
            ErrorLogger.Log(1102, parent.RID);
        }
        try
        {
            switch (JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "FillType")))
            {
                case 0: _fillType = FillType.ftSolid; break;
                case 1: _fillType = FillType.ftLine; break;
                default: _fillType = FillType.ftNoFill; break;
            }   
        }
        catch (Exception)
        {
            // When the conversion throws, the fallback is ftSolid, not the ftNoFill that an
            // unknown number gives.
            _fillType = FillType.ftSolid;
            ErrorLogger.Log(1103, parent.RID);
        }

        _foreColor = JVConvert.toColor(XmlUtils.GetXmlProperty(XmlNode, "Color"));
        _backColor = JVConvert.toColor(XmlUtils.GetXmlProperty(XmlNode, "BackColor"));

        try
        {
            // A failed conversion gives bmUnknown and error 1104.
            _backMode = (BackMode)JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "BackMode"));
        }
        catch (Exception)
        {
            _backMode = BackMode.bmUnknown;
            ErrorLogger.Log(1104, parent.RID);
        }
        // Bargraph properties
        _startAngle = XmlUtils.GetXmlProperty(XmlNode, "StartAngle");
        _endAngle = XmlUtils.GetXmlProperty(XmlNode, "EndAngle");
        _noOfTicks = JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "NoOfTicks"));
        _tickColor = JVConvert.toColor(XmlUtils.GetXmlProperty(XmlNode, "TickColor"));
        _tickLength = XmlUtils.GetXmlProperty(XmlNode, "TickLength");
        _tickWidth = XmlUtils.GetXmlProperty(XmlNode, "TickWidth");
        _showTicks = JVConvert.toBool(XmlUtils.GetXmlProperty(XmlNode, "ShowTicks"));
        _showBorder = JVConvert.toBool(XmlUtils.GetXmlProperty(XmlNode, "ShowBorder"));
        _showTargetLine = JVConvert.toBool(XmlUtils.GetXmlProperty(XmlNode, "ShowTargetLine"));
        _targetValue = new DynValue(this, node, "TargetVal", Parent);
        _targetLineColor = JVConvert.toColor(XmlUtils.GetXmlProperty(XmlNode, "TargetLineColor"));
        _targetLineWidth = XmlUtils.GetXmlProperty(XmlNode, "TargetLineWidth");
        _posValue = new DynValue(this, node, "PosVal", Parent);
        // The VariableUpdateInterval property is kept as an override and written as the last
        // field.
        _overrideUpdateInterval = JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "VariableUpdateInterval"));

        // Runs after all parsing, so error 3419 is logged once the tag is resolved.
        ValidateVariableIsScalar(3419);
    }  
    //-----------------------------------------------------------------------
    #endregion Constructors
    //-----------------------------------------------------------------------

    /////////////////////////////////////////////////////////////////////////
    #region Properties
    /////////////////////////////////////////////////////////////////////////    
    //-----------------------------------------------------------------------        
    public override void AddToActiveVarSourceItems(List<int> listVarSourceItemId)
    {
        // The base adds the tag's sources, then each DynValue adds its own into the same list.
        base.AddToActiveVarSourceItems(listVarSourceItemId);
        if (_min != null)
            _min.AddToActiveVarSourceItems(listVarSourceItemId);
        if (_max != null)
            _max.AddToActiveVarSourceItems(listVarSourceItemId);
        if (_targetValue != null)
            _targetValue.AddToActiveVarSourceItems(listVarSourceItemId);
        if (_posValue != null)
            _posValue.AddToActiveVarSourceItems(listVarSourceItemId);
    }
    //-----------------------------------------------------------------------        
    public override bool IsValid
    {
        get
        {
            if (XmlNode == null) return false;
            
            // Unlike the base, a bargraph with no variable id is still valid when the platform
            // makes its tag optional.
            if ((Tag.VarID < 1) && !PlatMgr.IsDynBargraphTagOptional(false))
                return false;

            return true;
        }
    }    
    //-----------------------------------------------------------------------
    public Color ForeColor
    {
        get => _foreColor;
        set => _foreColor = value;
    } 
    //-----------------------------------------------------------------------
    public bool ShowBorder
    {
        get => _showBorder;
        set => _showBorder = value;
    }   
    //-----------------------------------------------------------------------
    public override void Save(CompilerStreamWriter writer)
    {
        // The record id is always 0 here, whatever RID holds. Everything written before Close
        // belongs to this record, in this order.
        var objectWriter = new ObjectWriter(writer, ItemType.DynamicItem, 0, 4);
        // The type code comes first, then the tag, then the fields in declaration order.
        writer.Write((int)DynamicType.Bargraph);
        Tag.Save(writer);
        //DynVariable
        _min.Save(writer);
        _max.Save(writer);
        writer.Write((int)_barType);
        writer.Write((int)_fillType);
        writer.Write(JVConvert.toColorRef(_foreColor));
        writer.Write(JVConvert.toColorRef(_backColor));
        writer.Write((int)_backMode);
        // Bargraph properties
        WriteNumericValue(_startAngle, writer);
        WriteNumericValue(_endAngle, writer);
        writer.Write(_noOfTicks);
        writer.Write(JVConvert.toColorRef(_tickColor));
        WriteNumericValue(_tickLength, writer);
        WriteNumericValue(_tickWidth, writer);
        // Booleans are written as 1 or 0 integers.
        writer.Write(_showTicks ? 1 : 0);
        writer.Write(_showBorder ? 1 : 0);
        writer.Write(_showTargetLine ? 1 : 0);
        _targetValue.Save(writer);
        writer.Write(JVConvert.toColorRef(_targetLineColor));
        WriteNumericValue(_targetLineWidth, writer);
        _posValue.Save(writer);
        // The animation pair comes just before the override interval, which closes the record's
        // data.
        WriteTargetAnimation(writer);
        writer.Write(_overrideUpdateInterval);
        objectWriter.Close();
    }
    //-----------------------------------------------------------------------
    #endregion Properties
    //-----------------------------------------------------------------------
}
/////////////////////////////////////////////////////////////////////////////


/////////////////////////////////////////////////////////////////////////////
public class DynColorChange : Dynamic
{ 
    //-----------------------------------------------------------------------
    #region Class Members
    //-----------------------------------------------------------------------
    private readonly Range _range = new();
    /// <summary>
    /// The list is typed as ISerialize so CollectionWriter can write it. It only ever receives
    /// DynColorChangeLimit items, which lets AddToActiveVarSourceItems cast them back.
    /// </summary>
    private readonly List<ISerialize> _listLimits = new();
    //-----------------------------------------------------------------------
    #endregion Class Members
    //-----------------------------------------------------------------------    

    //-----------------------------------------------------------------------
    #region Constructors
    //-----------------------------------------------------------------------
    public DynColorChange(XmlNode node, ObjectsBase parent) :
            base(node, parent, DynamicType.ColorChange)
    {
        if (XmlNode == null) return;

        // A missing variable id logs 1201, but the limits are still parsed.
        if (CommunicationServiceUtils.IsNullID(Tag.VarID))
            ErrorLogger.Log(1201, parent.RID);

        string limits;
        // Only an exact GridObject parent reads Range and Limits from attributes. For other
        // parents, _range keeps its default instance.
        if (parent.GetType() == typeof(GridObject))
        {
            _range = new Range(XmlUtils.GetXmlNodeAttribute(node, "Range"), parent);
            limits = XmlUtils.GetXmlNodeAttribute(XmlNode, "Limits");
        }
        else
            limits = XmlUtils.GetXmlProperty(XmlNode, "Limits");
        // Limits are groups closed by ")". Splitting on ")" drops empty pieces, and the
        // parentheses are stripped. For example, "(a;b;c)(d;e;f)" becomes "a;b;c" and "d;e;f".
        if (limits.Length > 0)
        {

            // The index moves on only for accepted limits, so saved limits get record ids 1, 2, 3
            // with no gaps for rejected ones.
            int nIndex = 1;
            string[] seperatorLimits = { ")" };
            foreach (string sLimit in limits.Split(seperatorLimits, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    string sL = sLimit.TrimStart('(').TrimEnd(')');
                    if (sL.Length > 0)
                    {
                        DynColorChangeLimit limitItem = new DynColorChangeLimit(nIndex, sL.TrimStart('(').TrimEnd(')'), Parent);
                        if (limitItem.IsValid)
                        {
                            _listLimits.Add(limitItem);
                            nIndex++;
                        }
                    }
                }
                catch 
                {
                    // A piece whose parsing throws is logged with error 1202 and skipped, and the
                    // remaining pieces are still parsed.
                    ErrorLogger.Log(1202, parent.RID, sLimit);
                }
            }
        }

        // Error 3425 is logged if the tag's source is not scalar.
        ValidateVariableIsScalar(3425);
    }
    //-----------------------------------------------------------------------
    #endregion Constructors
    //-----------------------------------------------------------------------

    /////////////////////////////////////////////////////////////////////////
    #region Properties
    /////////////////////////////////////////////////////////////////////////    
    public override void AddToActiveVarSourceItems(List<int> listVarSourceItemsId)
    {
        base.AddToActiveVarSourceItems(listVarSourceItemsId);
        foreach (DynColorChangeLimit limit in _listLimits)
        {
            limit.AddToActiveVarSourceItems(listVarSourceItemsId);
        }
    }
    //-----------------------------------------------------------------------
    public override void Save(CompilerStreamWriter writer)
    {
        // A negative RID is written as 0 in the record header.
        ObjectWriter objectWriter = new ObjectWriter(writer, ItemType.DynamicItem, RID < 0 ? 0 : RID, 3);
        writer.Write((int)DynamicType.ColorChange);
        Tag.Save(writer);
        // The target property is written between the tag and the range.
        writer.Write((int)this.TargetProperty);
        _range.Save(writer);
        writer.Write(0);
        // RangeStart, RangeEnd should be handled before the Variable limit items
        CollectionWriter collectionWriter = new CollectionWriter(writer);
        collectionWriter.WriteItems(_listLimits, CollectionType.ColorChangeLimits);

        // Tag metadata is appended only for non-Linux targets, after the limit collection.
        if (!ProjectMgr.Instance.IsJVERLinux)
            Tag.SaveMetaInfo(writer);

        objectWriter.Close();
    }
    //-----------------------------------------------------------------------
    #endregion Properties
    //-----------------------------------------------------------------------

    //-----------------------------------------------------------------------
    #region DynColorChangeLimit Class
    //-----------------------------------------------------------------------
    public class DynColorChangeLimit : ISerialize
    {
        //-------------------------------------------------------------------
        #region Class Members
        //-------------------------------------------------------------------
        private readonly int _rid;
        /// <summary>
        /// Cleared to empty when the limit has fewer than three parts; IsValid depends only on this
        /// field.
        /// </summary>
        private readonly string _stringLimit;
        private IntFloatUnion _intFloatUnionLimit;
        /// <summary>
        /// -1 means no source was registered; AddToActiveVarSourceItems only adds positive ids.
        /// </summary>
        private readonly int _varSourceTagId = -1;
        private readonly int _varSourceOpcUaId = -1;
        private readonly Color _color = Color.Empty;
        private readonly int _interval;
        private readonly BitFilter _bitFilter = new ("");
        /// <summary>
        /// Stays Unknown when the value part cannot be parsed, and is then written as is.
        /// </summary>
        PropertySourceType _type;
        /// <summary>
        /// Stays 0 unless a Linux target resolves a structure access path for a tag-sourced
        /// variable.
        /// </summary>
        private int _LinuxStructureItemAccessPathRID;
        //-------------------------------------------------------------------
        #endregion Class Members
        //-------------------------------------------------------------------

        //-------------------------------------------------------------------
        #region Constructors
        //-------------------------------------------------------------------
        public DynColorChangeLimit(int rid, string sLimit, ObjectsBase parent)
        {
            _rid = rid;
            _stringLimit = sLimit.Trim();
            _type = PropertySourceType.Unknown;

            string[] seperator = { ";" };
            // A limit needs the three ";" parts value, colour and interval; extra parts are
            // ignored. With fewer parts, error 1202 is logged and the cleared string makes IsValid
            // false, so the caller drops the limit.
            string[] items = _stringLimit.Split(seperator, StringSplitOptions.None);
            if (items.Length < 3)
            {
                ErrorLogger.Log(1202, parent.RID, _stringLimit);
                _stringLimit = "";
                return;
            }

            // An "@" anywhere in the value part marks a variable reference, from which the bit
            // filter and object id are taken.
            if (items[0].IndexOf('@') > -1)
            {
                CommunicationServiceUtils communicationServiceUtils = CommunicationServiceUtils.Instance;
                _bitFilter.Set(communicationServiceUtils.GetBitFilterFromTagString(items[0]));
                uint objectId = communicationServiceUtils.GetObjectIDFromTagString(items[0]);
                if (CommunicationServiceUtils.IsNullID(objectId))
                {
                    // A null object id logs 1206 only when the text is exactly "@"; any other form
                    // leaves the type Unknown with no error.
                    if (items[0] == "@")
                        ErrorLogger.Log(1206, parent.RID, _stringLimit);
                }
                else
                {
                    // The object id is stored as an OP variable first; the tag and OPC UA branches
                    // below overwrite it.
                    _intFloatUnionLimit.intValue = (int)objectId;
                    _type = PropertySourceType.OPVariable;
                    VariableBase varBase = ObjectCompiler.This.GetVariable(objectId);
                    if (varBase == null)
                        ErrorLogger.Log(1204, parent.RID, _stringLimit);
                    else if (varBase.HasTagSource)
                    {
                        string endpoint = communicationServiceUtils.GetEndpointFromTagString(items[0], false);
                        // Registers the variable and endpoint as a tag source; an id below MinID
                        // logs 1204 but parsing continues.
                        _varSourceTagId = VarSrcItemMgr.AddTag(varBase, endpoint);
                        if (_varSourceTagId < VarSrcItemMgr.MinID)
                            ErrorLogger.Log(1204, parent.RID, _stringLimit);
                        
                        // Linux targets keep the object id as an OP variable; other targets write
                        // the tag source id with type Tag.
                        if (ProjectMgr.Instance.IsJVERLinux)
                        {
                            _intFloatUnionLimit.intValue = (int)objectId;
                            _type = PropertySourceType.OPVariable;
                        }
                        else
                        {
                            _intFloatUnionLimit.intValue = _varSourceTagId;
                            _type = PropertySourceType.Tag;
                        }

                        // On Linux, a TagDB structure access path for the endpoint is stored as a
                        // string RID for Save to write.
                        if (ProjectMgr.Instance.IsJVERLinux && varBase.VarTagSource.TagDBItem != null)
                        {
                            string structureItemAccessPath = varBase.VarTagSource.TagDBItem.GetStructureItemAccessPath(endpoint);
                            if (!string.IsNullOrEmpty(structureItemAccessPath))
                                _LinuxStructureItemAccessPathRID = StringMgr.GetRID(structureItemAccessPath, 0);
                        }
                    }
                    else if (varBase.HasOpcUaSource)
                    {
                        communicationServiceUtils.GetEndpointFromTagString(items[0], false);
                        // OPC UA variables store their registered source id, typed as an OP
                        // variable.
                        _varSourceOpcUaId = VarOpcUaSourceMgr.Add(varBase);
                        if (_varSourceOpcUaId < VarOpcUaSourceMgr.MinID)
                            ErrorLogger.Log(1204, parent.RID, _stringLimit);

                        _intFloatUnionLimit.intValue = _varSourceOpcUaId;
                        _type = PropertySourceType.OPVariable;
                    }
                }
            }
            else
            {
                // Keyword matching ignores case: on, true and yes give 1; off, false and no give
                // 0, both as float Values.
                switch (items[0].ToLower())
                {
                    case "on":
                    case "true":
                    case "yes":
                        _intFloatUnionLimit.floatValue = 1;
                        _type = PropertySourceType.Value;
                        break;
                    case "off":
                    case "false":
                    case "no":
                        _intFloatUnionLimit.floatValue = 0;
                        _type = PropertySourceType.Value;
                        break; 
                    default:
                        // A '.' or ',' selects float parsing as a Value; otherwise integer parsing
                        // as an IntValue. So "2.5" gives Value 2.5, "7" gives IntValue 7, and "x"
                        // logs 1205.
                        if (items[0].Contains('.') || items[0].Contains(','))
                        {
                            if (JVConvert.CanConvertToFloat(items[0]))
                            {
                                _intFloatUnionLimit.floatValue = JVConvert.toFloat(items[0]);
                                _type = PropertySourceType.Value;
                            }
                            else
                                ErrorLogger.Log(1205, parent.RID, _stringLimit);
                        }
                        else
                        {
                            if (JVConvert.CanConvertToInt(items[0]))
                            {
                                _intFloatUnionLimit.intValue = JVConvert.toInt(items[0]);
                                _type = PropertySourceType.IntValue;
                            }
                            else
                                ErrorLogger.Log(1205, parent.RID, _stringLimit);
                        }
                        break;
                }
            }
            // Colour and interval are set even when the value part failed to parse.
            _color = JVConvert.toColor(items[1]);
            _interval = JVConvert.toInt(items[2]);
        }
        //-------------------------------------------------------------------
        #endregion Constructors
        //-------------------------------------------------------------------

        /////////////////////////////////////////////////////////////////////
        #region Properties
        /////////////////////////////////////////////////////////////////////    
        //-------------------------------------------------------------------
        public bool IsValid => !string.IsNullOrEmpty(_stringLimit);
        //-------------------------------------------------------------------
        public void AddToActiveVarSourceItems(List<int> listVarSourceItemId)
        {
            if (_varSourceTagId > 0 && !listVarSourceItemId.Contains(_varSourceTagId))
                listVarSourceItemId.Add(_varSourceTagId);
            if (_varSourceOpcUaId > 0 && !listVarSourceItemId.Contains(_varSourceOpcUaId))
                listVarSourceItemId.Add(_varSourceOpcUaId);
        }
        //-------------------------------------------------------------------
        public void Save(CompilerStreamWriter writer)
        {
            // The record id is the limit's 1-based position among the accepted limits.
            ObjectWriter objectWriter = new ObjectWriter(writer, ItemType.ColorChangeLimit, _rid, 3);

            // Save writes only intValue, for every source type.
            writer.Write((int)_type);
            writer.Write(_intFloatUnionLimit.intValue);
            writer.Write(JVConvert.toColorRef(_color));
            writer.Write(_interval);
            _bitFilter.Save(writer);
            writer.Write(_LinuxStructureItemAccessPathRID);

            objectWriter.Close();
        }
        //-------------------------------------------------------------------
        #endregion Properties
        //-------------------------------------------------------------------
    }

    //-----------------------------------------------------------------------
    #endregion DynColorChangeLimit Classs
    //-----------------------------------------------------------------------
}
/////////////////////////////////////////////////////////////////////////////


public class DynDataColTypeInfo : ISerialize
{
    /// <summary>
    /// Also used as the record id in Save.
    /// </summary>
    public int Col { get; set; }
    public StxColumnDynMetaInfo MetaInfo { get; set; }

    public DynDataColTypeInfo(int nCol, IStxColumnDynMetaInfo info)
    {
        Col = nCol;
        // The "as" cast leaves MetaInfo null when info is some other IStxColumnDynMetaInfo
        // implementation.
        MetaInfo = info as StxColumnDynMetaInfo;
    }

    public void Save(CompilerStreamWriter writer)
    {
        ObjectWriter objectWriter = new ObjectWriter(writer, ItemType.DataColMetaInfo, Col, 3);

        // The item type, sizes, register offset and view index are written in this fixed order
        // inside the record.
        writer.Write((int)MetaInfo.StxItemType);
        writer.Write(MetaInfo.DataSize);
        writer.Write(MetaInfo.StringLength);
        writer.Write(MetaInfo.RegisterOffset);
        writer.Write(MetaInfo.ViewIndex);

        objectWriter.Close();
    }
}
