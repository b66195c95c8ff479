/*
 * Adapts an XY graph's XML settings to a property grid and writes item-list edits back as XML. The
 * constructor parses the root attributes and each Items/Item node into GraphDataItem objects,
 * which it keeps both in an ordered list and in a name-keyed dictionary. Modify replaces a
 * placeholder row in a RowBuffer with the graph's own rows. It passes the helper itself as the
 * extra info of the Items row, and CreateExpandableItemListProperty later recovers it from that
 * row. From there it builds nested property tables for each item, and below each item for its two
 * axes and its line style. RefreshItemList, RemoveFromItemList and AddNewItemToList change the
 * in-memory list, serialize it into a copy of the construction XML and hand the result to
 * ItemListChanged.
 */
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Controls.JetUITypeEditor;
using Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.RowBuffer;
using Solnolia.Controls.UserControls.XYGraph;
using Solnolia.Controls.UserControls.XYGraph.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using System.Xml;
using System.ComponentModel;
using System.Collections;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties;

namespace Solnolia.Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper
{
    public class XYGraphPropertyHelper
    {      
        /// <summary>
        /// Receives this helper and the rewritten graph XML after an item-list change succeeds.
        /// RefreshItemList and RemoveFromItemList return at once while it is null.
        /// </summary>
        public Action<object, string> ItemListChanged;

        /// <summary>
        /// XML given at construction, or an empty graph when none is given. Each rewrite reloads
        /// this same string and replaces only its Items children, so root attributes always come
        /// from the construction-time text.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly string m_strXmlData;

        /// <summary>
        /// Items in display and serialization order. Every rewrite emits its Item nodes from this
        /// list, so it is the only source of the item content in the published XML.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly List<GraphDataItem> m_listGraphItems = new List<GraphDataItem>();

        /// <summary>
        /// Name-keyed view of the same item objects, used by the string indexer. Keys use the
        /// default case-sensitive comparer, and when two items share a name the later one wins here
        /// while the list still holds both.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Dictionary<string, GraphDataItem> m_dictGraphItems = new Dictionary<string, GraphDataItem>();

        /// <summary>
        /// Passed to every GraphDataItem and TagOrValue built here. A null pool makes the
        /// constructor stop early and makes Modify return without touching the buffer.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ObjectPool m_ObjectPool;
        public IntPtr ObjectPtr { set; get; }

        #region properties

        /// <summary>
        /// Field initializers run before the constructor body, so this one starts as a plain
        /// TagOrValue and is replaced in the constructor only when a pool is given.
        /// </summary>
        private readonly TagOrValue m_RefreshTag = new TagOrValue();
        /// <summary>
        /// No initializer, so this and the horizontal-lines field stay null if the constructor
        /// returns on a null pool.
        /// </summary>
        private readonly TagOrValue m_NumberOfVerticalLines;
        private readonly TagOrValue m_NumberOfHorizontalLines;
        private BorderStyle m_BorderStyle;


        public string RefreshTag { get => m_RefreshTag.Value; set => m_RefreshTag.Value = value; }

        public string NumberOfVerticalLines { get => m_NumberOfVerticalLines.Value; set => m_NumberOfVerticalLines.Value = value; }

        public string NumberOfHorizontalLines { get => m_NumberOfHorizontalLines.Value; set => m_NumberOfHorizontalLines.Value = value; }

        public BorderStyle BorderStyle { get => m_BorderStyle; set => m_BorderStyle = value; }

        #endregion

        /// <summary>
        /// Order matters here: the literal defaults are set first and are overwritten only once the
        /// XML loads and has a root. Unparsable XML therefore leaves five vertical lines, two
        /// horizontal lines, BorderStyle at its default value and an empty item list.
        /// </summary>
        public XYGraphPropertyHelper(IntPtr pObjectPtr, ObjectPool pObjectPool, string sXMLData)
        {
            ObjectPtr = pObjectPtr;
            m_strXmlData = sXMLData;
            m_ObjectPool = pObjectPool;
            // Without a pool the body stops here, before the guids, the category index and the
            // line-count fields get their values.
            if (m_ObjectPool == null)
                return;
            // -1 means that Modify has not yet resolved the grid category.
            CategoryIndex = -1;
            ProjectGuid = Guid.Empty;
            MaskGuid = Guid.Empty;
            m_RefreshTag = new TagOrValue();
            m_NumberOfVerticalLines = new TagOrValue("5");
            m_NumberOfHorizontalLines = new TagOrValue("2");

            if (!string.IsNullOrEmpty(m_strXmlData))
            {
                XmlDocument xmlDoc = new XmlDocument();
                try
                {
                    xmlDoc.LoadXml(m_strXmlData);
                }
                catch (Exception)
                {
                    // Malformed XML is ignored, but the string is still kept in m_strXmlData.
                    // Later rewrites that reload it then fail inside their own try blocks and
                    // raise no event.
                    return;
                }

                if (xmlDoc.DocumentElement == null)
                    return;
                var docElement = xmlDoc.DocumentElement;
                if (docElement == null) return;

                // Once a root exists, these replace the literal defaults whether or not the
                // attribute is present, so a missing attribute does not keep the "5" or "2".
                m_RefreshTag = new TagOrValue(m_ObjectPool, XmlUtils.GetXmlNodeAttribute(docElement, "RefreshTag"));
                m_NumberOfVerticalLines = new TagOrValue(m_ObjectPool, XmlUtils.GetXmlNodeAttribute(docElement, "NumberOfVerticalLines"));
                m_NumberOfHorizontalLines = new TagOrValue(m_ObjectPool, XmlUtils.GetXmlNodeAttribute(docElement, "NumberOfHorizontalLines"));
                // The attribute is converted to an int and cast, so a number outside the enum's
                // named values still becomes a BorderStyle value.
                BorderStyle = (BorderStyle)JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(docElement, "BorderStyle"));

                // Reads only Item elements directly under an Items child of the root, in document
                // order, so the list keeps the XML order.
                var nodeList = docElement.SelectNodes("Items/Item");
                if (nodeList != null)
                    foreach (XmlNode node in nodeList)
                    {
                        GraphDataItem di = new GraphDataItem(m_ObjectPool, node);
                        m_listGraphItems.Add(di);
                        // Uses indexer assignment rather than Add, so a repeated name overwrites
                        // the earlier dictionary entry instead of throwing.
                        m_dictGraphItems[di.Name] = di;
                    }
            }
            else
            {
                // Without XML the graph starts with exactly one default item, so the list is never
                // empty for a new element, and with an empty Items node for the rewrites to fill.
                m_strXmlData = "<XYGraph><Items/></XYGraph>";
                var di = new GraphDataItem(m_ObjectPool, null);
                m_listGraphItems.Add(di);
                m_dictGraphItems[di.Name] = di;
            }
        }

