/*
 * Saves a Resource's in-memory tables into its XML resource file, and dumps the whole data set
 * into temp files for undo and redo. Saving runs in one sequence. The constructor loads the
 * existing file or starts from a bare root. WriteResourceFile then stamps the root attributes,
 * rebuilds the languages section, then writes either the device list with per-device texts or the
 * flat resource list, and saves unless the file is write-protected. Each rebuilt section is found
 * by name, emptied and refilled, so other root content and the order of sections survive. The
 * undo/redo methods need only the second constructor, and they record the temp paths they create
 * on the command they receive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceModel.ResourceManagement
{
    /// <summary>
    /// The save side of ResourceReader: writes a resource's data set back into its resource file
    /// (root attributes ProductVersion and ResourceFileType, Languages/Language, for hardware files
    /// ISODevices/ISODevice, and Resources/Resource/Text), and writes the undo/redo snapshots of the
    /// data set into the temp directory.
    /// </summary>
    internal class ResourceWriter
    {
        /// <summary>
        /// Set only by the snapshot constructor. The Write*Data and Write*Scheme methods combine it
        /// with a fresh GUID file name, so they must be called on an instance built with that
        /// constructor.
        /// </summary>
        private readonly string _tempUndoRedoDirectory;
        private readonly Resource _resource;

        private string FullFilePath { get; set; }
        private ResourceFileType ResourceFileType { get; set; }
        /// <summary>
        /// Keyed by language name. Used only to add a LOCALEID attribute to the languages found in
        /// it, and it may be null.
        /// </summary>
        private SortedDictionary<string, ResourceLanguage> LanguageName2ResourceLanguage { get; set; }
        /// <summary>
        /// The directory of its ItemPath is the base for the relative paths made by
        /// MakeRelativeFilePath. It is read only for colour, picture, sound and static file
        /// resources.
        /// </summary>
        private JVProjectItem ProjectItem { get; set; }
        private XDocument ResourceDoc { get; set; }

        /// <summary>
        /// Used for saving the resource file. An existing file is loaded so that the parts this
        /// writer does not own (layout, includes) stay as they are.
        /// </summary>
        internal ResourceWriter(string fullFilePath, Resource resource, ResourceFileType resourceFileType,
            SortedDictionary<string, ResourceLanguage> languageName2ResourceLanguage, JVProjectItem projectItem)
        {
            FullFilePath = fullFilePath;
            _resource = resource;
            ResourceFileType = resourceFileType;
            LanguageName2ResourceLanguage = languageName2ResourceLanguage;
            ProjectItem = projectItem;
            // Loading the current file keeps any root content this writer does not rebuild. A
            // missing file starts from a root element only, so ClearedElement creates each section
            // on first save.
            ResourceDoc = File.Exists(FullFilePath)
                ? XDocument.Load(FullFilePath)
                : new XDocument(new XElement(ResXML.JVRESOURCE));
        }

        /// <summary>
        /// Used only for undo/redo snapshots; WriteResourceFile does nothing on such an instance.
        /// </summary>
        internal ResourceWriter(Resource resource, string tempUndoRedoDirectory)
        {
            _resource = resource;
            _tempUndoRedoDirectory = tempUndoRedoDirectory;
        }

        internal void WriteResourceFile()
        {
            if (ResourceDoc == null || ResourceDoc.Root == null)
            {
                return;
            }

            // Both root attributes are overwritten on every save, so a file last written by
            // another product version is stamped with this writer's fixed version string.
            ResourceDoc.Root.SetAttributeValue(ResXML.PRODUCTVERSION, "5.7.2.7013");
            // The file type is stored as the enum's description text, not as its member name.
            ResourceDoc.Root.SetAttributeValue(ResXML.RESOURCEFILETYPE, ResourceFileType.ToDescription());

            // Languages must be written first. The resource and device sections are placed after
            // the Languages element, and AddTexts takes the order of its texts from the language
            // rows.
            WriteLanguages();
            // A hardware file gets ISODevices and per-device texts under each resource. Every
            // other file type gets one flat list of texts per resource.
            if (ResourceFileType.Equals(ResourceFileType.Hardware))
            {
                WriteHardwareResources();
            }
            else
            {
                WriteResources();
            }

            // A write-protected file is left as it is and no error is raised, so the changes stay
            // in memory only.
            if (!JetFileUtils.IsFileWriteProtected(FullFilePath, true))
            {
                XmlUtils.SaveFormatted(ResourceDoc, FullFilePath);
            }
        }

        /// <summary>
        /// Returns the child element emptied of its children, creating it after the given element
        /// (or at the end) when it is missing.
        /// </summary>
        private XElement ClearedElement(string name, XElement after)
        {
            // Only direct children of the root are searched. A section nested deeper is not found,
            // and a new one is added at root level.
            var element = ResourceDoc.Root.Element(name);
            if (element == null)
            {
                element = new XElement(name);
                if (after != null)
                    after.AddAfterSelf(element);
                else
                    ResourceDoc.Root.Add(element);
            }
            // RemoveNodes drops child elements and text but keeps the element's attributes and its
            // position. For example, on a fresh root WriteLanguages appends Languages, and
            // WriteResources then inserts Resources right after it.
            element.RemoveNodes();
            return element;
        }

        private void WriteLanguages()
        {
            var eLanguages = ClearedElement(ResXML.LANGUAGES, null);
            // The row order of DataTableLanguages decides the order of the Language elements.
            // Through LanguageNames it also decides the order of the Text elements of every
            // resource.
            foreach (DataRow language in _resource.DataTableLanguages.Rows)
            {
                // A DBNull cell becomes an empty attribute value through ToString.
                var name = language[ResXML.NAME].ToString();
                var eLanguage = new XElement(ResXML.LANGUAGE,
                    new XAttribute(ResXML.NAME, name),
                    new XAttribute(ResXML.CODE, language[ResXML.CODE].ToString()),
                    new XAttribute(ResXML.DEFAULT, language[ResXML.DEFAULT].ToString()));
                ResourceLanguage resourceLanguage;
                // Languages missing from the map are written without a locale id, and so are all
                // languages when the map is null.
                if (LanguageName2ResourceLanguage != null && LanguageName2ResourceLanguage.TryGetValue(name, out resourceLanguage))
                {
                    eLanguage.SetAttributeValue(ResXML.LOCALEID, resourceLanguage.LocaleId);
                }
                eLanguages.Add(eLanguage);
            }
        }

        /// <summary>
        /// Re-evaluated on each enumeration, so every call of AddTexts walks the current language
        /// rows.
        /// </summary>
        private IEnumerable<string> LanguageNames
        {
            get { return _resource.DataTableLanguages.Rows.Cast<DataRow>().Select(row => row[ResXML.NAME].ToString()); }
        }

        private void WriteResources()
        {
            // The Languages element is used as the anchor only when Resources does not exist yet.
            // An existing Resources element keeps its position.
            var eResources = ClearedElement(ResXML.RESOURCES, ResourceDoc.Root.Element(ResXML.LANGUAGES));
            foreach (DataRow row in _resource.DataTableResources.Rows)
            {
                var eResource = CreateResourceElement(row);
                AddTexts(eResource, row);
                eResources.Add(eResource);
            }
        }

        private void WriteHardwareResources()
        {
            // Same placement rule as in WriteResources: a new ISODevices element goes right after
            // Languages, and an existing one stays where it is.
            var eDevices = ClearedElement(ResXML.ISODEVICES, ResourceDoc.Root.Element(ResXML.LANGUAGES));
            // One ISODevice element per display row, identified only by its GUID.
            foreach (DataRow display in _resource.DataTableDisplays.Rows)
            {
                eDevices.Add(new XElement(ResXML.ISODEVICE,
                    new XAttribute(ResXML.GUID, display[ResResourceManagement.DISPLAYGUID].ToString())));
            }

            // Passing eDevices puts a newly created Resources element right after ISODevices.
            var eResources = ClearedElement(ResXML.RESOURCES, eDevices);
            // Each resource id row becomes one Resource element. Its texts are split per display
            // through the child rows of RELATION_RESOURCEID, so an id without child rows is
            // written as an empty Resource.
            foreach (DataRow idRow in _resource.DataTableResourceIds.Rows)
            {
                var eResource = CreateResourceElement(idRow);
                foreach (DataRow row in idRow.GetChildRows(ResResourceManagement.RELATION_RESOURCEID))
                {
                    var eDevice = new XElement(ResXML.ISODEVICE,
                        new XAttribute(ResXML.GUID, row[ResResourceManagement.DISPLAYGUID].ToString()));
                    AddTexts(eDevice, row);
                    eResource.Add(eDevice);
                }
                eResources.Add(eResource);
            }
        }

        /// <summary>
        /// The row's table must have TYPE, ID and MAXLENGTH columns; the DataRow indexer throws for
        /// a missing column. DBNull values become empty attributes.
        /// </summary>
        private static XElement CreateResourceElement(DataRow row)
        {
            return new XElement(ResXML.RESOURCE,
                new XAttribute(ResXML.TYPE, row[ResXML.TYPE].ToString()),
                new XAttribute(ResXML.ID, row[ResXML.ID].ToString()),
                new XAttribute(ResXML.MAXLENGTH, row[ResXML.MAXLENGTH].ToString()));
        }

        /// <summary>
        /// One text per language, in the order of the language rows, which is the order in which
        /// the reader fills the language columns.
        /// </summary>
        private void AddTexts(XElement parent, DataRow row)
        {
            // The type column decides whether the texts are file paths that must be made relative.
            var restype = JVConvert.ConvertTo<ResourceType>(row[ResXML.TYPE]);
            var isFileResource = restype.Equals(ResourceType.Color) || restype.Equals(ResourceType.Picture) ||
                                 restype.Equals(ResourceType.Sound) || restype.Equals(ResourceType.StaticFile);
            foreach (var languageName in LanguageNames)
            {
                // A language with no column of that name in this table still gets an empty Text.
                // Every parent therefore holds exactly one Text per language row, and positions
                // line up with the languages.
                var value = row.Table.Columns.Contains(languageName) ? row[languageName].ToString() : string.Empty;
                // colors, sounds, pictures and static files are stored relative to the project
                parent.Add(new XElement(ResXML.TEXT, isFileResource ? MakeRelativeFilePath(value) : value));
            }
        }

        /// <summary>
        /// Converts a multi-line value one line at a time and drops blank lines. Example: with
        /// ItemPath C:\P\p.jvp and value "C:\P\img\a.png\r\nb.png", the first line goes through
        /// RelativePathTo with C:\P, and the already relative "b.png" is kept as it is.
        /// </summary>
        private string MakeRelativeFilePath(string filePath)
        {
            // ProjectItem is set only by the file constructor, so texts of file resources can only
            // be written through that constructor.
            var projectDirectory = Path.GetDirectoryName(ProjectItem.ItemPath);
            var relativeFilePath = new StringBuilder();
            foreach (var singleFilePath in filePath.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                relativeFilePath.AppendLine(Path.IsPathRooted(singleFilePath)
                    ? JetFileUtils.RelativePathTo(projectDirectory, singleFilePath)
                    : singleFilePath);
            }
            // AppendLine leaves a line break after the last line, and this trims it. An empty or
            // blank value gives an empty string.
            return relativeFilePath.ToString().TrimEnd(new[] { '\r', '\n' });
        }

        #region UndoRedo

        internal void WriteUndoData(ResourceUndoRedoCommand command)
        {
            // Each call uses a fresh GUID name, so CreateNew below meets no existing file. The
            // path is stored on the command before any byte is written.
            command.ResourceUndoData = Path.Combine(_tempUndoRedoDirectory, Guid.NewGuid() + ResFile.EXT_XML);

            using (var fileStream = new FileStream(command.ResourceUndoData, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                // WriteXml writes the rows of the whole DataSetResources, not only this resource's
                // changed rows.
                _resource.DataSetResources.WriteXml(fileStream);
            }
        }

        internal void WriteRedoData(ResourceUndoRedoCommand command)
        {
            // A redo path that already exists is reused, as in JverIdsWriter.
            if (File.Exists(command.ResourceRedoData))
            {
                // The existing file must be deleted first because the stream below uses CreateNew,
                // which throws if the file exists. The command keeps its old redo path.
                File.Delete(command.ResourceRedoData);
            }
            else
            {
                // When no file exists at the recorded path, including a null path, a new
                // GUID-named file is used.
                command.ResourceRedoData = Path.Combine(_tempUndoRedoDirectory, Guid.NewGuid() + ResFile.EXT_XML);
            }

            using (var fileStream = new FileStream(command.ResourceRedoData, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                _resource.DataSetResources.WriteXml(fileStream);
            }
        }

        internal void WriteUndoScheme(ResourceUndoRedoCommand command)
        {
            // The schema goes into its own file with the EXT_SCM extension. WriteXmlSchema writes
            // only the table and column structure; the rows are in the file written by
            // WriteUndoData.
            command.ResourceUndoScheme = Path.Combine(_tempUndoRedoDirectory, Guid.NewGuid() + ResFile.EXT_SCM);

            using (var fileStream = new FileStream(command.ResourceUndoScheme, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                _resource.DataSetResources.WriteXmlSchema(fileStream);
            }
        }

        internal void WriteRedoScheme(ResourceUndoRedoCommand command)
        {
            // Same reuse rule as WriteRedoData: an existing redo schema file is replaced at the
            // same path, and otherwise a new GUID path is recorded.
            if (File.Exists(command.ResourceRedoScheme))
            {
                File.Delete(command.ResourceRedoScheme);
            }
            else
            {
                command.ResourceRedoScheme = Path.Combine(_tempUndoRedoDirectory, Guid.NewGuid() + ResFile.EXT_SCM);
            }

            using (var fileStream = new FileStream(command.ResourceRedoScheme, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                _resource.DataSetResources.WriteXmlSchema(fileStream);
            }
        }

        #endregion //UndoRedo
    }
}
