/*
 * Turns the rows of a RowBuffer into a PropertyTable for a property grid. FromBuffer passes each
 * row whose category ID resolves to a name through AddRow. AddRow asks PropertySpecFactory for a
 * spec matching the row's type, turns the row's flags into attributes, prefixes the spec name with
 * its category and stores the spec and the row's current value. Font rows carry an XML list of
 * sub-rows in ObjExtraInfo, which AddObjectProperties parses and feeds back through AddRow. Each
 * result is marked with a JetObjectPropertyAttribute so the font editor can find size, color and
 * style siblings.
 */
using System;
using System.ComponentModel;
using System.Xml;

using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties;
using Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.RowBuffer;

namespace Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer
{
    public class PropertyTableBuilder
    {
        #region build
        /// <summary>
        /// Rows whose category ID is not registered in the buffer's CategoryBuffer, and rows AddRow
        /// yields no spec for, are left out without error; the table keeps the rows' order.
        /// </summary>
        public static PropertyTable FromBuffer(RowBuffer.RowBuffer rowBuffer, JVPropertyGridControl propertyGrid, Guid projectGuid)
        {
            PropertyTable propTable;

            propTable = new PropertyTable { ProjectGuid = projectGuid };

            // iterate over all rows
            foreach (Row row in rowBuffer.Rows)
            {
                // add it to our PropertySpec list
                if (rowBuffer.CategoryBuffer.GetCategoryName(row.Category, out string categoryName))
                {
                    // add row for atomic types
                    AddRow(categoryName, row, propTable, propertyGrid);
                }
            }

            return propTable;
        }