        #region enumeration

        public int Count => m_listGraphItems.Count;

        public IEnumerable<GraphDataItem> ItemArray => m_listGraphItems;

        /// <summary>
        /// An index out of range gives null instead of throwing. Example: with two items, index 2
        /// and index -1 both return null.
        /// </summary>
        public GraphDataItem this[int index] => index >= 0 && index < m_listGraphItems.Count ? m_listGraphItems[index] : null;

        /// <summary>
        /// The lookup is case-sensitive and gives null for unknown names. A null key throws, as
        /// Dictionary lookups do.
        /// </summary>
        public GraphDataItem this[string sKey] => m_dictGraphItems.TryGetValue(sKey, out var di) ? di : null;
       
        #endregion

        #region property editing

        /// <summary>
        /// Format string for the tag/variable selector input. Slot {0} is the project guid, {1} the
        /// mask guid, {2} the current value, {3} the allowed variable types as an int and {4} the
        /// range, which every caller in this class passes empty. The values are inserted exactly as
        /// given.
        /// </summary>
        private string SelectTagOrVariableParamTemplate => "<InParam><ProjectGuid>" + "{0}" + "</ProjectGuid><MaskGuid>" + "{1}" + "</MaskGuid><CurrentTag>" + "{2}" + "</CurrentTag><VarTypes>" + "{3}" + "</VarTypes><Range>" + "{4}" + "</Range></InParam>";

        #endregion

        /// <summary>
        /// Serves both as the grid category caption and as the prefix of every explicit unique ID
        /// built below.
        /// </summary>
        public string CategoryName => "XY Graph";

        /// <summary>
        /// Resolved by Modify. The static Create* methods read it from the instance, so they use
        /// the value Modify left, or -1 if Modify never got that far.
        /// </summary>
        private int CategoryIndex { get; set; }

        #region edit

        /// <summary>
        /// Read from the placeholder row in Modify and copied into every selector parameter string
        /// and every property table level.
        /// </summary>
        private Guid ProjectGuid { get; set; }

        private Guid MaskGuid { get; set; }

        /// <summary>
        /// Finds the first row whose Dispid is -20007, removes it and inserts five rows at its
        /// former position: RefreshTag, the two line counts, BorderStyle and Items. Example: if the
        /// placeholder is at index 3, the new rows fill indexes 3 to 7, and the rows after them
        /// move down by four overall.
        /// </summary>
        public void Modify(RowBuffer rowBuffer)
        {
            if (m_ObjectPool == null)
                return;

            // Counts the rows passed before the placeholder, so after the loop it holds the
            // placeholder's list index.
            int nDispId = 0;
            Row rowExpandable = null;
            foreach (var row in rowBuffer.Rows)
            {
                if (row.Dispid == -20007)
                {
                    rowExpandable = row;
                    break;
                }

                nDispId++;
            }

            if (rowExpandable == null)
                return;

            // Removed before the extra info is parsed, so any early return below leaves the buffer
            // with neither the placeholder nor the graph rows.
            rowBuffer.Rows.Remove(rowExpandable);
            var extraInfo = JVConvert.toString(rowExpandable.ObjExtraInfo);
            XmlDocument doc = new XmlDocument();
            // A malformed ObjExtraInfo string throws from here to the caller, because this load is
            // not wrapped in a try block.
            doc.LoadXml(extraInfo);
            if (doc.DocumentElement == null) return;
            var strProjectGuid = doc.DocumentElement.GetAttribute("ProjectGuid");
            var strMaskGuid = doc.DocumentElement.GetAttribute("MaskGuid");
            // A guid attribute that does not parse keeps the previous value, which is Guid.Empty
            // after construction.
            if (Guid.TryParse(strProjectGuid, out var uniqueId))
                ProjectGuid = uniqueId;
            if (Guid.TryParse(strMaskGuid, out uniqueId))
                MaskGuid = uniqueId;

            // A result of zero or less counts as not found, so the category is created. If
            // creating it also gives no positive index, nothing is inserted.
            CategoryIndex = rowBuffer.CategoryBuffer.GetCategoryIndexNonZeroBased(CategoryName);
            if (CategoryIndex <= 0)
                CategoryIndex = rowBuffer.CategoryBuffer.AddCategory(CategoryName);
            if (CategoryIndex <= 0)
                return;

            // The three top-level selectors accept tags, constants and variables. The flags are
            // combined and passed as one int in the {3} slot.
            var varTypes = JVSVarType.VT_TAG | JVSVarType.VT_CONSTANT | JVSVarType.VT_VARIABLE;
            var strParamTagOrVariable = string.Format(SelectTagOrVariableParamTemplate, ProjectGuid.ToString(), MaskGuid.ToString(), RefreshTag, (int)varTypes, "");
            Row prop = new Row(CategoryIndex, "RefreshTag", "Refresh Variable", PropertyType.TYPE_TAG_SELECT, "", RefreshTag, (int)XYGraphPropDefines.PD_REFRESHTAG, PropertyFlags.FLAG_NONE, "Refresh Variable", strParamTagOrVariable);
            // The post-increment puts each new row right after the previous one, starting at the
            // placeholder's old index.
            rowBuffer.Rows.Insert(nDispId++, prop);

            strParamTagOrVariable = string.Format(SelectTagOrVariableParamTemplate, ProjectGuid.ToString(), MaskGuid.ToString(), NumberOfVerticalLines, (int)varTypes, "");
            prop = new Row(CategoryIndex, "NumberOfVerticalLines", "Number of vertical Lines", PropertyType.TYPE_TAG_SELECT, "", NumberOfVerticalLines, (int)XYGraphPropDefines.PD_NUMBEROFVERTLINES, PropertyFlags.FLAG_NONE, "Number of vertical Lines", strParamTagOrVariable);
            rowBuffer.Rows.Insert(nDispId++, prop);

            strParamTagOrVariable = string.Format(SelectTagOrVariableParamTemplate, ProjectGuid.ToString(), MaskGuid.ToString(), NumberOfHorizontalLines, (int)varTypes, "");
            prop = new Row(CategoryIndex, "NumberOfHorizontalLines", "Number of horizontal Lines", PropertyType.TYPE_TAG_SELECT, "", NumberOfHorizontalLines, (int)XYGraphPropDefines.PD_NUMBEROFHORIZLINES, PropertyFlags.FLAG_NONE, "Number of horizontal Lines", strParamTagOrVariable);
            rowBuffer.Rows.Insert(nDispId++, prop);

            // Newline-separated choices in the order None, Flat, Sunken3D, Raised3D. The row's
            // value is the enum's int, not its description.
            var strAllowedDescriptions = $"{JVConvert.ToEnumDescription(BorderStyle.None)}\n{JVConvert.ToEnumDescription(BorderStyle.Flat)}\n{JVConvert.ToEnumDescription(BorderStyle.Sunken3D)}\n{JVConvert.ToEnumDescription(BorderStyle.Raised3D)}";
            prop = new Row(CategoryIndex, "BorderStyle", "Style of Border", PropertyType.TYPE_ENUM, strAllowedDescriptions, (int)BorderStyle, (int)XYGraphPropDefines.PD_BORDERSTYLE, PropertyFlags.FLAG_NONE, "Style of Control Border", null);
            rowBuffer.Rows.Insert(nDispId++, prop);

            // The helper itself goes in as extra info. CreateExpandableItemListProperty casts it
            // back from this row to build the item tables.
            prop = new Row(CategoryIndex, "Items", "Items", PropertyType.TYPE_EXPANDABLE_XYGRAPH_ITEM_LIST, "", "", (int)XYGraphPropDefines.PD_ITEMSLIST, PropertyFlags.FLAG_NONE, "XYGraph Items", this);
            // The last insert, so no increment is needed.
            rowBuffer.Rows.Insert(nDispId, prop);
        }

