/*
 * Turns property-grid Row records into PropertySpec descriptors, with one static factory per kind
 * of editor. Each factory reads the row's name, description, current value, flags,
 * newline-separated EnumList or ObjExtraInfo. It builds a PropertySpec whose editor and converter
 * are given as assembly-qualified type-name strings, then attaches attributes that carry extra
 * data to those editors. The list-based factories also register their choices in the PropertyTable
 * under the new spec's UniqueID, so the spec has to exist before SetValuesCollection is called.
 * Several factories rewrite row.ObjCurrentValue in place, so afterwards the row holds the display
 * form rather than the raw stored value.
 */
namespace Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer
{
    using Solnolia.Common.Components.ComponentModel;
    using Solnolia.Common.Contracts.Color;
    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.DataTypes.JetViewSystem;
    using Solnolia.Common.DataTypes.Resources;
    using Solnolia.Controls.JetUITypeEditor;
    using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties;
    using Solnolia.Controls.UserControls.PropertyGrid.JetUITyeEditor;
    using Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.RowBuffer;
    using Solnolia.JVDotNetPropertyGrid.PropertyGrid.JetUITyeEditor;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Resources;
    using System.Xml;
    using static System.ComponentModel.TypeConverter;

    /// <summary>
    /// Stateless factory; every member is static and the only shared state is what callers pass in
    /// (the Row and the PropertyTable).
    /// </summary>
    public class PropertySpecFactory
    {

        /// <summary>
        /// Bool rows have their value normalized through JVConvert.toBool and then fall through to
        /// the plain constructor; double rows get a dedicated converter; every other type gets a
        /// spec with no editor or converter.
        /// </summary>
        public static PropertySpec CreateSimpleSpec(Type simplePropType, Row row, string categoryName)
        {
            if (simplePropType == typeof(bool))
            {
                row.ObjCurrentValue = JVConvert.toBool(row.ObjCurrentValue);
            }
            else if (simplePropType == typeof(double))
            {
                return new PropertySpec(row, row.Name, simplePropType, categoryName, row.Description, row.ObjCurrentValue, null, typeof(JetInvariantCultureDoubleConverter).AssemblyQualifiedName);
            }
            return new PropertySpec(row, row.Name, simplePropType, categoryName, row.Description, row.ObjCurrentValue);
        }

        /// <summary>
        /// Stored enum values are indices unless FLAG_ENUM_AS_TEXT is set, in which case the value
        /// is already the text. For example, with EnumList "Red\nGreen\nBlue", the value 1 becomes
        /// "Green" and the value 5 becomes "invalid enum index: 5".
        /// </summary>
        public static PropertySpec CreateEnumProperty(PropertyTable propTable, Row row, string categoryName)
        {
            List<string> stringList = ExtractEnumList(row);

            // A null list (empty or whitespace-only EnumList) skips the conversion, so the raw
            // value is kept.
            if (stringList != null && (row.Flags & PropertyFlags.FLAG_ENUM_AS_TEXT) != PropertyFlags.FLAG_ENUM_AS_TEXT)
            {

                int iIndex = Convert.ToInt32(row.ObjCurrentValue);
                if (iIndex > -1 && iIndex < stringList.Count)
                {
                    row.ObjCurrentValue = stringList[iIndex];
                }
                else
                {
                    row.ObjCurrentValue = string.Format("invalid enum index: " + iIndex);
                }
            }

            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, null, typeof(JetStringListConverter).AssemblyQualifiedName);

            // The attribute carries only the UniqueID; the converter uses it to look up the list
            // that the next line stores in propTable.
            propertySpec.Attributes = new Attribute[] { new PropertyJetStringListAttribute(propertySpec.UniqueID) };
            propTable.SetValuesCollection(propertySpec.UniqueID, new StandardValuesCollection(stringList));

            return propertySpec;
        }

        /// <summary>
        /// Same as CreateEnumProperty but with no null or range check: when FLAG_ENUM_AS_TEXT is
        /// clear, EnumList must be non-empty and the index must lie in range, or the indexer
        /// throws. It also tags the spec with a project GUID.
        /// </summary>
        public static PropertySpec CreateEnumObjectsProperty(PropertyTable propTable, Row row, string categoryName)
        {
            List<string> stringList = ExtractEnumList(row);

            if ((row.Flags & PropertyFlags.FLAG_ENUM_AS_TEXT) != PropertyFlags.FLAG_ENUM_AS_TEXT)
            {
                int iIndex = Convert.ToInt32(row.ObjCurrentValue);
                row.ObjCurrentValue = stringList[iIndex];
            }

            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, null, typeof(JetStringListConverter).AssemblyQualifiedName);

