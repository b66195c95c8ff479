/*
 * Represents a file, mask or virtual directory in the workspace tree and builds its child items
 * from the project XML. The constructor first sets up the display name, the link flag and, for
 * masks, the mask type and the project's start pages. It then calls LoadItems, which creates a
 * JVFileItem or JVTagDbFileItem for each nested "Item" element and picks the comm-service file for
 * this node. Mask items get their name, ID, size and search keys from a native pool object, which
 * they fetch on first use and cache in ObjectPoolItem. Renaming moves the file on disk before
 * updating ItemPath and Name.
 */
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JetComponentFactory.Managed;
using System.ComponentModel;

namespace Solnolia.JVWorkspaceModel.Workspace
{
    using Solnolia.Common.Components.ComponentModel;
    using Solnolia.Common.Components.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.JetViewSystem;
    using Solnolia.Common.JetViewSystem.Platforms;
    using Solnolia.JVWorkspaceModel.Workspace.Project;
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    public class JVFileItem : JVWorkspaceItemBase
    {
        /// <summary>
        /// Native pool object for a mask. SetObjectPoolItem sets it, or the ObjectName, ObjectID
        /// and ObjectSize getters fill it lazily on first access.
        /// </summary>
        public ObjectPoolItem ObjectPoolItem { get; protected set; }
        /// <summary>
        /// Stays None unless the constructor reads a mask type from the file or the MaskType setter
        /// assigns one.
        /// </summary>
        private MaskType _maskType = MaskType.None;

        #region Construction / loading

        public JVFileItem(JVItemBase parent, string itemPath, XmlElement parentXmlNode, WorkspaceItemType type = WorkspaceItemType.Undefined)
            : base(parent, itemPath, parentXmlNode, type)
        {
            // A virtual directory takes the last segment of its path as its name, e.g.
            // "Masks\\Sub\\" becomes "Masks/Sub" and then "Sub"; a path with no slash is used
            // whole.
            if (ItemType == WorkspaceItemType.VirtualDirectory)
            {
                var vdName = itemPath.Replace("\\", "/");
                vdName = vdName.TrimEnd('/');
                var index = vdName.LastIndexOf('/');
                if (index > -1)
                {
                    vdName = vdName.Substring(index + 1);
                }
                Name = vdName;
            }
            else
            {
                // The link flag is computed here once; after this it is recomputed only through
                // OnParentChanged.
                RecalcIsLink();
                // An empty path is not reported; a non-empty path that is neither an existing file
                // nor a directory is registered with the project as missing.
                if (!string.IsNullOrEmpty(ItemPath) && !File.Exists(ItemPath) && !Directory.Exists(ItemPath))
                {
                    Project.AddNotExistingFile(this);
                }
            }

            if (ItemType == WorkspaceItemType.Mask)
            {
                // An unreadable mask type only produces a warning; construction continues with
                // MaskType.None.
                _maskType = JetFileUtils.GetMaskTypeFromJVIDoc(ItemPath);
                if (_maskType == MaskType.None)
                {
                    var msg = String.Format("Cannot get mask-type for file '{0}'", ItemPath);
                    Model.Instance.TraceEvent(JVTraceEventType.Warning, 0, msg);
                }

                MaskInfo maskInfo;
                // Only mask kinds that the platform template allows as a start page can become
                // StartPage or StartPageExtended. The plain start-page check runs first, so a path
                // matching both only becomes StartPage.
                if (JVPlatformMgr.GetPlatformTemplate(Project.Platform).TryGetMaskInfo(_maskType, out maskInfo) && maskInfo.AllowedAsStartPage)
                {
                    if (m_Project.IsStartPagePath(ItemPath))
                    {
                        m_Project.StartPage = this;
                    }
                    else if (m_Project.IsStartPageExtendedPath(ItemPath))
                    {
                        m_Project.StartPageExtended = this;
                    }
                }
            }

            // Runs last, so name, link flag and mask type are already set when the child items are
            // created.
            LoadItems();
        }
        #endregion

        #region Properties

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.DisplayName("Name")]
        [PropertyOrder(1)]
        [System.ComponentModel.Description("The Foldername")]
        public string EditableName
        {
            get => Name;
            set
            {
                // The comparison ignores case, so renaming "Main" to "main" still assigns Name but
                // keeps PreviousEditableName and raises no change notification.
                var nameChanged = !Name.Equals(value, StringComparison.OrdinalIgnoreCase);

                if (nameChanged)
                {
                    // Records the old name only on a real change, so a later no-op assignment does
                    // not overwrite it.
                    PreviousEditableName = Name;
                }

                Name = value;

                if (nameChanged)
                {
                    RaisePropertyChanged("EditableName");
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string PreviousEditableName { get; set; }

        private bool _isLink;
        /// <summary>
        /// Sets IsLink when the file's folder differs from the folder its nearest project or
        /// virtual-directory ancestor points to. Virtual directories and items with an empty path
        /// are never links.
        /// </summary>
        public void RecalcIsLink()
        {
            _isLink = false;
            try
            {

                if (ItemType == WorkspaceItemType.VirtualDirectory || string.IsNullOrEmpty(ItemPath))
                {
                    return;
                }

                var itemParentPath = string.Empty;

                // find old (hard coded) path
                for (var item = Parent; item != null; item = item.Parent)
                {
                    // Ancestors that are not workspace items are skipped and the walk continues
                    // upward.
                    if (!(item is JVWorkspaceItemBase))
                    {
                        continue;
                    }

                    if (item is JVProjectItem project)
                    {
                        // The project file's folder is the reference, e.g. "C:\P\demo.jvp" gives
                        // "c:/p/". A null folder leaves the reference empty.
                        var path = Path.GetDirectoryName(project.ItemPath);
                        if (path == null)
                        {
                            break;
                        }
                        itemParentPath = path.Replace("\\", "/").ToLower();

                        if (itemParentPath.EndsWith("/"))
                        {
                            break;
                        }

                        itemParentPath += "/";

                        break;
                    }

                    // Ordinary file ancestors are passed over; only a project or a virtual
                    // directory ends the search.
                    if (!(item is JVFileItem itemParent))
                    {
                        continue;
                    }

                    if (itemParent.ItemType == WorkspaceItemType.VirtualDirectory)
                    {
                        itemParentPath = itemParent.ItemPath.Replace("\\", "/").ToLower();
                        if (itemParentPath.EndsWith("/"))
                        {
                            break;
                        }

                        itemParentPath += "/";
                        break;
                    }
                }

                // Example: with reference "c:/p/", the item "C:\P\Masks\a.msk" yields
                // "c:/p/masks/", so it is a link; "C:\P\a.msk" yields "c:/p/", so it is not.
                var actualItemPath = Path.GetDirectoryName(ItemPath);
                if (actualItemPath != null)
                {
                    var itemPath = actualItemPath.ToLower().Replace("\\", "/");
                    if (!itemPath.EndsWith("/"))
                    {
                        itemPath += "/";
                    }
                    // If no project or virtual-directory ancestor was found, the reference stays
                    // empty, so any item with a folder counts as a link.
                    _isLink = (itemPath != itemParentPath);
                }
            }
            catch (Exception ex)
            {
                // Any exception is only traced, and the flag keeps the false value set at the
                // start.
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Re-parenting can change the reference folder, so the link flag is recomputed.
        /// </summary>
        protected override void OnParentChanged()
        {
            RecalcIsLink();
        }

        public MaskType MaskType
        {
            get => _maskType;
            set
            {
                if (_maskType != value)
                {
                    _maskType = value;
                    RaisePropertyChanged("MaskType");
                }
            }
        }

        public bool IsStartPage => m_Project.IsStartPage(this);

        public bool IsStartPageExtended => m_Project.IsStartPageExtended(this);

        public virtual bool IsStandardResource => false;

        public virtual bool IsSystemResource => false;

        public virtual bool IsHardwareResource => false;

        public bool IsLink => _isLink;

        /// <summary>
        /// True for a non-alarm mask that is the project's start page, and for a comm service its
        /// parent reports as active. All other item types are false.
        /// </summary>
        public bool IsActive
        {
            get
            {
                var active = false;
                switch (ItemType)
                {
                    case WorkspaceItemType.Mask:
                        if (MaskType != MaskType.Alarm)
                        {
                            active = Project.IsStartPage(this);
                        }
                        break;
                    case WorkspaceItemType.CommService:
                    {
                        var mask = Parent as JVWorkspaceItemBase;
                        if (mask != null)
                        {
                            if (mask.ItemType == WorkspaceItemType.VirtualDirectory)
                            {
                                // Under a virtual directory, a comm service can only be active if
                                // at least one sibling file item has a mask type other than None.
                                var hasSubMasks = false;
                                foreach (var item in mask.Items)
                                {
                                    if (item is JVFileItem itemFile && itemFile.MaskType != MaskType.None)
                                    {
                                        hasSubMasks = true;
                                        break;
                                    }
                                }
                                if (hasSubMasks)
                                {
                                    active = mask.IsActiveCommService(this);
                                }
                            }
                            else
                            {
                                active = mask.IsActiveCommService(this);
                            }
                        }
                        break;
                    }
                }
                return active;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// While the project is loading no icon is set, so m_Icon stays null and the base Icon
        /// getter calls this again on a later access.
        /// </summary>
        public override void CalculateIcon()
        {
            if (null != m_Project && m_Project.IsLoading)
            {
                return;
            }
            Icon = Model.Instance.GetIcon(this);
        }

        /// <summary>
        /// Builds the child items from the "Item" elements under ParentXmlNode and chooses
        /// CommServiceFile. It does nothing when there is no XML node or no project, e.g. for items
        /// created by CreateMask.
        /// </summary>
        private void LoadItems()
        {
            if (ParentXmlNode == null || Project == null)
            {
                return;
            }

            // load comm-service settings
            var MaskSpecificSettings = ParentXmlNode.GetAttribute("CommServicesPath");
            // The attribute is relative to the project folder. It is made absolute, canonicalized,
            // lowercased and given forward slashes so it can be compared with child paths in the
            // same form.
            if (!string.IsNullOrEmpty(MaskSpecificSettings))
            {
                MaskSpecificSettings = JVPath.Canonicalize(Path.Combine(m_Project.ProjectPath, MaskSpecificSettings)).ToLower().Replace("\\", "/");
            }

            JVFileItem CommServiceProject = null;
            JVFileItem firstFoundCommServiceProject=null;

            var NodeList = m_ParentXmlNode.SelectNodes("Item");
            if (NodeList == null)
            {
                return;
            }

            foreach (XmlNode TmpNode in NodeList)
            {
                if (!(TmpNode is XmlElement itemElement))
                {
                    continue;
                }

                var path = JVPath.Canonicalize(Path.Combine(Project.ProjectPath,
                    itemElement.GetAttribute("Path")));
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }

                JVFileItem jvFile;
                // Tag databases get no XML element, so they load no children of their own; every
                // other child gets its element and loads its nested items recursively.
                if (JVTypes.GetFileTypeFromPath(path) == WorkspaceItemType.TagDB)
                {
                    jvFile = new JVTagDbFileItem(this, path);
                }
                else
                {
                    jvFile = new JVFileItem(this, path, itemElement);
                }

                // A comm service whose normalized path equals the mask-specific setting replaces
                // the fallback, even if a different comm service came first.
                if (jvFile.ItemType == WorkspaceItemType.CommService)
                {
                    // store first comm service for the case
                    // that there no CommServicesPath was defined in the specific mask settings
                    if (firstFoundCommServiceProject == null)
                    {
                        firstFoundCommServiceProject = jvFile;
                    }

                    if (jvFile.ItemPath.ToLower().Replace("\\", "/").Equals(MaskSpecificSettings))
                    {
                        CommServiceProject = jvFile;
                    }
                }

                // use first found comm-service if no other could be found
                if (CommServiceProject == null)
                {
                    CommServiceProject = firstFoundCommServiceProject;
                }

                Items.Add(jvFile);
            }

            // A virtual directory without mask children keeps its CommServiceFile unchanged.
            if (ItemType == WorkspaceItemType.VirtualDirectory && !HasMaskChilds)
            {
                return;
            }
            CommServiceFile = CommServiceProject;
        }

        /// <summary>
        /// Creates a mask item with no XML node, so it has no children, then applies the given mask
        /// type and appends the item to the parent's Items itself.
        /// </summary>
        public static JVFileItem CreateMask(JVItemBase parent,
            MaskType maskType, string filePath)
        {
            var fileItem = new JVFileItem(parent, filePath, null);
            fileItem.MaskType = maskType;
            parent.Items.Add(fileItem);
            return fileItem;
        }

        public void SetObjectPoolItem(ObjectPoolItem objectPoolItem)
        {
            ObjectPoolItem = objectPoolItem;
        }

        /// <summary>
        /// IntPtr.Zero when no native pool object is attached yet.
        /// </summary>
        public IntPtr RawObjectPtr => ObjectPoolItem?.RawObjectPtr ?? IntPtr.Zero;

        /// <summary>
        /// For masks, the name comes from the native mask object, which is fetched once and cached;
        /// if none exists, the base name is used.
        /// </summary>
        public override string ObjectName
        {
            get
            {
                // Only if this is a mask the we replace the name with mask-name
                if (ItemType != WorkspaceItemType.Mask)
                {
                    return base.ObjectName;
                }

                if (ObjectPoolItem == null)
                {
                    ObjectPoolItem = Model.Instance.GetNativeMaskObject(this);
                }
                return ObjectPoolItem != null ? ObjectPoolItem.Name : base.ObjectName;
            }
            set
            {
                base.ObjectName = value;
            }
        }

        public override string ObjectID
        {
            get
            {
                // Only if this is a mask the we replace the name with mask-name
                if (ItemType != WorkspaceItemType.Mask)
                {
                    return base.ObjectID;
                }
                if (ObjectPoolItem == null)
                {
                    ObjectPoolItem = Model.Instance.GetNativeMaskObject(this);
                }
                if (ObjectPoolItem != null)
                {
                    // UInt32.MaxValue marks an object without an ID and yields an empty string;
                    // e.g. 42 yields "42" in invariant culture.
                    if (ObjectPoolItem.ObjectId != UInt32.MaxValue)
                    {
                        return ObjectPoolItem.ObjectId.ToString(CultureInfo.InvariantCulture);
                    }
                    return "";
                }

                // When there is no native mask object, the name is returned in place of the ID.
                return base.ObjectName;
            }
            set
            {
                base.ObjectID = value;
            }
        }

        public override string ObjectSize
        {
            get
            {
                // Only if this is a mask the we replace the name with mask-name
                if (ItemType != WorkspaceItemType.Mask)
                {
                    return base.ObjectSize;
                }
                if (ObjectPoolItem == null)
                {
                    ObjectPoolItem = Model.Instance.GetNativeMaskObject(this);
                }
                if (ObjectPoolItem != null && ObjectPoolItem.HasDimension)
                {
                    // The platform template's size format string receives width then height.
                    return String.Format(CultureInfo.InvariantCulture,
                        JVPlatformMgr.GetPlatformTemplate(Project.PlatformType).ManagedFormatStringSize,
                        ObjectPoolItem.Dimension.Width,
                        ObjectPoolItem.Dimension.Height);
                }
                return base.ObjectName;
            }
            set
            {
                base.ObjectSize = value;
            }
        }

        public override bool TryGetSearchName(out string searchName)
        {
            if (ItemType == WorkspaceItemType.Mask)
            {
                searchName = ObjectName;
                return true;
            }

            return base.TryGetSearchName(out searchName);
        }

        /// <summary>
        /// Unlike the property getters, this asks the model for the native object on every call and
        /// does not cache it. An ID of UInt32.MaxValue counts as not found.
        /// </summary>
        public override bool TryGetSearchID(out uint searchID)
        {
            if (ItemType != WorkspaceItemType.Mask)
            {
                return base.TryGetSearchID(out searchID);
            }
            var objecItemInfo = Model.Instance.GetNativeMaskObject(this);
            if (objecItemInfo != null)
            {
                searchID = objecItemInfo.ObjectId;
                return searchID != UInt32.MaxValue;
            }

            searchID = UInt32.MaxValue;
            return false;
        }

        /// <summary>
        /// Renames the file on disk, keeping its folder and using the extension registered for the
        /// item type instead of any extension in the argument.
        /// </summary>
        internal void SetBaseFileNameWithoutExtension(string newBaseFileNameWithoutExtension)
        {
            string oldFilePath = ItemPath;

            // Any extension in the argument is dropped, e.g. "Start.old" becomes "Start".
            newBaseFileNameWithoutExtension = Path.GetFileNameWithoutExtension(newBaseFileNameWithoutExtension);

            string newFileFolder = Path.GetDirectoryName(ItemPath);
            JVTypes.TryGetExtensionFromWorkspaceItemType(ItemType, out string newExtension);
            string newFileName = newFileFolder + @"\" + newBaseFileNameWithoutExtension + @"." + newExtension;

            // File.Move throws if the source is missing or the target exists; in that case
            // ItemPath and Name are left unchanged.
            File.Move(oldFilePath, newFileName);
            ItemPath = newFileName;

            // Rename the item-name to new file name
            Name = newBaseFileNameWithoutExtension + Path.GetExtension(ItemPath);
            // Masks also notify the model, passing the old path so it can match the item's
            // previous file.
            if (ItemType == WorkspaceItemType.Mask)
            {
                Model.Instance.ChangeFileName(this, oldFilePath);
            }
        }
        #endregion
    }
}