        /// <summary>
        /// Builds a string-typed spec with the static string converter. Its attribute carries the
        /// row's current value, converted to text.
        /// </summary>
        public static DynamicProperties.PropertySpec CreatePlaceholderSpec(Row row, string categoryName)
        {
            var spec = new DynamicProperties.PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, string.Empty, null, typeof(JetValueStaticStringConverter).AssemblyQualifiedName);
            spec.Attributes = new Attribute[] { new JetValueStaticStringAttribute(JVConvert.toString(row.ObjCurrentValue)) };
            return spec;
        }

        /// <summary>
        /// Returns null when the row's extra info is not a helper. Otherwise it builds the
        /// Items-level table with one read-only expandable entry per item, each valued with that
        /// item's subtable, stores the table as the row's current value and returns a spec that
        /// wires up the item-list editor and converter.
        /// </summary>
        public static DynamicProperties.PropertySpec CreateExpandableItemListProperty(Row rowExpandable, string categoryName)
        {
            var instance = rowExpandable.ObjExtraInfo as XYGraphPropertyHelper;
            if (instance == null)
                return null;

            // ProjectGuid is copied into every table level built from here down.
            var xyGraphTable = new XYGraphPropertyTable(instance, XYGraphPropLevel.Items) { ProjectGuid = instance.ProjectGuid };

            // Dispid blocks for the items: item k starts at PD_DATAITEMLIST_STARTID + k *
            // PD_DATAITEMLIST_STEP, and the rows below it are numbered from that start.
            XYGraphPropDefines eBaseDispId = XYGraphPropDefines.PD_DATAITEMLIST_STARTID;   
                foreach (var graphItem in instance.m_listGraphItems)
                {
                    // The parent path is the row name, a dot and the item name, for example
                    // Items.Graph0 for Modify's Items row and an item named Graph0. It prefixes
                    // every unique ID nested under that item.
                    var properties = CreateGraphItemSubItemPropSpecs(instance, (int)eBaseDispId, graphItem, rowExpandable.Name + "." + graphItem.Name);

                    Row prop = new Row
                    {
                        Name = graphItem.Name,
                        DisplayName = graphItem.Name,
                        Category = rowExpandable.Category,
                        Type = PropertyType.TYPE_EXPANDABLE_XYGRAPH_ITEM,
                        Flags = PropertyFlags.FLAG_READONLY,
                        ObjCurrentValue = properties,
                        Dispid = (int)eBaseDispId,
                    };

                    // Advanced after the row has copied its dispid, so the current item keeps the
                    // old block and the next item gets the new one.
                    eBaseDispId += (int)XYGraphPropDefines.PD_DATAITEMLIST_STEP;   
                // Its explicit unique ID is, for example, XY Graph_Items.Graph0. Items that share
                // a name would get the same ID.
                DynamicProperties.PropertySpec spec = new DynamicProperties.PropertySpec(prop, prop.Name, typeof(XYGraphPropertyTable), categoryName, $"", prop.ObjCurrentValue, null, typeof(XYGraphItemTypeConverter).AssemblyQualifiedName)
                    {
                        ExplicitUniqeID = $"{instance.CategoryName}_Items.{prop.Name}"
                    };
                    xyGraphTable.Properties.Add(spec);
                    // The table's value for this entry is the item's subtable, the same object as
                    // the row's value.
                    xyGraphTable[spec.UniqueID] = prop.ObjCurrentValue;
                }

            DynamicProperties.PropertySpec propertySpec = new DynamicProperties.PropertySpec(rowExpandable, rowExpandable.Name, typeof(XYGraphPropertyTable), categoryName, rowExpandable.Description, xyGraphTable, typeof(JetXYGraphEditItemListUITypeEditor).AssemblyQualifiedName, typeof(XYGraphDataItemsTypeConverter).AssemblyQualifiedName);
            // Replaces the empty string that Modify set as the current value. ObjExtraInfo still
            // holds the helper.
            rowExpandable.ObjCurrentValue = xyGraphTable;
            return propertySpec;
        }

        /// <summary>
        /// Builds one item's table: a Tag selector at the item's base dispid, followed by
        /// expandable X-Axis, Y-Axis and Line Style entries. Returns null for a null helper or
        /// item.
        /// </summary>
        public static DynamicProperties.PropertyTable CreateGraphItemSubItemPropSpecs(XYGraphPropertyHelper instance, int nBaseDispId, GraphDataItem graphItem, string sParentName)
        {
            if (instance == null || graphItem == null)
                return null;

            var propertyTable = new XYGraphPropertyTable(instance, XYGraphPropLevel.SubItems){ProjectGuid = instance.ProjectGuid};

            #region tag
            // The item's data tag may only be a variable.
            var varTypes = JVSVarType.VT_VARIABLE;
            var strParamTagOrVariable = string.Format(instance.SelectTagOrVariableParamTemplate, instance.ProjectGuid.ToString(), instance.MaskGuid.ToString(), graphItem.Tag.Value, (int)varTypes, "");
            Row prop = new Row(instance.CategoryIndex, "Tag", $"", PropertyType.TYPE_TAG_SELECT, "", graphItem.Tag.Value, nBaseDispId, PropertyFlags.FLAG_NONE, "Data Tag", strParamTagOrVariable);
            // Unique IDs follow the pattern XY Graph_<parent>.<name>, for example XY
            // Graph_Items.Graph0.Tag.
            var spec = new DynamicProperties.PropertySpec(prop, prop.Name, typeof(string), instance.CategoryName, prop.Description, prop.ObjCurrentValue, typeof(JetSelectTagOrVariableUITypeEditor).AssemblyQualifiedName, null)
            {
                ExplicitUniqeID = $"{instance.CategoryName}_{sParentName}.{prop.Name}"
            };
            var stringSpec = spec;

            // Read from the row built just above with FLAG_NONE. The attribute gets the formatted
            // selector parameters, which are stored in the row's ObjExtraInfo.
            var useIndirectChar = (prop.Flags & PropertyFlags.FLAG_USE_INDIRECT_CHAR) == PropertyFlags.FLAG_USE_INDIRECT_CHAR;
            stringSpec.AddAttribute(new JetSelectTagOrVariableAttribute(Convert.ToString(prop.ObjExtraInfo), useIndirectChar));
            propertyTable.Properties.Add(stringSpec);
            propertyTable[stringSpec.UniqueID] = stringSpec.Row.ObjCurrentValue;
            #endregion

            // Sub-item blocks follow the Tag in steps of PD_DATAITEM_SIZE: X-Axis at base + SIZE,
            // Y-Axis at base + 2*SIZE and Line Style at base + 3*SIZE.
            int nSubBaseDispId = nBaseDispId + (int)XYGraphPropDefines.PD_DATAITEM_SIZE;
            // These names must match the cases in CreateGraphItemScalarPropTable. Any other name
            // yields null and is skipped below.
            var subItems = new List<string> { "X-Axis", "Y-Axis", "Line Style" };
            foreach (var subItem in subItems)
            {
                var properties = CreateGraphItemScalarPropTable(instance, nSubBaseDispId, graphItem, subItem, sParentName);
                if (properties != null)
                {
                    Row subProp = new Row
                    {
                        Name = subItem,
                        DisplayName = subItem,
                        Category = instance.CategoryIndex,
                        Type = PropertyType.TYPE_EXPANDABLE_XYGRAPH_ITEM,
                        Flags = PropertyFlags.FLAG_NONE,
                        ObjCurrentValue = properties,
                        Dispid = nSubBaseDispId
                    };
                    spec = new DynamicProperties.PropertySpec(subProp, subProp.Name, typeof(XYGraphPropertyTable), instance.CategoryName, "", subProp.ObjCurrentValue, null, typeof(ExpandableObjectConverter).AssemblyQualifiedName)
                    {
                        ExplicitUniqeID = $"{instance.CategoryName}_{sParentName}.{subProp.Name}"
                    };
                    PropertySpec subSpec = spec;
                    propertyTable.Properties.Add(subSpec);
                    propertyTable[subSpec.UniqueID] = subSpec.Row.ObjCurrentValue;

                    // Advanced only when a table was built, so a skipped sub-item does not use up
                    // a block.
                    nSubBaseDispId += (int)XYGraphPropDefines.PD_DATAITEM_SIZE;
                }
            }

            return propertyTable;
        }

        /// <summary>
        /// Dispatches on the exact, case-sensitive sub-item name and appends it to the parent path,
        /// for example Items.Graph0.X-Axis. Unknown names, a null helper or a null item return
        /// null.
        /// </summary>
        public static DynamicProperties.PropertyTable CreateGraphItemScalarPropTable(XYGraphPropertyHelper instance, int nBaseDispId, GraphDataItem graphItem, string sSubItemName, string sParentName)
        {
            if (instance == null || graphItem == null)
                return null;

            switch (sSubItemName)
            {
                case "X-Axis":
                    return CreateAxisProps(instance, nBaseDispId, graphItem.XAxis, sParentName + "." + sSubItemName);
                case "Y-Axis":
                    return CreateAxisProps(instance, nBaseDispId, graphItem.YAxis, sParentName + "." + sSubItemName);
                case "Line Style":
                    return CreateLineStyleProps(instance, nBaseDispId, graphItem.Line, sParentName + "." + sSubItemName);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds Min, Max, Factor and Offset selectors for one axis, each at nBaseDispId plus its
        /// own PD_DATAITEM_PROP_* offset. The same method serves both axes; only the parent path,
        /// the base dispid and the GraphAxis object differ.
        /// </summary>
        public static DynamicProperties.PropertyTable CreateAxisProps(XYGraphPropertyHelper instance, int nBaseDispId, GraphAxis axis, string sParentName)
        {
            if (instance == null || axis == null)
                return null;
            var propertyTable = new XYGraphPropertyTable(instance, XYGraphPropLevel.Properties) { ProjectGuid = instance.ProjectGuid };

            #region Min

            // All four axis values accept constants only, and this one varTypes is reused for
            // every row below.
            var varTypes = JVSVarType.VT_CONSTANT;
            var strParamTagOrVariable = string.Format(instance.SelectTagOrVariableParamTemplate, instance.ProjectGuid.ToString(), instance.MaskGuid.ToString(), axis.Min.Value, (int)varTypes, "");
            Row prop = new Row(instance.CategoryIndex, "Min", $"", PropertyType.TYPE_TAG_SELECT, "", axis.Min.Value, nBaseDispId + (int)XYGraphPropDefines.PD_DATAITEM_PROP_MIN, PropertyFlags.FLAG_NONE, "Lowest Value", strParamTagOrVariable);
            // For example, the unique ID becomes XY Graph_Items.Graph0.X-Axis.Min.
            var spec = new DynamicProperties.PropertySpec(prop, prop.Name, typeof(string), instance.CategoryName, prop.Description, prop.ObjCurrentValue, typeof(JetSelectTagOrVariableUITypeEditor).AssemblyQualifiedName, null)
            {
                ExplicitUniqeID = $"{instance.CategoryName}_{sParentName}.{prop.Name}"
            };
            var stringSpec = spec;

            var useIndirectChar = (prop.Flags & PropertyFlags.FLAG_USE_INDIRECT_CHAR) == PropertyFlags.FLAG_USE_INDIRECT_CHAR;
            stringSpec.AddAttribute(new JetSelectTagOrVariableAttribute(Convert.ToString(prop.ObjExtraInfo), useIndirectChar));
            propertyTable.Properties.Add(stringSpec);
            propertyTable[stringSpec.UniqueID] = stringSpec.Row.ObjCurrentValue;
            #endregion Min

            #region Max
            // Max follows the same steps as Min; only the value, the description and the dispid
            // offset change.
            strParamTagOrVariable = string.Format(instance.SelectTagOrVariableParamTemplate, instance.ProjectGuid.ToString(), instance.MaskGuid.ToString(), axis.Max.Value, (int)varTypes, "");
            prop = new Row(instance.CategoryIndex, "Max", $"", PropertyType.TYPE_TAG_SELECT, "", axis.Max.Value, nBaseDispId + (int)XYGraphPropDefines.PD_DATAITEM_PROP_MAX, PropertyFlags.FLAG_NONE, "Highest Value", strParamTagOrVariable);
            spec = new DynamicProperties.PropertySpec(prop, prop.Name, typeof(string), instance.CategoryName, prop.Description, prop.ObjCurrentValue, typeof(JetSelectTagOrVariableUITypeEditor).AssemblyQualifiedName, null)
            {
                ExplicitUniqeID = $"{instance.CategoryName}_{sParentName}.{prop.Name}"
            };
            stringSpec = spec;

            useIndirectChar = (prop.Flags & PropertyFlags.FLAG_USE_INDIRECT_CHAR) == PropertyFlags.FLAG_USE_INDIRECT_CHAR;
            stringSpec.AddAttribute(new JetSelectTagOrVariableAttribute(Convert.ToString(prop.ObjExtraInfo), useIndirectChar));
            propertyTable.Properties.Add(stringSpec);
            propertyTable[stringSpec.UniqueID] = stringSpec.Row.ObjCurrentValue;
            #endregion Max

            #region Factor
            // Factor and Offset repeat the pattern with their own PD_DATAITEM_PROP_* offsets.
            strParamTagOrVariable = string.Format(instance.SelectTagOrVariableParamTemplate, instance.ProjectGuid.ToString(), instance.MaskGuid.ToString(), axis.Factor.Value, (int)varTypes, "");
            prop = new Row(instance.CategoryIndex, "Factor", $"", PropertyType.TYPE_TAG_SELECT, "", axis.Factor.Value, nBaseDispId + (int)XYGraphPropDefines.PD_DATAITEM_PROP_FACTOR, PropertyFlags.FLAG_NONE, "Factor for multiplying X-Axisis", strParamTagOrVariable);
            spec = new DynamicProperties.PropertySpec(prop, prop.Name, typeof(string), instance.CategoryName, prop.Description, prop.ObjCurrentValue, typeof(JetSelectTagOrVariableUITypeEditor).AssemblyQualifiedName, null)
            {
                ExplicitUniqeID = $"{instance.CategoryName}_{sParentName}.{prop.Name}"
            };
            stringSpec = spec;

            useIndirectChar = (prop.Flags & PropertyFlags.FLAG_USE_INDIRECT_CHAR) == PropertyFlags.FLAG_USE_INDIRECT_CHAR;
            stringSpec.AddAttribute(new JetSelectTagOrVariableAttribute(Convert.ToString(prop.ObjExtraInfo), useIndirectChar));
            propertyTable.Properties.Add(stringSpec);
            propertyTable[stringSpec.UniqueID] = stringSpec.Row.ObjCurrentValue;
            #endregion Factor

            #region Offset
            strParamTagOrVariable = string.Format(instance.SelectTagOrVariableParamTemplate, instance.ProjectGuid.ToString(), instance.MaskGuid.ToString(), axis.Offset.Value, (int)varTypes, "");
            prop = new Row(instance.CategoryIndex, "Offset", $"", PropertyType.TYPE_TAG_SELECT, "", axis.Offset.Value, nBaseDispId + (int)XYGraphPropDefines.PD_DATAITEM_PROP_OFFSET, PropertyFlags.FLAG_NONE, "Offset for X-Axis", strParamTagOrVariable);
            spec = new DynamicProperties.PropertySpec(prop, prop.Name, typeof(string), instance.CategoryName, prop.Description, prop.ObjCurrentValue, typeof(JetSelectTagOrVariableUITypeEditor).AssemblyQualifiedName, null)
            {
                ExplicitUniqeID = $"{instance.CategoryName}_{sParentName}.{prop.Name}"
            };
            stringSpec = spec;

            useIndirectChar = (prop.Flags & PropertyFlags.FLAG_USE_INDIRECT_CHAR) == PropertyFlags.FLAG_USE_INDIRECT_CHAR;
            stringSpec.AddAttribute(new JetSelectTagOrVariableAttribute(Convert.ToString(prop.ObjExtraInfo), useIndirectChar));
            propertyTable.Properties.Add(stringSpec);
            propertyTable[stringSpec.UniqueID] = stringSpec.Row.ObjCurrentValue;
            #endregion Offset

            return propertyTable;
        }

        /// <summary>
        /// Builds Color, Style, Width and Visibility rows for an item's line, each at nBaseDispId
        /// plus a PD_DATAITEM_SUBITEM_* offset. Returns null for a null helper or line.
        /// </summary>
        public static DynamicProperties.PropertyTable CreateLineStyleProps(XYGraphPropertyHelper instance, int nBaseDispId, GraphLine lineStyle, string sParentName)
        {
            if (instance == null || lineStyle == null)
                return null;

            var propertyTable = new XYGraphPropertyTable(instance, XYGraphPropLevel.Properties) { ProjectGuid = instance.ProjectGuid };
            Row prop = new Row(instance.CategoryIndex, "Color", $"", PropertyType.TYPE_COLOR, "", lineStyle.Color, nBaseDispId + (int)XYGraphPropDefines.PD_DATAITEM_SUBITEM_COLOR, PropertyFlags.FLAG_NONE, "Line Color of Item.", null);
            // Unlike the other specs, this one gets the parent path as its category. It is typed
            // JetColor and uses a color editor and converter.
            var spec = new DynamicProperties.PropertySpec(prop, prop.Name, typeof(JetColor), sParentName, prop.Description, prop.ObjCurrentValue, typeof(JetStandardColorUITypeEditor).AssemblyQualifiedName, typeof(JetColorConverter).AssemblyQualifiedName)
            {
                ExplicitUniqeID = $"{instance.CategoryName}_{sParentName}.{prop.Name}"
            };
            var colorSpec = spec;
            propertyTable.Properties.Add(colorSpec);
            propertyTable[colorSpec.UniqueID] = colorSpec.Row.ObjCurrentValue;

            // FLAG_ENUM_AS_TEXT goes with a current value given as the enum's description text
            // rather than its number.
            prop = new Row(instance.CategoryIndex, "Style", $"", PropertyType.TYPE_ENUM, "", JVConvert.ToEnumDescription(lineStyle.Style), nBaseDispId + (int)XYGraphPropDefines.PD_DATAITEM_SUBITEM_STYLE, PropertyFlags.FLAG_ENUM_AS_TEXT, "Line Style of Item", null);
            spec = new DynamicProperties.PropertySpec(prop, prop.Name, typeof(string), instance.CategoryName, prop.Description, prop.ObjCurrentValue, null, typeof(JetStringListConverter).AssemblyQualifiedName)
            {
                ExplicitUniqeID = $"{instance.CategoryName}_{sParentName}.{prop.Name}"
            };
            var styleSpec = spec;
            // The attribute and the values collection are keyed by the same unique ID, so a change
            // to one must be matched in the other.
            styleSpec.Attributes = new Attribute[] { new PropertyJetStringListAttribute(styleSpec.UniqueID) };
            // Offers two choices: the descriptions of solid and dashed.
            propertyTable.SetValuesCollection(styleSpec.UniqueID, new TypeConverter.StandardValuesCollection(new List<string>() { 
                        JVConvert.ToEnumDescription(LineStyle.solid),
                        JVConvert.ToEnumDescription(LineStyle.dashed)
                }));

            propertyTable.Properties.Add(styleSpec);
            propertyTable[styleSpec.UniqueID] = styleSpec.Row.ObjCurrentValue;

            // Typed TYPE_ENUM but offered as a string list of the widths 0 to 9.
            prop = new Row(instance.CategoryIndex, "Width", $"", PropertyType.TYPE_ENUM, "", lineStyle.Width, nBaseDispId + (int)XYGraphPropDefines.PD_DATAITEM_SUBITEM_WIDTH, PropertyFlags.FLAG_NONE, "Line Width of Item", null);
            spec = new DynamicProperties.PropertySpec(prop, prop.Name, typeof(string), instance.CategoryName, prop.Description, prop.ObjCurrentValue, null, typeof(JetStringListConverter).AssemblyQualifiedName)
            {
                ExplicitUniqeID = $"{instance.CategoryName}_{sParentName}.{prop.Name}"
            };
            var widthSpec = spec;
            widthSpec.Attributes = new Attribute[] { new PropertyJetStringListAttribute(widthSpec.UniqueID) };
            propertyTable.SetValuesCollection(widthSpec.UniqueID, new TypeConverter.StandardValuesCollection(new List<string>()
            {
                        "0",
                        "1",
                        "2",
                        "3",
                        "4", 
                        "5",
                        "6",
                        "7",
                        "8",
                        "9"
                }));

            propertyTable.Properties.Add(widthSpec);
            propertyTable[widthSpec.UniqueID] = widthSpec.Row.ObjCurrentValue;

            // Visibility accepts tags only.
            var varTypes = JVSVarType.VT_TAG;
            var strParamTagOrVariable = string.Format(instance.SelectTagOrVariableParamTemplate, instance.ProjectGuid.ToString(), instance.MaskGuid.ToString(), lineStyle.Visibility.Value, (int)varTypes, "");
            prop = new Row(instance.CategoryIndex, "Visibility", $"", PropertyType.TYPE_TAG_SELECT, "", lineStyle.Visibility.Value, nBaseDispId + (int)XYGraphPropDefines.PD_DATAITEM_SUBITEM_VISIBILITY, PropertyFlags.FLAG_NONE, "Visibility of Item", strParamTagOrVariable);
            spec = new DynamicProperties.PropertySpec(prop, prop.Name, typeof(string), instance.CategoryName, prop.Description, prop.ObjCurrentValue, typeof(JetSelectTagOrVariableUITypeEditor).AssemblyQualifiedName, null)
            {
                ExplicitUniqeID = $"{instance.CategoryName}_{sParentName}.{prop.Name}"
            };
            var stringSpec = spec;

            var useIndirectChar = (prop.Flags & PropertyFlags.FLAG_USE_INDIRECT_CHAR) == PropertyFlags.FLAG_USE_INDIRECT_CHAR;
            stringSpec.AddAttribute(new JetSelectTagOrVariableAttribute(Convert.ToString(prop.ObjExtraInfo), useIndirectChar));
            propertyTable.Properties.Add(stringSpec);
            propertyTable[stringSpec.UniqueID] = stringSpec.Row.ObjCurrentValue;

            return propertyTable;
        }
        #endregion edit

        #region check item list
       
        /// <summary>
        /// True only when there is more than one item, which matches the guard RemoveFromItemList
        /// uses.
        /// </summary>
        public bool CanRemove()
        {
            return m_listGraphItems.Count > 1;
        }
        /// <summary>
        /// Rebuilds the item list to follow dictItemNames. The dictionary's enumeration order
        /// becomes the item order. A known UniqeId keeps its object, with its axis and line
        /// settings, under the new name; an unknown guid gets a default item; items whose guid is
        /// absent are dropped. Nothing happens without a subscriber or with a null or empty map.
        /// </summary>
        public void RefreshItemList(Dictionary<Guid, string> dictItemNames)
        {
            if (ItemListChanged == null || dictItemNames == null || dictItemNames.Count < 1)
                return;

            try
            {
                var list = new List<GraphDataItem>();
                foreach (var pair in dictItemNames)
                {
                    bool bFound = false;
                    foreach (var di in m_listGraphItems)
                    {
                        // A linear search for each entry; the first item with a matching guid is
                        // reused.
                        if (di.UniqeId == pair.Key)
                        {
                            di.Name = pair.Value;
                            list.Add(di);
                            bFound = true;
                            break;
                        }
                    }

                    if (!bFound)
                    {
                        var newItem = new GraphDataItem(m_ObjectPool, null)
                        {
                            Name = pair.Value,
                            UniqeId = pair.Key
                        };
                        list.Add(newItem);
                    }
                }

                // The in-memory state is replaced before the XML is rebuilt, so a failure further
                // down keeps the new list but raises no event.
                m_listGraphItems.Clear();
                m_dictGraphItems.Clear();
                m_listGraphItems.AddRange(list);
                foreach (var di in m_listGraphItems)
                    m_dictGraphItems[di.Name] = di;

                var xmlDoc = new XmlDocument();
                // Reloaded from the construction-time text each time, which is why the Items
                // content comes only from m_listGraphItems.
                xmlDoc.LoadXml(m_strXmlData);

                if (xmlDoc.DocumentElement == null)
                    return;
                XmlNode listNode = xmlDoc.DocumentElement.SelectSingleNode("Items");
                if (listNode == null)
                    return;

                // RemoveAll on an element clears its attributes as well as its children.
                listNode.RemoveAll();
                foreach (var di in m_listGraphItems)
                {
                    m_dictGraphItems[di.Name] = di;
                    XmlElement newEl = xmlDoc.CreateElement("Item");
                    listNode.AppendChild(newEl);
                    // Each Item carries the name, the guid, the tag, four values per axis, and the
                    // line color as an RGB int, the style as an enum int, the width and the
                    // visibility. These attribute names make up the emitted format.
                    newEl.SetAttribute("Name", di.Name);
                    newEl.SetAttribute("UniqeId", di.UniqeId.ToString());
                    newEl.SetAttribute("Tag", di.Tag.Value);
                    newEl.SetAttribute("MinX", di.XAxis.Min.Value);
                    newEl.SetAttribute("MaxX", di.XAxis.Max.Value);
                    newEl.SetAttribute("FactorX", di.XAxis.Factor.Value);
                    newEl.SetAttribute("OffsetX", di.XAxis.Offset.Value);
                    newEl.SetAttribute("MinY", di.YAxis.Min.Value);
                    newEl.SetAttribute("MaxY", di.YAxis.Max.Value);
                    newEl.SetAttribute("FactorY", di.YAxis.Factor.Value);
                    newEl.SetAttribute("OffsetY", di.YAxis.Offset.Value);
                    newEl.SetAttribute("LineColor", di.Line.Color.GetRgbInt32().ToString());
                    newEl.SetAttribute("LineStyle", ((int)di.Line.Style).ToString());
                    newEl.SetAttribute("LineWidth", di.Line.Width.ToString());
                    newEl.SetAttribute("LineVisibility", di.Line.Visibility.Value);
                }

                var newXmlData = xmlDoc.OuterXml;
                // Delivers the rewritten document. m_strXmlData itself never changes.
                ItemListChanged(this, newXmlData);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Drops every item whose name equals sItemName when case is ignored, then rewrites the XML
        /// in the same way as RefreshItemList. It needs at least two items, a subscriber and a
        /// non-blank name. A name that matches nothing still triggers a rewrite and an event with
        /// the list unchanged.
        /// </summary>
        public void RemoveFromItemList(string sItemName)
        {
            if (m_listGraphItems.Count < 2 || ItemListChanged == null || sItemName == null || sItemName.Trim().Length < 1)
                return;

            try
            {
                var list = new List<GraphDataItem>();
                foreach (var di in m_listGraphItems)
                {
                    if (!di.Name.Equals(sItemName, StringComparison.OrdinalIgnoreCase))
                        list.Add(di);
                }

                m_listGraphItems.Clear();
                m_dictGraphItems.Clear();
                m_listGraphItems.AddRange(list);
                foreach (var di in m_listGraphItems)
                    m_dictGraphItems[di.Name] = di;

                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(m_strXmlData);

                if (xmlDoc.DocumentElement == null) return;
                XmlNode listNode = xmlDoc.DocumentElement.SelectSingleNode("Items");
                if (listNode == null) return;
                listNode.RemoveAll();
                foreach (var di in m_listGraphItems)
                {
                    m_dictGraphItems[di.Name] = di;
                    XmlElement newEl = xmlDoc.CreateElement("Item");
                    listNode.AppendChild(newEl);
                    newEl.SetAttribute("Name", di.Name);
                    newEl.SetAttribute("UniqeId", di.UniqeId.ToString());
                    newEl.SetAttribute("Tag", di.Tag.Value);
                    newEl.SetAttribute("MinX", di.XAxis.Min.Value);
                    newEl.SetAttribute("MaxX", di.XAxis.Max.Value);
                    newEl.SetAttribute("FactorX", di.XAxis.Factor.Value);
                    newEl.SetAttribute("OffsetX", di.XAxis.Offset.Value);
                    newEl.SetAttribute("MinY", di.YAxis.Min.Value);
                    newEl.SetAttribute("MaxY", di.YAxis.Max.Value);
                    newEl.SetAttribute("FactorY", di.YAxis.Factor.Value);
                    newEl.SetAttribute("OffsetY", di.YAxis.Offset.Value);
                    newEl.SetAttribute("LineColor", di.Line.Color.GetRgbInt32().ToString());
                    newEl.SetAttribute("LineStyle", ((int)di.Line.Style).ToString());
                    newEl.SetAttribute("LineWidth", di.Line.Width.ToString());
                    newEl.SetAttribute("LineVisibility", di.Line.Visibility.Value);
                }

                var newXmlData = xmlDoc.OuterXml;
                ItemListChanged(this, newXmlData);
            }
            catch (Exception)
            {
            }
        }
       
        /// <summary>
        /// Appends one default item with a fresh guid and a unique name, then rewrites and
        /// publishes the XML in the same way as the other two methods.
        /// </summary>
        public void AddNewItemToList()
        {
            try
            {
                var sBaseName = "Graph";
                var nItemCount = m_listGraphItems.Count;
                string sNewItemName;
                // Tries Graph<n> from n equal to the current count upward, comparing names with
                // case ignored. Example: with Graph0 and Graph2 present, the count is 2 and Graph2
                // is taken, so the new item becomes Graph3.
                while (true)
                {
                    sNewItemName = sBaseName + nItemCount.ToString();
                    bool bFound = false;
                    foreach (var di in m_listGraphItems)
                    {
                        bFound = di.Name.Equals(sNewItemName, StringComparison.OrdinalIgnoreCase);
                        if (bFound)
                            break;
                    }

                    if (!bFound)
                        break;
                    nItemCount++;
                }

                var newItem = new GraphDataItem(m_ObjectPool, null)
                {
                    Name = sNewItemName,
                    UniqeId = Guid.NewGuid()
                };
                m_listGraphItems.Add(newItem);
                m_dictGraphItems[newItem.Name] = newItem;

                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(m_strXmlData);

                if (xmlDoc.DocumentElement == null)
                    return;
                XmlNode listNode = xmlDoc.DocumentElement.SelectSingleNode("Items");
                if (listNode == null)
                    return;

                listNode.RemoveAll();
                foreach (var di in m_listGraphItems)
                {
                    m_dictGraphItems[di.Name] = di;
                    XmlElement newEl = xmlDoc.CreateElement("Item");
                    listNode.AppendChild(newEl);
                    newEl.SetAttribute("Name", di.Name);
                    newEl.SetAttribute("UniqeId", di.UniqeId.ToString());
                    newEl.SetAttribute("Tag", di.Tag.Value);
                    newEl.SetAttribute("MinX", di.XAxis.Min.Value);
                    newEl.SetAttribute("MaxX", di.XAxis.Max.Value);
                    newEl.SetAttribute("FactorX", di.XAxis.Factor.Value);
                    newEl.SetAttribute("OffsetX", di.XAxis.Offset.Value);
                    newEl.SetAttribute("MinY", di.YAxis.Min.Value);
                    newEl.SetAttribute("MaxY", di.YAxis.Max.Value);
                    newEl.SetAttribute("FactorY", di.YAxis.Factor.Value);
                    newEl.SetAttribute("OffsetY", di.YAxis.Offset.Value);
                    newEl.SetAttribute("LineColor", di.Line.Color.GetRgbInt32().ToString());
                    newEl.SetAttribute("LineStyle", ((int)di.Line.Style).ToString());
                    newEl.SetAttribute("LineWidth", di.Line.Width.ToString());
                    newEl.SetAttribute("LineVisibility", di.Line.Visibility.Value);
                }

                var newXmlData = xmlDoc.OuterXml;
                ItemListChanged(this, newXmlData);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
