/*
 * Compiles a text input/output dynamic that binds a tag to an object's text property. It carries a
 * factor, an offset, a format, min and max values, a cell range, a write flag and an optional
 * update-interval override. One constructor builds defaults from a bare tag. The other reads the
 * XML node, logs a missing or unresolved source, then runs validations that only log and change
 * nothing. AddToActiveVarSourceItems gathers the source IDs of the tag and of each value, and Save
 * writes all fields in a fixed order that the reader must mirror.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Dynamics
{
    public class DynTextIOItem : Dynamic
    {
        /// <summary>
        /// In the XML constructor this is parsed from the "Range" attribute; in the tag constructor
        /// it is a default range.
        /// </summary>
        public Range Range { get; set; }

        readonly DynValue _factor;

        readonly DynValue _offset;

        readonly DynValue _format;

        readonly DynValue _min;

        readonly DynValue _max;

        /// <summary>
        /// A value of zero or less means no override, and ValidateUpdateInterval ignores it.
        /// </summary>
        readonly int _overrideUpdateInterval;

        /// <summary>
        /// The field starts true. The tag constructor sets it to false, and the XML constructor,
        /// once past its early return, takes the platform's answer.
        /// </summary>
        bool _enableWrite = true;
        public bool EnableWrite
        {
            get => _enableWrite;
            set => _enableWrite = value;
        }

        /// <summary>
        /// Each value starts from literal text: factor "1.0", offset "0.0", and empty format, min
        /// and max. Writing is off and no interval override is set.
        /// </summary>
        public DynTextIOItem(DynTag tag, ObjectsBase parent, int nRID)              // c'tor for platform argument converting
        {
            RID = nRID;
            Parent = parent;
            Tag = tag;
            TargetProperty = DynamicTargetProperty.Text;
            Range = new Range();
            _factor = new DynValue(this, "1.0", Parent);
            _offset = new DynValue(this, "0.0", Parent);
            _format = new DynValue(this, "", Parent);
            _min = new DynValue(this, "", JVConvert.MIN_FLOAT, Parent);
            _max = new DynValue(this, "", JVConvert.MAX_FLOAT, Parent);
            _overrideUpdateInterval = 0;
            _enableWrite = false;

            DynamicType = DynamicType.DynamicIOItem;
        }

        /// <summary>
        /// The base constructor parses the node, including Tag. If it leaves XmlNode null, this
        /// constructor returns before any value is created, so the readonly values stay null.
        /// </summary>
        public DynTextIOItem(XmlNode node, ObjectsBase parent, int nRID) : base(node, parent, DynamicType.DynamicIOItem)
        {
            RID = nRID;
            Parent = parent;

            if (XmlNode == null)
                return;

            // An empty tag name means the IO has no source. The range is read here only to choose
            // which error to log: a set start cell means a stale Range attribute, anything else
            // means a plain missing source.
            if (string.IsNullOrEmpty(Tag.Name))
            {
                Range = new Range(XmlUtils.GetXmlProperty(node, "Range"), parent);
                if (Range.StartCol > -1 && Range.StartRow > -1)
                {
                    ErrorLogger.Log((int)ECompilerError.CMP_ERR_TEXT_IO_RANGE_PROPERTY_NO_LONGER_VALID, parent.RID, Range.StartRow, Range.StartCol);
                    // -> Text IO with empty source has removed invalid Range["{0},{1}"] attribute!
                }
                else
                    ErrorLogger.Log((int)ECompilerError.CMP_ERR_TEXT_IO_HAS_NO_SOURCE, parent.RID);
                // ->Text IO with empty source does not contain value in registry!
            }
            else if (Tag.VarID <= 0)
            {
                // A named tag whose VarID is not positive did not resolve to a variable; the same
                // two-way logging as above follows.
                Range = new Range(XmlUtils.GetXmlProperty(node, "Range"), parent);
                if (Range.StartCol > -1 && Range.StartRow > -1)
                {
                    ErrorLogger.Log((int)ECompilerError.CMP_ERR_TEXT_IO_RANGE_PROPERTY_NO_LONGER_VALID2, parent.RID, Range.StartRow, Range.StartCol);
                    // ->Text IO source not found -> Text IO removed invalid Range["{0},{1}"] attribute!
                }
                else
                    ErrorLogger.Log((int)ECompilerError.CMP_ERR_TEXT_IO_HAS_INVALID_SOURCE, parent.RID, Tag.Name);
                // ->Text IO "{0}" exists in the Symbol list but is not in the symbol.xml!
            }
            // The range is parsed again in every case, so the branches above only log and do not
            // decide the stored range.
            Range = new Range(XmlUtils.GetXmlProperty(node, "Range"), parent);
            // Factor and offset fall back to 1.0 and 0.0 when their attribute is empty; format
            // gets no fallback.
            _factor = new DynValue(this, node, "Factor", 1.0, Parent);
            _offset = new DynValue(this, node, "Offset", 0.0, Parent);
            _format = new DynValue(this, node, "Format", Parent);
            // Min and max fall back to the float limits from JVConvert when their attribute is
            // empty.
            _min = new DynValue(this, node, "Min", JVConvert.MIN_FLOAT, Parent);
            _max = new DynValue(this, node, "Max", JVConvert.MAX_FLOAT, Parent);
            // Write support is decided by the platform from the parent and the target property,
            // not read from the XML.
            _enableWrite = PlatformMgr.IsDynIOWriteEnabled(parent, TargetProperty);
            _overrideUpdateInterval = XmlUtils.GetXmlPropertyAsInt(node, "", "VariableUpdateInterval");

            // Validation runs last because it reads the min, max and interval values set just
            // above.
            ValidateMinMax();
            ValidateTargetProperty();
            ValidateUpdateInterval();
        }

        void ValidateTargetProperty()
        {
            // A button accepts Index or IsChecked as target only when it is a checkbox. Other
            // buttons get a warning, and the dynamic is kept.
            var button = Parent as ContainerButton;
            if (button != null)
            {
                if (TargetProperty == DynamicTargetProperty.Index || TargetProperty == DynamicTargetProperty.IsChecked)
                {
                    if (button.ButtonType != ButtonType.CheckBox)
                    {
                        var t = new EnumType<DynamicTargetProperty>(TargetProperty);
                        // ->Button {1} does not support Dynamic Property {0}, it should be removed! 
                        WarningLogger.Log((int)ECompilerError.CMP_WRN_BUTTON_WITH_INDEX_OR_ISCHECKED, Parent.RID, t.Description);
                    }
                }
            }

            var listbox = Parent as Listbox;
            // For image or SVG lists, the platform decides whether the target property has any
            // effect, and a warning is logged when it does not.
            if (listbox != null && (listbox.GetListboxType == Listbox.ListboxType.ltImageList || listbox.GetListboxType == Listbox.ListboxType.ltSvgList))
            {
                if (PlatformMgr.IsDynIOHiddenIfImageOrSvgList(Parent, TargetProperty))
                {
                    var t = new EnumType<DynamicTargetProperty>(TargetProperty);
                    // ->Target Property '{0}' has no effect for ImageList or SvgList elements in the list and will be ignored!
                    WarningLogger.Log((int)ECompilerError.CMP_WRN_TARGET_PROPERTY_HAS_NO_EFFECT_IN_IMAGELIST, Parent.RID, t.Description);
                }
            }
        }

        /// <summary>
        /// Only Float and Int bounds are compared, in any mix; if either bound has another type,
        /// such as a tag or a string, nothing is checked. Example: Min 10.0 and Max 5.0 are both
        /// Float and 10 &gt; 5, so a warning quoting "10" and "5" is logged.
        /// </summary>
        public void ValidateMinMax()
        {
            var hasMinOverMax = false;
            var minString = "";
            var maxString = "";
            if (_min.Type == CompilerValueType.Float)
            {
                var minValue = _min.FloatValue;
                minString = minValue.ToString(CultureInfo.InvariantCulture);
                if (_max.Type == CompilerValueType.Float)
                {
                    if (minValue > _max.FloatValue)
                    {
                        hasMinOverMax = true;
                        maxString = _max.FloatValue.ToString(CultureInfo.InvariantCulture);
                    }
                }
                else if (_max.Type == CompilerValueType.Int)
                {
                    if (minValue > _max.GetIntValue)
                    {
                        hasMinOverMax = true;
                        maxString = _max.GetIntValue.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            else if (_min.Type == CompilerValueType.Int)
            {
                var minValue = _min.GetIntValue;
                minString = minValue.ToString(CultureInfo.InvariantCulture);
                if (_max.Type == CompilerValueType.Float)
                {
                    if (minValue > _max.FloatValue)
                    {
                        hasMinOverMax = true;
                        maxString = _max.FloatValue.ToString(CultureInfo.InvariantCulture);
                    }
                }
                else if (_max.Type == CompilerValueType.Int)
                {
                    if (minValue > _max.GetIntValue)
                    {
                        hasMinOverMax = true;
                        maxString = _max.GetIntValue.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }

            if (hasMinOverMax)
            {
                // ->Dynamic Min ("{0}") can not be greater than Max ("{1}")!
                WarningLogger.Log((int)ECompilerError.CMP_WRN_DYN_MIN_OVER_MAX, Parent.RID, minString, maxString);
            }
        }

        void ValidateUpdateInterval()
        {
            // There is nothing to check without an override, a bound variable or a target
            // property.
            if (_overrideUpdateInterval <= 0 || Tag == null || Tag.Variable == null || TargetProperty == DynamicTargetProperty.None)
                return;

            // An override longer than the source's own interval is accepted silently, for example
            // source 500 and override 1000.
            if (Tag.Variable.HasTagSource && _overrideUpdateInterval > Tag.Variable.VarTagSource.UpdateInterval)
                return;
            if (Tag.Variable.HasOpcUaSource && _overrideUpdateInterval > Tag.Variable.VarOpcUaSource.UpdateInterval)
                return;

            // Reached when the override is not longer than the source interval. For example,
            // source 500 with override 100 warns with 100 and 500. A variable with neither source
            // reports 0 as its original interval.
            var origUpdateInterval = Tag.Variable.HasTagSource ? Tag.Variable.VarTagSource.UpdateInterval : Tag.Variable.HasOpcUaSource ? Tag.Variable.VarOpcUaSource.UpdateInterval : 0;

            // ->DynamicIO property "{0}" has overridden UpdateInterval (={1}), which is smaller than original update interval (={2})!
            WarningLogger.Log((int)ECompilerError.CMP_ERR_DYNIO_OVERRIDE_UPDATE_INTERVAL, Parent.RID, JVConvert.GetEnumDescription(TargetProperty), _overrideUpdateInterval, origUpdateInterval);
        }

        public override void AddToActiveVarSourceItems(List<int> listVarSourceTagId)
        {
            // The base adds the tag's own source. The null checks cover the XML constructor's
            // early return, which leaves the values unset.
            base.AddToActiveVarSourceItems(listVarSourceTagId);
            if (_factor != null)
                _factor.AddToActiveVarSourceItems(listVarSourceTagId);
            if (_offset != null)
                _offset.AddToActiveVarSourceItems(listVarSourceTagId);
            if (_format != null)
                _format.AddToActiveVarSourceItems(listVarSourceTagId);
            if (_min != null)
                _min.AddToActiveVarSourceItems(listVarSourceTagId);
            if (_max != null)
                _max.AddToActiveVarSourceItems(listVarSourceTagId);
        }

        public override void Save(CompilerStreamWriter writer)
        {
            // Opens a dynamic item record keyed by RID; everything written before Close must keep
            // this exact order.
            var objWriter = new ObjectWriter(writer, ItemType.DynamicItem, RID, 6);
            Tag.Save(writer);
            writer.Write((int)TargetProperty);
            _factor.Save(writer);
            _offset.Save(writer);
            _format.Save(writer);
            _min.Save(writer);
            _max.Save(writer);
            // The write flag is stored as the int 1 or 0.
            writer.Write(_enableWrite ? 1 : 0);
            Range.Save(writer);
            // Meta information is written only for non-Linux targets, so the record layout differs
            // by platform.
            if (!ProjectMgr.Instance.IsJVERLinux)
                Tag.SaveMetaInfo(writer);
            // The interval override and the target animation follow the platform-dependent part.
            writer.Write(_overrideUpdateInterval);
            WriteTargetAnimation(writer);
            objWriter.Close();
        }
    }
}
