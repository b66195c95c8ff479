/*
 * Builds the list of tags one project file contributes. It loads the file as XML and reads each
 * enabled Service's Groups/Group/Tag elements, then walks every included file of the same item
 * type. The constructor does all the work. It stores the name, project and selected flag, then
 * starts AddTags with a fresh visited list. Every recursive call appends to the one shared
 * _listTags. The properties hand out the live lists held in the fields, not copies.
 */
namespace Solnolia.Controls.DataClasses
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Xml;

    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.FileUtils;
    using Solnolia.JVWorkspaceModel.Hardware;
    using Solnolia.JVWorkspaceModel.Workspace;
    using Solnolia.JVWorkspaceModel.Workspace.Project;
    using Solnolia.JVWorkspaceModel.Workspace.TagDbItems;

    [ComVisible(false)]
    public class CSFile
    {
        #region Fields

        /// <summary>
        /// Kept as the caller passed it and used only for display and the References property;
        /// NameWithMasks reads Count, so it must not be null.
        /// </summary>
        private List<JVFileItem> _listReferences;

        /// <summary>
        /// Filled depth first: a file's own tags come in document order, followed by the tags of
        /// each include in the order the includes are listed.
        /// </summary>
        private List<JVTag> _listTags = new List<JVTag>();

        private JVFileItem _fileItem;

        /// <summary>
        /// Taken once from the root file; controller lookups and include resolution for every
        /// nested file go through this project, not the nested file's own.
        /// </summary>
        private JVProjectItem _projectItem;

        private string _name;

        /// <summary>
        /// Left false when the selected item is null or differs from fileItem under the == test in
        /// the constructor.
        /// </summary>
        private bool _selected;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Tags are collected eagerly, following includes recursively from this file.
        /// </summary>
        public CSFile(JVFileItem fileItem, JVFileItem fileItemSelectedCSFile, List<JVFileItem> listReferences)
        {
            this._fileItem = fileItem;
            // fileItem must not be null, since it is dereferenced here before anything else.
            this._projectItem = this._fileItem.Project;
            // Only directory and extension are dropped, so a path like dir\Main.ext gives "Main".
            this._name = Path.GetFileNameWithoutExtension(fileItem.ItemPath);
            this._listReferences = listReferences;

            if (fileItem == fileItemSelectedCSFile)
            {
                this._selected = true;
            }

            // Each instance gets its own visited list, so two CSFile objects over the same file
            // each load and parse it.
            List<string> listAddedCSFiles = new List<string>();
            this.AddTags(this._fileItem, listAddedCSFiles);
        }

        #endregion Constructors

        #region Public Properties

        public string Name
        {
            get { return this._name; }
        }

        /// <summary>
        /// Example: name "Main" with references A and B gives "Main [A,B]".
        /// </summary>
        public string NameWithMasks
        {
            get
            {
                if (this._listReferences.Count < 1)
                {
                    return this._name;
                }

                string refs = string.Empty;
                foreach (var fileItem in this._listReferences)
                {
                    // The comma goes in only once refs already holds text, so the first name has
                    // no leading separator.
                    if (!string.IsNullOrEmpty(refs))
                    {
                        refs = refs + "," + Path.GetFileNameWithoutExtension(fileItem.ItemPath);
                    }
                    else
                    {
                        refs = Path.GetFileNameWithoutExtension(fileItem.ItemPath);
                    }
                }

                return this._name + " [" + refs + "]";
            }
        }

        public string FullPath
        {
            get { return this._fileItem.ItemPath; }
        }

        public bool IsSelected
        {
            get { return this._selected; }
        }

        public List<JVTag> Tags
        {
            get { return this._listTags; }
        }

        public List<JVFileItem> References
        {
            get { return this._listReferences; }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// The visited list stops repeated loads and cycles between files that include each other.
        /// </summary>
        protected void AddTags(JVFileItem fileItem, List<string> listAddedCSFiles)
        {
            // A missing file contributes nothing and is not recorded as visited.
            if (!File.Exists(fileItem.ItemPath))
            {
                return;
            }

            // prüfung ist bereits mal geladen worden
            string itemPath = fileItem.ItemPath;
            // Normalised to backslashes and lower case so differently written paths to one file
            // count as the same file.
            itemPath = itemPath.Replace(@"/", @"\").ToLower();
            if (listAddedCSFiles.Contains(itemPath))
            {
                return;
            }

            // Recorded before loading, so a file that fails to parse or includes itself is not
            // read again in this walk.
            listAddedCSFiles.Add(itemPath);

            XmlDocument doc = new XmlDocument();
            XmlNodeList listService;
            XmlNodeList includes;
            try
            {
                // try to load document
                doc.Load(fileItem.ItemPath);

                // get root element
                if (doc.DocumentElement == null)
                {
                    return;
                }
            } catch (Exception error)
            {
                // A load failure is only traced; the file is skipped and tags already gathered
                // from other files stay.
                System.Diagnostics.Trace.WriteLine(error.ToString());
                return;
            }

            // Services Tags auswesen
            listService = doc.DocumentElement.SelectNodes("Service");
            if (listService != null)
            {
                foreach (XmlNode service in listService)
                {
                    // Nur aktivierte Services in das Ergebniss übernehmen
                    bool enabled = true;
                    // A service without an enabled property counts as enabled.
                    XmlNode value = service.SelectSingleNode(@"Properties/Property[@DISPID='ID_ENABLED']/Value");
                    if (value != null)
                    {
                        enabled = JVConvert.toBool(value.InnerText);
                    }

                    if (enabled)
                    {
                        // A service element without a ServerLabel gets an empty label.
                        string serverLabel = service.Attributes == null || service.Attributes["ServerLabel"] == null ? string.Empty : service.Attributes["ServerLabel"].InnerText;
                        // Services whose server label names no known controller contribute no
                        // tags.
                        JVControllerItem controller = this._projectItem.HardwareItem.DataSourceListItem.ControllerListItem.GetByName(serverLabel);
                        // Tags are only created once a controller is found, because each JVTag is
                        // bound to one.
                        if (controller != null)
                        {
                            // Tags auswählen
                            XmlNodeList groups = service.SelectNodes("Groups/Group");
                            if (groups != null)
                            {
                                foreach (XmlNode groupNode in groups)
                                {
                                    // One JVGroup is built per Group element and shared by all the
                                    // tags under it.
                                    JVGroup group = new JVGroup(groupNode);
                                    XmlNodeList tags = groupNode.SelectNodes("Tag");
                                    if (tags != null)
                                    {
                                        foreach (XmlNode tagNode in tags)
                                        {
                                            // Each tag gets the controller resolved from its
                                            // service's server label and the group it sits in.
                                            JVTag jvTag = new JVTag(tagNode, controller, group);
                                            this._listTags.Add(jvTag);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Referenzierte C#-Files auch durchlaufen.
            includes = doc.DocumentElement.SelectNodes("Includes/Path");
            if (includes != null)
            {
                foreach (XmlNode include in includes)
                {
                    // Fileitem aus Projektmappe holen und in List<JVTag> übertragen
                    string includePath = JetFileUtils.MakeAbsolutePath(fileItem.ItemPath, include.InnerText);
                    JVFileItem jvFileItem = this._projectItem.FindByPath(includePath) as JVFileItem;
                    // Includes the project cannot find, or that resolve to another item type, are
                    // skipped without notice.
                    if (jvFileItem != null && jvFileItem.ItemType == WorkspaceItemType.CsFile)
                    {
                        // The same visited list is passed down, which is what ends cycles between
                        // mutually including files.
                        this.AddTags(jvFileItem, listAddedCSFiles);
                    }
                }
            }
        }

        #endregion Private Methods
    }
}
