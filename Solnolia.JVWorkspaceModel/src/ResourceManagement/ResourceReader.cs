/*
 * Loads a resource XML file into memory and turns it into a DataSet through ReadResourceFile. The
 * file's root attributes set the product version and the resource file type, and the type picks
 * the layout. Hardware files get linked tables for displays, resource ids and per-display
 * resources, while other files get one resource table with a column per language. Each resource id
 * read is passed to the JverIds collection, and SaveJverIds reports whether any add succeeded.
 * Separate methods fill or create DataSets from the undo/redo schema and data files named by a
 * ResourceUndoRedoCommand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceModel.ResourceManagement
{
    internal class ResourceReader
    {
        /// <summary>
        /// Used only inside the path constructor; the parsed XDocument is what the later reads work
        /// from.
        /// </summary>
        private readonly XmlTextReader _xmlTextReader;
        private string _resourceIdFormatString;
        /// <summary>
        /// When null, AddResourceIdToJverIds registers nothing.
        /// </summary>
        private JverIds _jverIds;

        internal string JvsProductVersion { get; private set; }
        internal ResourceFileType ResourceFileType { get; private set; }
        private DataSet DataSetResources { get; set; }
        /// <summary>
        /// These accessors look the table up by name on each call, so each one only works after the
        /// matching Read method has added its table.
        /// </summary>
        private DataTable DataTableLanguages { get { return DataSetResources.Tables[ResXML.LANGUAGES]; } }
        private DataTable DataTableResources { get { return DataSetResources.Tables[ResXML.RESOURCES]; } }
        private DataTable DataTableDisplays { get { return DataSetResources.Tables[ResResourceManagement.DISPLAYS]; } }
        private DataTable DataTableResourceIds { get { return DataSetResources.Tables[ResResourceManagement.TABLE_RESOURCEIDS]; } }
        private int LanguageCount { get; set; }
        private XDocument ResourceDoc { get; set; }
        private JVHardwareItem HardwareItem { get; set; }
        private JVProjectItem ProjectItem { get; set; }
        /// <summary>
        /// Becomes true once any AddResourceId call returns true, and is never reset by this class.
        /// </summary>
        internal bool SaveJverIds { get; private set; }

        internal ResourceReader(string fullFilePath, JVProjectItem projectItem)
        {
            _xmlTextReader = new XmlTextReader(fullFilePath);
            // With no resolver, external DTDs and entities named in the file are not fetched.
            _xmlTextReader.XmlResolver = null;
            // PreserveWhitespace keeps whitespace text nodes, so TEXT element values are read with
            // their spacing intact.
            ResourceDoc = XDocument.Load(_xmlTextReader, LoadOptions.PreserveWhitespace);
            _xmlTextReader.Close();
            ProjectItem = projectItem;
            HardwareItem = ProjectItem.HardwareItem;
            DataSetResources = new DataSet();
        }

        /// <summary>
        /// Leaves ResourceDoc and DataSetResources null, so only the undo/redo readers can be used
        /// on such an instance.
        /// </summary>
        internal ResourceReader()
        {
        }

        /// <summary>
        /// The order matters: the file type must be known before the branch, before
        /// GetFixedColsData and before the JverIds check, and the languages must be read first
        /// because each language row becomes a column in the resource table. Calling this twice on
        /// one instance re-adds tables with existing names, and DataTableCollection throws for
        /// duplicate names. AcceptChanges marks every loaded row Unchanged, so later edits show up
        /// as changes.
        /// </summary>
        internal DataSet ReadResourceFile(JverIds jverIds, string resourceIdFormatString)
        {
            _jverIds = jverIds;
            _resourceIdFormatString = resourceIdFormatString;

            ReadProductVersion();
            ReadResourceFileType();
            ReadLanguages();
            if (ResourceFileType.Equals(ResourceFileType.Hardware))
            {
                ReadHardwareResources();
            }
            else
            {
                ReadResources();
            }
            DataSetResources.AcceptChanges();
            return DataSetResources;
        }

        private void ReadProductVersion()
        {
            // If the attribute is missing, JvsProductVersion stays unset.
            if (ResourceDoc.Root != null && ResourceDoc.Root.Attribute(ResXML.PRODUCTVERSION) != null)
            {
                JvsProductVersion = ResourceDoc.Root.Attribute(ResXML.PRODUCTVERSION).Value;
            }
        }

        private void ReadResourceFileType()
        {
            if (ResourceDoc.Root != null && ResourceDoc.Root.Attribute(ResXML.RESOURCEFILETYPE) != null)
            {
                // If the attribute is missing, ResourceFileType keeps its default enum value and
                // the non-hardware branch is taken unless that default is Hardware.
                ResourceFileType = ResourceDoc.Root.Attribute(ResXML.RESOURCEFILETYPE).Value.CreateFieldValueFromDescription<ResourceFileType>();
            }
        }

        private void ReadLanguages()
        {
            DataSetResources.Tables.Add(ResXML.LANGUAGES);
            // The key spans all three columns, so only an exact repeat of name, code and default
            // throws; the same name with a different default flag is accepted.
            DataTableLanguages.PrimaryKey = new[]
            {
                DataTableLanguages.Columns.Add(ResXML.NAME),
                DataTableLanguages.Columns.Add(ResXML.CODE),
                DataTableLanguages.Columns.Add(ResXML.DEFAULT)
            };
            LanguageCount = 0;
            if (ResourceDoc.Root == null)
            {
                return;
            }
            foreach (XElement language in ResourceDoc.Root.Elements(ResXML.LANGUAGES).Elements(ResXML.LANGUAGE))
            {
                // A language without a name or code is skipped, so it gets no column and no TEXT
                // slot.
                if (language.Attribute(ResXML.NAME) == null || language.Attribute(ResXML.CODE) == null)
                {
                    continue;
                }
                // A missing default attribute is stored as ResXML.FALSE.
                var languageDefault = language.Attribute(ResXML.DEFAULT) != null ? language.Attribute(ResXML.DEFAULT).Value : ResXML.FALSE;
                DataTableLanguages.Rows.Add(language.Attribute(ResXML.NAME).Value, language.Attribute(ResXML.CODE).Value, languageDefault);
                LanguageCount++;
            }
        }

        private void ReadResources()
        {
            DataSetResources.Tables.Add(ResXML.RESOURCES);
            DataTableResources.Columns.Add(ResXML.TYPE);
            // ID is the key, so a repeated resource id throws a ConstraintException when its row
            // is added.
            DataTableResources.PrimaryKey = new[] { DataTableResources.Columns.Add(ResXML.ID) };
            DataTableResources.Columns.Add(ResXML.MAXLENGTH);

            var languageNameOrdinal = DataTableLanguages.Columns[ResXML.NAME].Ordinal;
            foreach (DataRow language in DataTableLanguages.Rows)
            {
                // Language columns follow the fixed columns in the order the languages were read,
                // and TEXT elements are matched to them by position.
                DataTableResources.Columns.Add(language[languageNameOrdinal].ToString());
            }

            if (ResourceDoc.Root == null)
            {
                return;
            }
            foreach (XElement resource in ResourceDoc.Root.Elements(ResXML.RESOURCES).Elements(ResXML.RESOURCE))
            {
                ReadResource(resource);
            }
        }

        private void ReadResource(XElement resource)
        {
            var dataRowResources = DataTableResources.NewRow(); 
            // TYPE and ID attributes are required here; a missing one throws.
            var restype = JVConvert.ConvertTo<ResourceType>(resource.Attribute(ResXML.TYPE).Value);
            dataRowResources[ResXML.TYPE] = restype;
            dataRowResources[ResXML.ID] = resource.Attribute(ResXML.ID).Value;
            if (resource.Attribute(ResXML.MAXLENGTH) != null)
            {
                dataRowResources[ResXML.MAXLENGTH] = resource.Attribute(ResXML.MAXLENGTH).Value;
            }
            else
            {
                dataRowResources[ResXML.MAXLENGTH] = string.Empty;                
            }
            
            // col starts at the first language column. If GetFixedColsData returns 3 (TYPE, ID,
            // MAXLENGTH), the first TEXT fills column 3, which is the first language, and the
            // second fills column 4. More TEXT elements than languages throws on the index, and
            // fewer leaves the remaining languages DBNull.
            var col = ResourceHandlingConstants.GetFixedColsData(ResourceFileType);
            foreach (var xElement in resource.Elements(ResXML.TEXT))
            {
                if (restype.Equals(ResourceType.Color) || restype.Equals(ResourceType.Picture) || restype.Equals(ResourceType.Sound) || restype.Equals(ResourceType.StaticFile))
                {
                    //since only colors, sounds, pictures and static files are stored at relative path -> convert to absolute path
                    dataRowResources[col] = MakeAbsolutFilePath(xElement.Value);
                }
                else
                {
                    dataRowResources[col] = xElement.Value;
                }
                col++;
            }
            DataTableResources.Rows.Add(dataRowResources);
            // The id is registered only after the row is added, so a duplicate that throws is
            // never registered.
            AddResourceIdToJverIds(dataRowResources[ResXML.ID].ToString());
        }

        private void ReadHardwareResources()
        {
            // Three tables are built: displays keyed by GUID, resource ids keyed by id, and
            // resources keyed by display name plus id, holding one row per resource per display.
            DataSetResources.Tables.Add(ResResourceManagement.DISPLAYS);
            var displayguid = DataTableDisplays.Columns.Add(ResResourceManagement.DISPLAYGUID);
            var displaynameDisplaTable = DataTableDisplays.Columns.Add(ResResourceManagement.DISPLAYNAME);
            DataTableDisplays.PrimaryKey = new[] { displayguid };

            DataSetResources.Tables.Add(ResResourceManagement.TABLE_RESOURCEIDS);
            var typeResourceIds = DataTableResourceIds.Columns.Add(ResXML.TYPE);
            var idResourceIds = DataTableResourceIds.Columns.Add(ResXML.ID);
            var maxlengthResourceIds = DataTableResourceIds.Columns.Add(ResXML.MAXLENGTH);
            DataTableResourceIds.PrimaryKey = new[] { idResourceIds };

            DataSetResources.Tables.Add(ResXML.RESOURCES);
            var displayGuidResources = DataTableResources.Columns.Add(ResResourceManagement.DISPLAYGUID);
            var displaynameResources = DataTableResources.Columns.Add(ResResourceManagement.DISPLAYNAME);
            var typeResources = DataTableResources.Columns.Add(ResXML.TYPE);
            var idResources = DataTableResources.Columns.Add(ResXML.ID);
            var maxlengthResources = DataTableResources.Columns.Add(ResXML.MAXLENGTH);
            DataTableResources.PrimaryKey = new[] { displaynameResources, idResources };
            
            var languageNameOrdinal = DataTableLanguages.Columns[ResXML.NAME].Ordinal;
            foreach (DataRow language in DataTableLanguages.Rows)
            {
                DataTableResources.Columns.Add(language[languageNameOrdinal].ToString());
            }

            // Relations.Add creates foreign-key constraints by default. Every resource row must
            // therefore match an existing display row and an existing resource-id row on type, id
            // and max length. This is why displays and ids are read before the per-display
            // resources.
            DataSetResources.Relations.Add(ResResourceManagement.RELATION_DISPLAY,
                                          new[] { displayguid, displaynameDisplaTable },
                                          new[] { displayGuidResources, displaynameResources });
            DataSetResources.Relations.Add(ResResourceManagement.RELATION_RESOURCEID, idResourceIds, idResources);
            DataSetResources.Relations.Add(ResResourceManagement.RELATION_TYPE_RESOURCEID_LENGTH, 
                                          new[] { typeResourceIds, idResourceIds, maxlengthResourceIds },
                                          new[] { typeResources, idResources, maxlengthResources });

            if (ResourceDoc.Root != null)
            {
                var devices = ResourceDoc.Root.Element(ResXML.ISODEVICES);
                if (devices != null)
                {
                    // The elements are copied to a list because ReadHardwareDisplay may remove
                    // them from the tree while the loop runs.
                    foreach (XElement display in new List<XElement>(devices.Elements(ResXML.ISODEVICE)))
                    {
                        ReadHardwareDisplay(display);
                    }
                }
            }

            if (ResourceDoc.Root == null)
            {
                return;
            }
            foreach (XElement resource in ResourceDoc.Root.Elements(ResXML.RESOURCES).Elements(ResXML.RESOURCE))
            {
                // A resource element that has no attributes at all gets neither an id row nor
                // display rows.
                if (ReadHardwareResourceId(resource))
                {
                    ReadHardwareResource(resource);
                }
            }
        }

        private void ReadHardwareDisplay(XElement display)
        {
            // The GUID attribute is required and must parse, or new Guid throws.
            var displayItem = HardwareItem.DisplayListItem.GetByGuid(new Guid(display.Attribute(ResXML.GUID).Value));
            if (displayItem == null)
            {
                //Remove display element that hasn't a binding to a existing display!             
                display.Remove();
                return;
            }
            var dataRowDisplays = DataTableDisplays.NewRow();
            dataRowDisplays[ResResourceManagement.DISPLAYGUID] = display.Attribute(ResXML.GUID).Value;
            dataRowDisplays[ResResourceManagement.DISPLAYNAME] = displayItem.Name;
            DataTableDisplays.Rows.Add(dataRowDisplays);
        }

        private bool ReadHardwareResourceId(XElement resource)
        {
            // This only checks that some attribute exists; ID and TYPE are still read without null
            // checks.
            if (resource.HasAttributes.Equals(false))
            {
                return false;
            }
            var dataRowResourceIds = DataTableResourceIds.NewRow();
            dataRowResourceIds[ResXML.ID] = resource.Attribute(ResXML.ID).Value;
            dataRowResourceIds[ResXML.TYPE] = resource.Attribute(ResXML.TYPE).Value;            
            
            if (resource.Attribute(ResXML.MAXLENGTH) != null)
            {
                dataRowResourceIds[ResXML.MAXLENGTH] = resource.Attribute(ResXML.MAXLENGTH).Value;
            }
            else
            {
                dataRowResourceIds[ResXML.MAXLENGTH] = string.Empty;
            }
            DataTableResourceIds.Rows.Add(dataRowResourceIds);
            
            // Ids are registered here, once per resource, not once per display row.
            AddResourceIdToJverIds(dataRowResourceIds[ResXML.ID].ToString());
            return true;
        }

        private void ReadHardwareResource(XElement resource)
        {
            // The elements are copied to a list so unmatched displays can be removed during the
            // loop.
            foreach (XElement display in new List<XElement>(resource.Elements(ResXML.ISODEVICE)))
            {
                var displayItem = HardwareItem.DisplayListItem.GetByGuid(new Guid(display.Attribute(ResXML.GUID).Value));
                if (displayItem == null)
                {
                    //Remove display element that hasn't a binding to a existing display!
                    display.Remove();
                    continue;
                }
                var dataRowResources = DataTableResources.NewRow();
                dataRowResources[ResResourceManagement.DISPLAYGUID] = display.Attribute(ResXML.GUID).Value;
                dataRowResources[ResResourceManagement.DISPLAYNAME] = displayItem.Name;
                dataRowResources[ResXML.ID] = resource.Attribute(ResXML.ID).Value;
                // The parent is the ResourceIds row that ReadHardwareResourceId added just before
                // for this id. Its type and max length are copied so that the three-column
                // relation constraint is met.
                var parentRow = dataRowResources.GetParentRow(ResResourceManagement.RELATION_RESOURCEID);
                var restype = JVConvert.ConvertTo<ResourceType>(parentRow[ResXML.TYPE]);
                dataRowResources[ResXML.TYPE] = parentRow[ResXML.TYPE];
                dataRowResources[ResXML.MAXLENGTH] = parentRow[ResXML.MAXLENGTH];

                // TEXT elements are read per display, so each display carries its own language
                // values; the column indexing works the same way as in ReadResource.
                var col = ResourceHandlingConstants.GetFixedColsData(ResourceFileType);
                foreach (XElement xElement in display.Elements(ResXML.TEXT))
                {
                    if (restype.Equals(ResourceType.Color) || restype.Equals(ResourceType.Picture) || restype.Equals(ResourceType.Sound) || restype.Equals(ResourceType.StaticFile))
                    {
                        //since only colors, sounds, pictures and static files are stored at relative path -> convert to absolute path
                        dataRowResources[col] = MakeAbsolutFilePath(xElement.Value);
                    }
                    else
                    {
                        dataRowResources[col] = xElement.Value;
                    }
                    col++;
                }
                DataTableResources.Rows.Add(dataRowResources);
            }
        }

        /// <summary>
        /// Com files are never registered. The id is wrapped with the format string before adding,
        /// so with a format of "Res_{0}" the id "42" becomes "Res_42"; the |= keeps SaveJverIds
        /// true once any add reports true.
        /// </summary>
        private void AddResourceIdToJverIds(string resourceId)
        {
            if (_jverIds == null || ResourceFileType.Equals(ResourceFileType.Com))
            {
                return;
            }
            SaveJverIds |= _jverIds.AddResourceId(string.Format(_resourceIdFormatString, resourceId));                        
        }

        /// <summary>
        /// Rows from the undo data file are merged into the caller's DataSet. FileShare.None keeps
        /// other opens out while the file is read.
        /// </summary>
        internal void ReadUndoData(ResourceUndoRedoCommand command, DataSet dataSetResources)
        {
            using (FileStream reader = new FileStream(command.ResourceUndoData, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                dataSetResources.ReadXml(reader);
                reader.Close();
            }
        }

        internal void ReadRedoData(ResourceUndoRedoCommand command, DataSet dataSetResources)
        {
            using (FileStream reader = new FileStream(command.ResourceRedoData, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                dataSetResources.ReadXml(reader);
                reader.Close();
            }            
        }

        /// <summary>
        /// Only the schema is loaded, so the returned DataSet has the tables and relations but no
        /// rows.
        /// </summary>
        internal DataSet ReadUndoScheme(ResourceUndoRedoCommand command)
        {
            var dataSet = new DataSet();
            using (FileStream reader = new FileStream(command.ResourceUndoScheme, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                dataSet.ReadXmlSchema(reader);
                reader.Close();
            }
            return dataSet;
        }

        /// <summary>
        /// This mirrors ReadUndoScheme but uses the redo schema file.
        /// </summary>
        internal DataSet ReadRedoScheme(ResourceUndoRedoCommand command)
        {
            var dataSet = new DataSet();
            using (FileStream reader = new FileStream(command.ResourceRedoScheme, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                dataSet.ReadXmlSchema(reader);
                reader.Close();
            }
            return dataSet;
        }

        /// <summary>
        /// The value may hold several paths, one per line. Blank lines are dropped, and each path
        /// is resolved against the project item path. The results are joined with AppendLine and
        /// the final line break is trimmed, so "a.png\nb.png" gives two absolute paths separated by
        /// Environment.NewLine. An empty value returns an empty string.
        /// </summary>
        private string MakeAbsolutFilePath(string filePath)
        {
            var absoluteFilePath = new StringBuilder();
            foreach (var singleFilePath in filePath.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                absoluteFilePath.AppendLine(JetFileUtils.MakeAbsolutePath(ProjectItem.ItemPath, singleFilePath));
            }
            return absoluteFilePath.ToString().TrimEnd(new[] { '\r', '\n' });
        }
    }
}