            // ObjExtraInfo, when present, must be a string in a form Guid.Parse accepts; null maps
            // to Guid.Empty.
            var projectGuid = row.ObjExtraInfo == null ? Guid.Empty : Guid.Parse((string)row.ObjExtraInfo);
            propertySpec.Attributes = new Attribute[] { new PropertyJetStringListAttribute(propertySpec.UniqueID), new ProjectGuidAttribute(projectGuid) };
            propTable.SetValuesCollection(propertySpec.UniqueID, new StandardValuesCollection(stringList));

            return propertySpec;
        }

        /// <summary>
        /// Accepts the stored color either as a string or as an integer, and replaces the row value
        /// with the resulting JetColor.
        /// </summary>
        public static PropertySpec CreateColorProperty(PropertyTable propTable, Row row, string categoryName)
        {
            JetColor selColor;
            try
            {
                if (row.ObjCurrentValue is string)
                {
                    selColor = new JetColor(Convert.ToString(row.ObjCurrentValue));
                }
                else
                {
                    selColor = new JetColor(Convert.ToInt32(row.ObjCurrentValue));
                }

            }
            catch (Exception)
            {
                // Any failure while converting or constructing falls back to a default JetColor
                // instead of propagating.
                selColor = new JetColor();
            }

            row.ObjCurrentValue = selColor;

            PropertySpec propertySpec;

            // Only a row with no flags at all gets the standard color editor; any flag, even an
            // unrelated one, selects the custom editor.
            if (row.Flags == PropertyFlags.FLAG_NONE)
            {
                propertySpec = new PropertySpec(row, row.Name, typeof(JetColor), categoryName, row.Description, row.ObjCurrentValue, typeof(JetStandardColorUITypeEditor).AssemblyQualifiedName, typeof(JetColorConverter).AssemblyQualifiedName);
            }
            else
            {
                propertySpec = new PropertySpec(row, row.Name, typeof(JetColor), categoryName, row.Description, row.ObjCurrentValue, typeof(JetCustomColorUITypeEditor).AssemblyQualifiedName, typeof(JetColorConverter).AssemblyQualifiedName);
            }

            var coloType = JetColorListAttribute.eColorType.Default;

            // The checks run in priority order (mono, 16, 256, custom) and the first matching flag
            // wins; with none set the type stays Default.
            if ((row.Flags & PropertyFlags.FLAG_COLOR_ISO_MONO) == PropertyFlags.FLAG_COLOR_ISO_MONO)
            {
                coloType = JetColorListAttribute.eColorType.IndexedMono;
            }
            else if ((row.Flags & PropertyFlags.FLAG_COLOR_ISO_16) == PropertyFlags.FLAG_COLOR_ISO_16)
            {
                coloType = JetColorListAttribute.eColorType.Indexed16;
            }
            else if ((row.Flags & PropertyFlags.FLAG_COLOR_ISO_256) == PropertyFlags.FLAG_COLOR_ISO_256)
            {
                coloType = JetColorListAttribute.eColorType.Indexed256;
            }
            else if ((row.Flags & PropertyFlags.FLAG_COLOR_CUSTOM) == PropertyFlags.FLAG_COLOR_CUSTOM)
            {
                coloType = JetColorListAttribute.eColorType.Manual;
            }

            if (coloType != JetColorListAttribute.eColorType.Manual)
            {
                propertySpec.Attributes = new Attribute[] { new JetColorListAttribute(propertySpec.UniqueID, coloType) };
            }
            else
            {
                // A manual palette is read from EnumList, one color string per line; an empty list
                // gives null, and Select on null throws.
                var listOfColorEnums = ExtractEnumList(row);
                var jetColorList = listOfColorEnums.Select(sEnum => new JetColor(sEnum)).ToList();
                propertySpec.Attributes = new Attribute[] { new JetColorListAttribute(propertySpec.UniqueID, jetColorList) };
            }

            return propertySpec;
        }

        /// <summary>
        /// Shows the value through a static multiline string converter and edits it in the
        /// custom-property editor.
        /// </summary>
        public static PropertySpec CreateCustomProperty(Row row, string categoryName, JVPropertyGridControl propertyGrid)
        {
            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, typeof(JetCustomPropertyUITypeEditor).AssemblyQualifiedName, typeof(JetStaticMultilineStringConverter).AssemblyQualifiedName);
            return propertySpec;
        }

        public static PropertySpec CreateFontProperty(PropertyTable propTable, Row row, string categoryName)
        {

            // The font list comes from EnumList and is registered like an enum list, so the
            // converter can offer the names as choices.
            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, typeof(JetUITyeEditor.JetFontUITypeEditor).AssemblyQualifiedName, typeof(JetFontConverter).AssemblyQualifiedName);
            propertySpec.Attributes = new Attribute[] { new PropertyJetStringListAttribute(propertySpec.UniqueID) };
            List<string> listOfFontEnums = ExtractEnumList(row);
            propTable.SetValuesCollection(propertySpec.UniqueID, new StandardValuesCollection(listOfFontEnums));

            return propertySpec;
        }

        /// <summary>
        /// Grid fonts are handled exactly like ordinary fonts.
        /// </summary>
        public static PropertySpec CreateGridFontProperty(PropertyTable propTable, Row row, string categoryName)
        {
            return CreateFontProperty(propTable, row, categoryName);
        }

        /// <summary>
        /// ObjExtraInfo is required; without it the factory logs a trace error and returns null, so
        /// callers must handle a null spec.
        /// </summary>
        public static PropertySpec CreateTagSelectProperty(Row row, string categoryName)
        {
            if (row.ObjExtraInfo == null)
            {
                Trace.TraceError("CANNOT ADD PROPERTY {0}, ObjExtraInfo not set!", row.Name);
                return null;
            }

            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, typeof(JetSelectTagOrVariableUITypeEditor).AssemblyQualifiedName, null);
            // The indirect-character option is passed to the editor only when
            // FLAG_USE_INDIRECT_CHAR is set.
            bool useIndirectChar = (row.Flags & PropertyFlags.FLAG_USE_INDIRECT_CHAR) == PropertyFlags.FLAG_USE_INDIRECT_CHAR;
            propertySpec.AddAttribute(new JetSelectTagOrVariableAttribute(Convert.ToString(row.ObjExtraInfo), useIndirectChar));
            return propertySpec;
        }

        /// <summary>
        /// Like CreateTagSelectProperty, this returns null and traces an error when ObjExtraInfo is
        /// missing; otherwise the extra info is passed to the IO overview editor as a string.
        /// </summary>
        public static PropertySpec CreateDynIoOverviewProperty(Row row, string categoryName)
        {
            if (row.ObjExtraInfo == null)
            {
                Trace.TraceError("CANNOT ADD PROPERTY {0}, ObjExtraInfo not set!", row.Name);
                return null;
            }

            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue
                                                               , typeof(JetDynIOOverviewUITypeEditor).AssemblyQualifiedName, null);
            propertySpec.AddAttribute(new JetDynIOOverviewAttribute(Convert.ToString(row.ObjExtraInfo)));
            return propertySpec;
        }

        /// <summary>
        /// There is no ObjExtraInfo check here; Convert.ToString of null yields an empty string,
        /// and the indirect-character option is always on.
        /// </summary>
        public static PropertySpec CreateDynColorChangeLimitsProperty(Row row, string categoryName)
        {

            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, typeof(JetDynColorChangeUITypeEditor).AssemblyQualifiedName, null);
            propertySpec.AddAttribute(new JetSelectTagOrVariableAttribute(Convert.ToString(row.ObjExtraInfo), true));
            return propertySpec;
        }

        public static PropertySpec CreateHotkeySelectProperty(Row row, string categoryName)
        {
            // ObjExtraInfo holds an integer that is cast to PlatformType for the hotkey editor.
            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(Hotkey), categoryName, row.Description, row.ObjCurrentValue, typeof(JetSelectHotkeyUITypeEditor).AssemblyQualifiedName, typeof(HotkeyConverter).AssemblyQualifiedName);

            propertySpec.AddAttribute(new JetPlatformAttribute((PlatformType)JVConvert.toInt(row.ObjExtraInfo)));
            return propertySpec;
        }

        public static PropertySpec CreateLineArtProperty(Row row, string categoryName)
        {
            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, typeof(JetLineArtEditorUITypeEditor).AssemblyQualifiedName, null);
            return propertySpec;
        }

        /// <summary>
        /// Expands an integer bitmask into one bool child per EnumList entry, where entry i reads
        /// bit i. For example, value 5 (binary 101) with entries "00001 - Silver", "00010 - Gold"
        /// and "00100 - Red" gives Silver true, Gold false and Red true.
        /// </summary>
        public static PropertySpec CreateExpandableBoolProperty(Row rowExpandable, string categoryName)
        {
            ExpandableDisplayPropertyTable properties = new ExpandableDisplayPropertyTable();

            // GetBytes of the int gives 4 bytes, so the BitArray holds 32 bits with bit 0 the
            // least significant bit of the value.
            byte[] bitMask = BitConverter.GetBytes(JVConvert.toInt(rowExpandable.ObjCurrentValue));
            System.Collections.BitArray bits = new System.Collections.BitArray(bitMask);
            // EnumList must be non-empty here; a null list makes the foreach throw.
            List<string> stringList = ExtractEnumList(rowExpandable);
            int index = 0;
            foreach (string sName in stringList)
            {
                Row row = new Row();

                // convert 00001 - Silver into 1 and Silver
                var names = sName.Split(new char[] { '-' });
                // Only the text between the first and second '-' is used as the name; an entry
                // with no '-' is used whole.
                var name = (names.Length > 1) ? names[1].Trim() : sName;

                row.Name = name;
                row.Category = rowExpandable.Category;
                row.Type = rowExpandable.Type;
                row.Flags = rowExpandable.Flags;
                // Entries past the 32 available bits read as false instead of throwing.
                row.ObjCurrentValue = bits.Count > index && bits.Get(index);


                // The child description is "Parent.Child", for example "Colors.Silver", and the
                // child rows inherit the parent's category, type and flags.
                PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(bool), categoryName, string.Format("{0}.{1}", rowExpandable.Name, row.Name), row.ObjCurrentValue);
                propertySpec.AddAttribute(new JetExpandablePropertyTableDisplayAttribute(JetExpandablePropertyTableDisplayAttribute.DisplayOptionType.None, true));
                properties.Properties.Add(propertySpec);
                // The value is stored in the table under the child's UniqueID as well as in the
                // spec, since the table is what the grid edits.
                properties[propertySpec.UniqueID] = row.ObjCurrentValue;

                index++;
            }

            // The parent's value is the whole child table, and ExpandableObjectConverter lets the
            // grid show the children nested beneath it.
            PropertySpec propertySpecExpandable = new PropertySpec(rowExpandable, rowExpandable.Name, typeof(ExpandableDisplayPropertyTable), categoryName, rowExpandable.Description, properties, null, typeof(ExpandableObjectConverter).AssemblyQualifiedName);

            // After this the row no longer holds the integer mask; it holds the table of child
            // values.
            rowExpandable.ObjCurrentValue = properties;

            return propertySpecExpandable;
        }

        /// <summary>
        /// The grid shows the fixed text "Edit..." instead of the value, and the mapping type is
        /// passed to the editor as an attribute.
        /// </summary>
        public static PropertySpec CreateColorMappingProperty(Row row, string categoryName, ColorMappingType colorMappingType)
        {
            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, typeof(JetColorMappingUITypeEditor).AssemblyQualifiedName, typeof(JetValueStaticStringConverter).AssemblyQualifiedName);
            propertySpec.AddAttribute(new JetColorMappingAttribute(colorMappingType));
            propertySpec.AddAttribute(new JetValueStaticStringAttribute("Edit..."));
            return propertySpec;
        }

        public static PropertySpec CreatePointListProperty(Row row, string categoryName)
        {
            // The current value must be an XML string; LoadXml throws on malformed text.
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(row.ObjCurrentValue.ToString());

            // The root element must be InParam with a PolyPointObject child; otherwise the factory
            // returns null.
            XmlNode xmlInParam = xmlDoc.SelectSingleNode("InParam");
            if (xmlInParam == null)
            {
                return null;
            }

            XmlNode xmlPolyPoints = xmlInParam.SelectSingleNode("PolyPointObject");
            if (xmlPolyPoints == null)
            {
                return null;
            }

            // The spec holds the reserialized InnerXml, not the original string, so the formatting
            // can differ from the row value.
            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description
                                                               , xmlDoc.InnerXml, typeof(JetPointListUITypeEditor).AssemblyQualifiedName
                                                               , typeof(JetValueStaticStringConverter).AssemblyQualifiedName);

            propertySpec.AddAttribute(new JetPlatformAttribute((PlatformType)JVConvert.toInt(row.ObjExtraInfo)));
            propertySpec.AddAttribute(new JetValueStaticStringAttribute("Edit..."));

            return propertySpec;
        }

        /// <summary>
        /// Splits only on "\n" and drops empty entries, so "A\n\nB\n" gives [A, B]; a "\r" before
        /// each "\n" stays in the entries. A null or whitespace-only list returns null rather than
        /// an empty list.
        /// </summary>
        private static List<string> ExtractEnumList(Row row)
        {
            string enumlist = row.EnumList;
            if (string.IsNullOrWhiteSpace(enumlist))
            {
                return null;
            }

            return new List<string>(enumlist.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Builds a ManagedPropertySpec with no value or converter set; the modal callback editor
        /// does the work, and the change-event flags and Tag are copied from the row.
        /// </summary>
        public static PropertySpec CreateCallbackButtonProperty(Row row, string categoryName)
        {
            ManagedPropertySpec md = new ManagedPropertySpec();
            md.Row = row;
            md.Name = row.Name;
            md.Type = typeof(string);
            md.Category = categoryName;
            md.Description = row.Description;
            md.EditorTypeName = typeof(ModalCallbackEditor).AssemblyQualifiedName;
            md.SendNativeChangeEvent = row.SendNativeChangeEvent;
            md.SendManagedChangeEvent = row.SendManagedChangeEvent;
            md.Tag = row.Tag;
            return md;
        }

        /// <summary>
        /// A null row returns null; otherwise row.Property must be non-null, because its
        /// PropertyType becomes the spec's type.
        /// </summary>
        public static PropertySpec CreateManagedPropertyType(ManagedPropertyRow row, string categoryName)
        {
            if (row == null)
            {
                return null;
            }

            ManagedPropertySpec md = new ManagedPropertySpec()
            {
                Row = row,
                Name = row.Name,
                Category = categoryName,
                Description = row.Description,
                DataObject = row.DataObject,
                Property = row.Property,
                Type = row.Property.PropertyType,
                SendNativeChangeEvent = row.SendNativeChangeEvent,
                SendManagedChangeEvent = row.SendManagedChangeEvent,
            };

            // The converter type name is set only when the row supplies one.
            if (row.ConverterType != null)
            {
                md.ConverterTypeName = row.ConverterType.AssemblyQualifiedName;
            }


            return md;
        }

        /// <summary>
        /// Attaches the table's project GUID so the language editor can resolve the project's ISO
        /// language resources.
        /// </summary>
        internal static PropertySpec CreateISOLanguageProperty(PropertyTable propTable, Row row, string categoryName)
        {
            PropertySpec ret;
            ret = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, typeof(JetISOLanguagesUITypeEditor).AssemblyQualifiedName, null);
            ret.Attributes = new Attribute[] { new ResourceAttribute(ResourceType.ISOLanguages, propTable.ProjectGuid) };
            return ret;
        }

        /// <summary>
        /// Same editor setup as above but for language and country codes, with no attributes
        /// attached.
        /// </summary>
        internal static PropertySpec CreateISOLanguageAndCountryCodeProperty(PropertyTable propTable, Row row, string categoryName)
        {
            PropertySpec ret;
            ret = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, typeof(JetISOLanguagesAndCountryCodesUITypeEditor).AssemblyQualifiedName, null);
            return ret;
        }

        /// <summary>
        /// Resolves an index to text as in CreateEnumObjectsProperty, with the same in-range
        /// precondition, but uses the orientation editor.
        /// </summary>
        public static PropertySpec CreateSoftkeyMaskOrientationProperty(PropertyTable propTable, Row row, string categoryName)
        {
            List<string> stringList = ExtractEnumList(row);
            if ((row.Flags & PropertyFlags.FLAG_ENUM_AS_TEXT) != PropertyFlags.FLAG_ENUM_AS_TEXT)
            {
                int iIndex = Convert.ToInt32(row.ObjCurrentValue);
                row.ObjCurrentValue = stringList[iIndex];
            }

            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, typeof(JetSoftkeyMaskOrientationUITypeEditor).AssemblyQualifiedName, typeof(JetStringListConverter).AssemblyQualifiedName);

            propertySpec.Attributes = new Attribute[] { new PropertyJetStringListAttribute(propertySpec.UniqueID) };
            propTable.SetValuesCollection(propertySpec.UniqueID, new StandardValuesCollection(stringList));

            return propertySpec;
        }

        /// <summary>
        /// Identical to the orientation factory except that it uses the order editor.
        /// </summary>
        public static PropertySpec CreateSoftkeyMaskOrderProperty(PropertyTable propTable, Row row, string categoryName)
        {
            List<string> stringList = ExtractEnumList(row);
            if ((row.Flags & PropertyFlags.FLAG_ENUM_AS_TEXT) != PropertyFlags.FLAG_ENUM_AS_TEXT)
            {
                int iIndex = Convert.ToInt32(row.ObjCurrentValue);
                row.ObjCurrentValue = stringList[iIndex];
            }

            PropertySpec propertySpec = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, row.ObjCurrentValue, typeof(JetSoftkeyMaskOrderUITypeEditor).AssemblyQualifiedName, typeof(JetStringListConverter).AssemblyQualifiedName);

            propertySpec.Attributes = new Attribute[] { new PropertyJetStringListAttribute(propertySpec.UniqueID) };
            propTable.SetValuesCollection(propertySpec.UniqueID, new StandardValuesCollection(stringList));

            return propertySpec;
        }

        /// <summary>
        /// The spec always starts at RESOURCE_NULL_NONE, whatever the row holds, and
        /// DefaultValueAttribute marks that same value as the default. ObjExtraInfo is converted to
        /// the ResourceType that the selector should list.
        /// </summary>
        internal static PropertySpec CreateResourceIdProperty(PropertyTable propTable, Row row, string categoryName)
        {
            PropertySpec ret;
            ret = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, ResXML.RESOURCE_NULL_NONE, typeof(JetSelectResourceUiTypeEditor).AssemblyQualifiedName, typeof(JetResourceIdConverter).AssemblyQualifiedName);
            var ePropertyType = JVConvert.ConvertTo<ResourceType>(row.ObjExtraInfo);
            ret.Attributes = new Attribute[] { new ResourceAttribute(ePropertyType, propTable.ProjectGuid), new DefaultValueAttribute(ResXML.RESOURCE_NULL_NONE) };
            return ret;
        }

        /// <summary>
        /// Starts from an empty string and always shows "Edit..."; the actual editing happens in
        /// the code-plane editor.
        /// </summary>
        internal static PropertySpec CreateListOfCodePlanesOfCharacterRanges(PropertyTable propTable, Row row, string categoryName)
        {
            PropertySpec ret;
            ret = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, string.Empty, typeof(JetCodePlaneOfCharacterRangeUITypeEditor).AssemblyQualifiedName, typeof(JetValueStaticStringConverter).AssemblyQualifiedName);
            ret.Attributes = new Attribute[] { new JetValueStaticStringAttribute("Edit...") };
            return ret;
        }

        /// <summary>
        /// ObjExtraInfo is read as an integer native handle, and the row's current value becomes
        /// the static text shown in the grid, while the spec value stays RESOURCE_NULL_NONE.
        /// </summary>
        public static PropertySpec CreateReferencableObjects(PropertyTable propTable, Row row, string categoryName)
        {
            PropertySpec ret;
            ret = new PropertySpec(row, row.Name, typeof(string), categoryName, row.Description, ResXML.RESOURCE_NULL_NONE, typeof(JetSelectReferencedObjectsUiTypeEditor).AssemblyQualifiedName, typeof(JetValueStaticStringConverter).AssemblyQualifiedName);
            IntPtr nativeHandle = new IntPtr(JVConvert.toInt(row.ObjExtraInfo));
            ret.Attributes = new Attribute[] { new ObjectPoolItemAttribute(nativeHandle, propTable.ProjectGuid), new JetValueStaticStringAttribute(JVConvert.toString(row.ObjCurrentValue)) };
            return ret;
        }
    }
}