        /// <summary>
        /// Returns null for a type this switch does not handle, or when the factory builds no spec;
        /// in both cases nothing is added to the table. TYPE_INT and TYPE_INT32 both map to Int32.
        /// </summary>
        private static PropertySpec AddRow(string categoryName, Row row, PropertyTable propTable, JVPropertyGridControl propertyGrid)
        {
            PropertySpec propSpec;

            switch (row.Type)
            {
                case PropertyType.TYPE_TEXT:
                    propSpec = PropertySpecFactory.CreateSimpleSpec(typeof(string), row, categoryName);
                    break;
                case PropertyType.TYPE_INT16:
                    propSpec = PropertySpecFactory.CreateSimpleSpec(typeof(Int16), row, categoryName);
                    break;
                case PropertyType.TYPE_INT:
                case PropertyType.TYPE_INT32:
                    propSpec = PropertySpecFactory.CreateSimpleSpec(typeof(Int32), row, categoryName);
                    break;
                case PropertyType.TYPE_UINT16:
                    propSpec = PropertySpecFactory.CreateSimpleSpec(typeof(UInt16), row, categoryName);
                    break;
                case PropertyType.TYPE_UINT32:
                    propSpec = PropertySpecFactory.CreateSimpleSpec(typeof(UInt32), row, categoryName);
                    break;
                case PropertyType.TYPE_BYTE:
                    propSpec = PropertySpecFactory.CreateSimpleSpec(typeof(Byte), row, categoryName);
                    break;
                case PropertyType.TYPE_REAL:
                    propSpec = PropertySpecFactory.CreateSimpleSpec(typeof(double), row, categoryName);
                    break;
                case PropertyType.TYPE_BOOL:
                    propSpec = PropertySpecFactory.CreateSimpleSpec(typeof(bool), row, categoryName);
                    break;
                case PropertyType.TYPE_ENUM:
                    propSpec = PropertySpecFactory.CreateEnumProperty(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_ENUM_OBJECTS:
                    propSpec = PropertySpecFactory.CreateEnumObjectsProperty(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_COLOR:
                    propSpec = PropertySpecFactory.CreateColorProperty(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_CUSTOM:
                    propSpec = PropertySpecFactory.CreateCustomProperty(row, categoryName, propertyGrid);
                    break;
                case PropertyType.TYPE_FONT:
                    propSpec = PropertySpecFactory.CreateFontProperty(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_GRID_FONT:
                    propSpec = PropertySpecFactory.CreateGridFontProperty(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_TAG_SELECT:
                    propSpec = PropertySpecFactory.CreateTagSelectProperty(row, categoryName);
                    break;
                case PropertyType.TYPE_HOTKEY:
                    propSpec = PropertySpecFactory.CreateHotkeySelectProperty(row, categoryName);
                    break;
                case PropertyType.TYPE_DYNIOOVERVIEW:
                    propSpec = PropertySpecFactory.CreateDynIoOverviewProperty(row, categoryName);
                    break;
                case PropertyType.TYPE_COLORLIMITS:
                    propSpec = PropertySpecFactory.CreateDynColorChangeLimitsProperty(row, categoryName);
                    break;
                case PropertyType.TYPE_16_BIT_LINESTYLE:
                    propSpec = PropertySpecFactory.CreateLineArtProperty(row, categoryName);
                    break;
                case PropertyType.TYPE_COLOR_MAPPING_256TO16:
                    propSpec = PropertySpecFactory.CreateColorMappingProperty(row, categoryName, ColorMappingType.Mapping16To16);
                    break;
                case PropertyType.TYPE_COLOR_MAPPING_256TO2:
                    propSpec = PropertySpecFactory.CreateColorMappingProperty(row, categoryName, ColorMappingType.Mapping16To2);
                    break;
                case PropertyType.TYPE_COLOR_MAPPING_DEPENDS_ON_MAPPING_ENTRIES:
                    propSpec = PropertySpecFactory.CreateColorMappingProperty(row, categoryName, ColorMappingType.ResultDependsOnMappingEntries);
                    break;
                case PropertyType.TYPE_EXPANDABLE_BOOL_OBJECT:
                    propSpec = PropertySpecFactory.CreateExpandableBoolProperty(row, categoryName);
                    break;
                case PropertyType.TYPE_CALLBACKBUTTON:
                    propSpec = PropertySpecFactory.CreateCallbackButtonProperty(row, categoryName);
                    break;
                case PropertyType.ManagedPropery:
                    propSpec = PropertySpecFactory.CreateManagedPropertyType(row as ManagedPropertyRow, categoryName);
                    break;
                case PropertyType.TYPE_POINT_LIST:
                    propSpec = PropertySpecFactory.CreatePointListProperty(row, categoryName);
                    break;
                case PropertyType.TYPE_ISOLANGUAGE:
                    propSpec = PropertySpecFactory.CreateISOLanguageProperty(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_SOFTKEYMASK_ORIENTATION:
                    propSpec = PropertySpecFactory.CreateSoftkeyMaskOrientationProperty(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_SOFTKEYMASK_ORDER:
                    propSpec = PropertySpecFactory.CreateSoftkeyMaskOrderProperty(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_RESOURCEID:
                    propSpec = PropertySpecFactory.CreateResourceIdProperty(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_LIST_CODEPLANES_OF_CHARACTERRANGES:
                    propSpec = PropertySpecFactory.CreateListOfCodePlanesOfCharacterRanges(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_REFERENCABLE_OBJECT:
                    propSpec = PropertySpecFactory.CreateReferencableObjects(propTable, row, categoryName);
                    break;
                case PropertyType.TYPE_XY_GRAPH:
                    propSpec = Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper.XYGraphPropertyHelper.CreatePlaceholderSpec(row, categoryName);
                    break;
                case PropertyType.TYPE_EXPANDABLE_XYGRAPH_ITEM_LIST:
                    propSpec = Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper.XYGraphPropertyHelper.CreateExpandableItemListProperty(row, categoryName);
                    break;
                case PropertyType.TYPE_ISOLANGUAGE_AND_COUNTRYCODE:
                    propSpec = PropertySpecFactory.CreateISOLanguageAndCountryCodeProperty(propTable, row, categoryName);
                    break;
                default:
                    return null;
            }

            if (propSpec != null)
            {
                // append attributes
                if ((row.Flags & PropertyFlags.FLAG_READONLY) == PropertyFlags.FLAG_READONLY)
                {
                    propSpec.AddAttribute(new ReadOnlyAttribute(true));
                }

                if ((row.Flags & PropertyFlags.FLAG_NONE_BROWSABLE) == PropertyFlags.FLAG_NONE_BROWSABLE)
                {
                    propSpec.AddAttribute(new BrowsableAttribute(false));
                }

                if (row.Flags.HasFlag(PropertyFlags.FLAG_NONE_MERGEABLE))
                {
                    propSpec.AddAttribute(new MergablePropertyAttribute(false));
                }

                // Work Around do not ask...
                string sNewDisplayName = propSpec.Name;

                // The row's DisplayName wins only when it is set and differs from Name; otherwise
                // the spec's own name is shown.
                if (propSpec.Row != null && !string.IsNullOrEmpty(propSpec.Row.DisplayName) && !propSpec.Row.Name.Equals(propSpec.Row.DisplayName))
                {
                    sNewDisplayName = propSpec.Row.DisplayName;
                }

                // Example: category "Text" and name "Font" give the name "Text_Font". The display
                // name captured above stays "Font", so the grid shows the unprefixed name. The
                // prefix gives rows of the same name in different categories distinct names.
                propSpec.Name = propSpec.Category + "_" + propSpec.Name;

                propSpec.AddAttribute(new DisplayNameAttribute(sNewDisplayName));

                // add PropSpec to RowTable
                AddPropSpecToPropTable(propSpec, propTable);

                // if we are dealing with a font property, we need to add the properties for the font size,
                // font color and font style information from the xml in a sub-category
                if (row.Type == PropertyType.TYPE_FONT)
                {
                    // The parent spec is already in the table, so its sub-properties follow it in
                    // Properties.
                    AddObjectProperties(propTable, row, categoryName, propertyGrid);
                }

                if (row.Type == PropertyType.TYPE_GRID_FONT)
                {
                    // TYPE_GRID_FONT rows get the same sub-properties as TYPE_FONT rows.
                    AddObjectProperties(propTable, row, categoryName, propertyGrid);
                }
            }

            return propSpec;
        }

        private static void AddPropSpecToPropTable(PropertySpec spec, PropertyTable propTable)
        {
            // Both arguments must be non-null. spec.Row must also be set, since its
            // ObjCurrentValue becomes the value stored under the spec's UniqueID.
            if (spec == null)
                throw new ArgumentNullException(nameof(spec));
            if (propTable == null)
                throw new ArgumentNullException(nameof(propTable));

            // add property spec to list
            propTable.Properties.Add(spec);

            // add property value to key-value dictionary
            propTable[spec.UniqueID] = spec.Row.ObjCurrentValue;
        }

        /// <summary>
        /// Expects ObjExtraInfo to be a string of the form &lt;Rows&gt;&lt;Row
        /// .../&gt;&lt;/Rows&gt;, and reads only Row elements directly under a root named Rows. A
        /// non-string ExtraInfo adds nothing, and malformed XML makes LoadXml throw.
        /// </summary>
        private static void AddObjectProperties(PropertyTable propTable, Row row, string categoryName, JVPropertyGridControl propertyGrid)
        {
            if (row.ObjExtraInfo is string)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the XML are not
                // fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(Convert.ToString(row.ObjExtraInfo));

                XmlNodeList xmlNodeList = xmlDoc.SelectNodes("Rows/Row");
                if (xmlNodeList == null) { return; } //lots of unnecessary code follows if there is nothing to be iterated

                foreach (XmlElement element in xmlNodeList)
                {
                    // A new Row starts as TYPE_TEXT with category -1, Dispid -1 and no flags, so
                    // attributes the XML omits keep these defaults; DisplayName is never read from
                    // the XML.
                    Row newRow = new Row();
                    // Stays 0 when the element has no ObjectProperty attribute.
                    ObjectProperties objProperty = 0;

                    foreach (XmlAttribute xmlAttribute in element.Attributes)
                    {
                        // Attribute names are matched exactly and case-sensitively, and others are
                        // ignored. Numeric attributes go through int.Parse or long.Parse, which
                        // throw on non-numeric text.
                        if (xmlAttribute.Name == "ObjectProperty")
                        {
                            objProperty = (ObjectProperties)long.Parse(xmlAttribute.Value);
                        }
                        else if (xmlAttribute.Name == "Category")
                        {
                            // AddRow below is given the parent row's categoryName, not a name
                            // looked up from this ID.
                            newRow.Category = int.Parse(xmlAttribute.Value);
                        }
                        else if (xmlAttribute.Name == "Name")
                        {
                            newRow.Name = xmlAttribute.Value;
                        }
                        else if (xmlAttribute.Name == "PropType")
                        {
                            newRow.Type = (PropertyType)long.Parse(xmlAttribute.Value);
                        }
                        else if (xmlAttribute.Name == "Enum")
                        {
                            newRow.EnumList = xmlAttribute.Value;
                        }
                        else if (xmlAttribute.Name == "CurrentValue")
                        {
                            newRow.ObjCurrentValue = xmlAttribute.Value;
                        }
                        else if (xmlAttribute.Name == "DispID")
                        {
                            newRow.Dispid = int.Parse(xmlAttribute.Value);
                        }
                        else if (xmlAttribute.Name == "Flags")
                        {
                            newRow.Flags = (PropertyFlags)long.Parse(xmlAttribute.Value);
                        }
                        else if (xmlAttribute.Name == "Description")
                        {
                            newRow.Description = xmlAttribute.Value;
                        }
                        else if (xmlAttribute.Name == "ExtraInfo")
                        {
                            newRow.ObjExtraInfo = xmlAttribute.Value;
                        }
                    }

                    // A sub-row that is itself a font row with XML in ExtraInfo is expanded again
                    // through this method.
                    PropertySpec spec = AddRow(categoryName, newRow, propTable, propertyGrid);
                    // AddRow returns null, for example for a PropType that is not handled; such
                    // rows get no attribute.
                    spec?.AddAttribute(new JetObjectPropertyAttribute(objProperty));
                }
            }
        }
        #endregion build
    }
}
