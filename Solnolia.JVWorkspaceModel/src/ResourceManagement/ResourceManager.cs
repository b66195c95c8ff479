/*
 * Keeps the in-memory set of a project's resource files, indexed by GUID and by namespace, and
 * resolves "namespace::id" strings against them for the editor and the resource compiler. Each
 * resource read is paired with a cloned snapshot, and every compiler path reads that snapshot
 * instead of the live copy; snapshots are refreshed on read, on reload and on any write that is
 * not an autosave. On JVER platforms a shared JverIds table maps ids to runtime ids and is pruned
 * once all resources are read. The class also builds DataSets and compiler XML, renames or swaps
 * namespaces, caches which ids the object pool and alarm service reference, and removes its temp
 * undo/redo directory on dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Solnolia.Common;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.COM;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Common.COM;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.ResourceManagement;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceModel.ResourceManagement;

/// <summary>
/// COM-visible implementation of both the COM and the managed resource-manager interfaces; COM
/// callers reach it through IResourceManagerCom only, because no class interface is generated.
/// </summary>
[ComVisible(true)]
[Guid("BFB4D2E6-FD94-4962-B655-0F822E545358")]
[ClassInterface(ClassInterfaceType.None)]
public class ResourceManager : ComObjectLoader, IResourceManagerCom, IResourceManager
{
    /// <summary>
    /// The sink inherited from the loader, cast with "as", so this is null whenever no sink
    /// implementing IResourceManagerSinkCom is attached, and callers such as PreallocateResourceIds
    /// and RenameResourceNamespace then throw.
    /// </summary>
    public IResourceManagerSinkCom ComSink => _comSink as IResourceManagerSinkCom;

    /// <summary>
    /// Lazily filled map from resource id to the object-pool items that use it; alarm-control
    /// references are merged into the same map during the refresh.
    /// </summary>
    public Dictionary<string, List<ObjectPoolItem>> ResourceIdsReferencedInObjectPool
    {
        get
        {
            // A null cache means it was never built or a refresh could not reach the object pool,
            // so every access retries the refresh until it succeeds.
            if (_resourceIdsReferencedInObjectPool == null)
            {
                RefreshCacheForReferencedResourceIds();
            }
            return _resourceIdsReferencedInObjectPool;
        }
    }

    public Dictionary<string, ObjectPoolItem> ResourceIdsReferencedInAlarmService
    {
        get
        {
            // Tests the object-pool cache, not the alarm-service cache, so a refresh is triggered
            // only when the object-pool map is missing.
            if (_resourceIdsReferencedInObjectPool == null)
            {
                RefreshCacheForReferencedResourceIds();
            }
            return _resourceIdsReferencedInAlarmService;
        }
    }

    /// <summary>
    /// Namespace to GUID index; together with _guid2Resource it forms the two-step lookup used
    /// everywhere, and both must be updated together on add, rename and remove.
    /// </summary>
    private readonly Dictionary<string, Guid> _resourceNamespace2Guid = new();
    private readonly Dictionary<Guid, Resource> _guid2Resource = new();
    /// <summary>
    /// Snapshots of each resource as of the last read, reload or explicit save; compiler-facing
    /// lookups read these so unsaved edits and autosaves do not reach compiler output.
    /// </summary>
    private readonly Dictionary<Guid, Resource> _guid2ResourceCompilerClone = new();
    private Dictionary<string, List<ObjectPoolItem>> _resourceIdsReferencedInObjectPool;
    private Dictionary<string, ObjectPoolItem> _resourceIdsReferencedInAlarmService;
    private readonly JVProjectItem _projectItem;
    /// <summary>
    /// Stays null on non-JVER platforms, in which case runtime-id lookups return -1 and the id
    /// pruning and writing steps are skipped.
    /// </summary>
    private JverIds _jverIds;
    /// <summary>
    /// Snapshot of _jverIds taken after reading and after each non-autosave write, used by
    /// GetRuntimeId when the compiler clone is requested.
    /// </summary>
    private JverIds _jverIdsCompilerClone;
    /// <summary>
    /// Set by ReadResource to the last resource read whose file type is Hardware; the display add,
    /// rename and remove calls forward only to it.
    /// </summary>
    private Resource _hardwareResource;
    /// <summary>
    /// Per-project folder under the system temp path named after the project GUID, created in the
    /// constructor and deleted on dispose only if empty.
    /// </summary>
    private readonly string _tempUndoRedoDirectory;
    /// <summary>
    /// When set, overrides the project's active resource language in the active-language lookups
    /// and the image-font queries; cleared back to null by RestetActiveLanguageForCompiler.
    /// </summary>
    private string _activeLanguageForCompiler;

    /// <summary>
    /// Search pattern <code>{resourceNamespace}_{currentResourceIndex}_{resourceNamespace2}</code>.
    /// </summary>
    private const string SwitchNamespaceFormatString = "{0}_{1}_{2}";

    /// <summary>
    /// Guards Dispose so cleanup and base disposal run only once.
    /// </summary>
    private bool _disposed = false;

    /// <summary>
    /// Lists the loaded namespaces without the project's system and hardware resource namespaces,
    /// as a new list the caller may modify.
    /// </summary>
    public List<string> ResourceNamespaces
    {
        get
        {
            // Copied into a new list so the removals below do not touch the dictionary keys.
            List<string> resourceNamespaces = new(_resourceNamespace2Guid.Keys.ToList());

            if (_projectItem.SystemResource != null)
            {
                resourceNamespaces.Remove(_projectItem.SystemResource.ResourceNamespace);
            }

            if (_projectItem.HardwareResource != null)
            {
                resourceNamespaces.Remove(_projectItem.HardwareResource.ResourceNamespace);
            }

            return resourceNamespaces;
        }
    }

    public ResourceManager(JVProjectItem projectItem)
    {
        _projectItem = projectItem;
        // The project GUID keeps the undo/redo folders of different projects apart under the
        // shared temp path.
        _tempUndoRedoDirectory = Path.Combine(Path.GetTempPath(), _projectItem.Guid.ToString());
        if (!Directory.Exists(_tempUndoRedoDirectory))
        {
            Directory.CreateDirectory(_tempUndoRedoDirectory);
        }
    }

    /// <summary>
    /// Loads every resource file in the project's resources folder, snapshots the id table, then
    /// prunes ids that no loaded resource defines.
    /// </summary>
    public void ReadResources()
    {
        // Created before any resource is read so that each Resource is constructed with the same
        // JverIds instance.
        InitializeJverIds(
            false
        );
        foreach (JVItemBase jvItemBase in _projectItem.ResourcesFolderItem.Items)
        {
            // Folder entries that are not JVResourceItem become null through the cast and are
            // ignored by ReadResource.
            ReadResource(
                jvItemBase as JVResourceItem
            );
        }

        if (_jverIds != null)
        {
            _jverIdsCompilerClone = _jverIds.Clone() as JverIds;
        }

        // Must run after all resources are read: ResourceIdExists only sees loaded resources, so
        // pruning earlier would drop ids belonging to files not yet read.
        RemoveUnusedResourceIds();
    }

    /// <summary>
    /// Reads one resource file and registers it under its GUID and namespace; an item that is null
    /// or already registered is ignored, so repeated calls are harmless.
    /// </summary>
    public void ReadResource(JVResourceItem resourceItem)
    {
        if (resourceItem == null)
        {
            return;
        }

        if (_guid2Resource.ContainsKey(resourceItem.Guid))
        {
            return;
        }

        InitializeJverIds(false);

        Resource resource = new(
            resourceItem.ItemPath,
            _projectItem,
            _jverIds,
            resourceItem.ResourceNamespace
        );

        // A failed read is logged with the file path and message, and the resource is not
        // registered, so later lookups of its namespace report an unknown namespace instead of
        // throwing.
        try
        {
            resource.Read();
        }
        catch (Exception exception)
        {
            Model.Instance.TraceEvent(
                JVTraceEventType.Error,
                0, string.Format(
                    ResResourceManagement.CANNOT_LOAD_RESOURCE_FILE,
                    resourceItem.ItemPath,
                    exception.Message
                )
            );

            return;
        }

        // Registration happens only after a successful read, and the clone is taken from the
        // freshly read state so the compiler snapshot starts identical to the live copy.
        _guid2Resource[resourceItem.Guid] = resource;
        _guid2ResourceCompilerClone[resourceItem.Guid] = resource.Clone() as Resource;
        _resourceNamespace2Guid[resourceItem.ResourceNamespace] = resourceItem.Guid;

        switch (resource.ResourceFileType)
        {
            case ResourceFileType.Box:
                break;

            case ResourceFileType.Hardware:
                // If several Hardware resources were read, the last one read is the one display
                // changes are forwarded to.
                _hardwareResource = resource;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Saves all resources and the id table, but only when the project is flagged modified; an
    /// autosave writes files without refreshing the compiler snapshots.
    /// </summary>
    public void WriteResources(
        bool isAutoSave
        )
    {
        if (_projectItem.IsModified.Equals(false))
        {
            return;
        }
        foreach (JVItemBase jvItemBase in _projectItem.ResourcesFolderItem.Items)
        {
            WriteResource(
                jvItemBase as JVResourceItem,
                isAutoSave
            );
        }

        // Non-JVER projects have no id table, so nothing more is written or snapshotted.
        if (_jverIds == null)
        {
            return;
        }
        _jverIds.Write();

        if (!isAutoSave)
        {
            _jverIdsCompilerClone = _jverIds.Clone() as JverIds;
        }
    }

    /// <summary>
    /// Writes one registered resource; unknown items are skipped, and the compiler snapshot is
    /// replaced only on an explicit save.
    /// </summary>
    private void WriteResource(JVResourceItem resourceItem, bool isAutoSave)
    {
        if (resourceItem == null || !_guid2Resource.ContainsKey(resourceItem.Guid))
        {
            return;
        }
        Resource resource = _guid2Resource[resourceItem.Guid];
        if (resource == null)
        {
            return;
        }
        resource.Write(isAutoSave);
        if (!isAutoSave)
        {
            _guid2ResourceCompilerClone[resourceItem.Guid] = resource.Clone() as Resource;
        }
    }

    /// <summary>
    /// Disposes every loaded resource, then removes the temp undo/redo folder only if that leaves
    /// it empty; any exception is swallowed so disposal of the manager cannot fail here.
    /// </summary>
    private void CleanUndoRedoData()
    {
        try
        {
            if (!Directory.Exists(_tempUndoRedoDirectory))
            {
                return;
            }
            foreach (Resource resource in _guid2Resource.Values)
            {
                resource.Dispose();
            }

            // Checks for remaining entries because Directory.Delete without recursion throws on a
            // non-empty folder.
            bool anyFileOrFolder = Directory.EnumerateFileSystemEntries(_tempUndoRedoDirectory).Any();
            if (!anyFileOrFolder)
            {
                Directory.Delete(_tempUndoRedoDirectory);
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Resolves a "namespace::id" value for the compiler language if one is set, otherwise for the
    /// project's active resource language, always against the live resources; with neither set it
    /// returns false and puts the error text into resourceValue.
    /// </summary>
    public bool GetResourceValueForActiveLanguage(
        string resourceNamespaceAndId,
        out string resourceValue,
        out ResourceType resourceType,
        out int maxLength)
    {
        // The out defaults apply to every failure path: type NONE and maxLength -1, where -1 means
        // no length limit.
        resourceType = ResourceType.NONE;
        maxLength = -1;

        if (string.IsNullOrEmpty(_activeLanguageForCompiler))
        {
            // Normale Fehlermeldung
            if (_projectItem.ActiveResourceLanguage == null)
            {
                resourceValue = ResResourceManagement.NO_ACTIVE_PROJECT_LANGUAGE_DEFINED;
                return false;
            }

            return GetResourceValue(
                resourceNamespaceAndId,
                _projectItem.ActiveResourceLanguage.Name,
                out resourceValue,
                out resourceType,
                out maxLength
            );
        }

        return GetResourceValue(
            resourceNamespaceAndId,
            _activeLanguageForCompiler,
            out resourceValue,
            out resourceType,
            out maxLength
        );
    }

    /// <summary>
    /// Resolves a "namespace::id" string through the namespace and GUID maps and asks the matching
    /// Resource for the text in the given language. On any failure it returns false and
    /// resourceValue carries a formatted error message instead of a value, which
    /// WriteTempErtResourceCompilerXml writes into its error attributes.
    /// </summary>
    public bool GetResourceValue(
        string resourceNamespaceAndId,
        string languageName,
        out string resourceValue,
        out ResourceType resourceType,
        out int maxLength,
        bool isCompilerClone = false)
    {
        resourceType = ResourceType.NONE;
        maxLength = -1;

        if (string.IsNullOrEmpty(resourceNamespaceAndId) ||
            resourceNamespaceAndId.Equals(ResXML.RESOURCE_NULL_NONE))
        {
            resourceValue = ResResourceManagement.RESOURCE_ID_IS_NULL_OR_EMPTY;
            return false;
        }

        string resourceNamespace = string.Empty;
        string resourceId = string.Empty;
        // "NS::ID_OK" splits into "NS" and "ID_OK"; a string with no "::" or with two of them
        // fails here as an invalid id.
        if (!SplitNamespaceIdString(resourceNamespaceAndId, ref resourceNamespace, ref resourceId))
        {
            resourceValue = string.Format(ResResourceManagement.INVALID_RESOURCE_ID, resourceNamespaceAndId);
            return false;
        }
        if (!_resourceNamespace2Guid.ContainsKey(resourceNamespace))
        {
            resourceValue = string.Format(ResResourceManagement.UNKNOWN_RESOURCE_NAMESPACE, resourceNamespace);
            return false;
        }
        Guid guid = _resourceNamespace2Guid[resourceNamespace];
        if (!_guid2Resource.ContainsKey(guid))
        {
            resourceValue = string.Format(ResResourceManagement.UNKNOWN_RESOURCE_GUID, guid.ToString());
            return false;
        }

        // Guid.Empty is passed when no display is active; the Resource uses the display GUID to
        // pick among display-specific rows.
        Guid displayGuid = Guid.Empty;
        if (_projectItem.HardwareItem.DisplayListItem.ActiveDisplay != null)
        {
            displayGuid = _projectItem.HardwareItem.DisplayListItem.ActiveDisplay.Guid;
        }

        // Assumes a clone exists for every GUID in _guid2Resource, which holds because clones are
        // stored alongside each registration.
        if (isCompilerClone)
        {
            return _guid2ResourceCompilerClone[guid].GetResourceValue(
                resourceId,
                languageName,
                displayGuid,
                out resourceValue,
                out resourceType,
                out maxLength);
        }
        return _guid2Resource[guid].GetResourceValue(
            resourceId,
            languageName,
            displayGuid,
            out resourceValue,
            out resourceType,
            out maxLength);
    }

    /// <summary>
    /// Returns Undefined for a GUID that is not loaded, so callers can compare against Standard
    /// without a separate existence check.
    /// </summary>
    public ResourceFileType GetResourceFileType(Guid resourceGuid)
    {
        if (!_guid2Resource.ContainsKey(resourceGuid))
        {
            return ResourceFileType.Undefined;
        }

        return _guid2Resource[resourceGuid].ResourceFileType;
    }

    /// <summary>
    /// Serializes the project's languages into a small XML document with one element per language
    /// carrying its name, code, image font, flags and locale id.
    /// </summary>
    public string GetXmlForResourceLanguagesUsedInProject()
    {
        XDocument xDoc = new(new XElement(ResXML.RESOURCELANGUAGES));
        if (xDoc.Root == null)
        {
            return string.Empty;
        }
        foreach (ResourceLanguage resourceLanguage in _projectItem.GetProjectLanguages())
        {
            XElement xElementLanguage = new(ResXML.RESOURCELANGUAGE);
            xElementLanguage.SetAttributeValue(ResXML.NAME, resourceLanguage.Name);
            xElementLanguage.SetAttributeValue(ResXML.CODE, resourceLanguage.Code);
            xElementLanguage.SetAttributeValue(ResXML.IMAGEFONT, resourceLanguage.ImageFont.Name);
            xElementLanguage.SetAttributeValue(ResXML.USERDEFINED, resourceLanguage.UserDefined);
            xElementLanguage.SetAttributeValue(ResXML.ISIMAGEFONT, resourceLanguage.IsImageFont);
            xElementLanguage.SetAttributeValue(ResXML.DEFAULT, resourceLanguage.IsDefault);
            xElementLanguage.SetAttributeValue(ResXML.LOCALEID, resourceLanguage.LocaleId);
            xDoc.Root.Add(xElementLanguage);
        }
        return xDoc.ToString();
    }

    public Guid GetSystemResourceGuid()
    {
        if (_projectItem.SystemResource == null)
        {
            return Guid.Empty;
        }

        return _projectItem.SystemResource.Guid;
    }

    /// <summary>
    /// Writes the compiler input XML: a languages list whose DEFAULT attribute holds the index of
    /// the default language, then one element per resource id with its runtime id, type, max length
    /// and one CDATA text per language, each text annotated with an error or a length warning. It
    /// returns false if the project has no languages or the target file is write-protected.
    /// </summary>
    public bool WriteTempErtResourceCompilerXml(string fullFileName)
    {
        // Create Xml structure
        XDocument doc = new(new XElement(ResXML.JVER_RESOURCE));
        if (doc.Root == null)
        {
            return false;
        }

        // Root element
        doc.Root.SetAttributeValue(ResXML.VERSION, "1.0");
        doc.Root.SetAttributeValue(ResXML.PRODUCTVERSION, "5.7.2.7013");

        XElement xmlLanguages = new(ResXML.LANGUAGES);
        doc.Root.Add(xmlLanguages);

        // Languages

        int i = 0;
        // Without languages there would be no text columns to emit, so the file is not written at
        // all.
        List<ResourceLanguage> projectLanguages = _projectItem.GetProjectLanguages();
        if (projectLanguages.Count == 0)
        {
            return false;
        }
        foreach (ResourceLanguage projectLanguage in projectLanguages)
        {
            XElement xmlLanguage = new(ResXML.LANGUAGE);

            xmlLanguage.SetAttributeValue(ResXML.NAME, projectLanguage.Name);
            xmlLanguage.SetAttributeValue(ResXML.LOCALEID, projectLanguage.LocaleId);

            // i is the position in the project language list, so with languages [de, en, fr] and
            // en as default the attribute is 1; if several are flagged default the last one wins.
            if (projectLanguage.IsDefault)
            {
                xmlLanguages.SetAttributeValue(ResXML.DEFAULT, i);
            }

            xmlLanguages.Add(xmlLanguage);

            i++;
        }

        // Resourcen
        XElement xmlResources = new(ResXML.RESOURCES);
        doc.Root.Add(xmlResources);

        // Built from the compiler snapshots, so only explicitly saved resource data reaches the
        // compiler.
        DataTable dataTableResources = GetResourcesDataSet(true).Tables[ResResourceManagement.TABLE_REOURCES];
        // The language columns sit between the MaxLength column and the language-supported flag,
        // as laid out by GetResourcesDataSet; with two languages these are the two columns after
        // MaxLength.
        int startIndex = dataTableResources.Columns[ResXML.MAXLENGTH].Ordinal + 1;
        int endndex = dataTableResources.Columns[ResResourceManagement.COLUMN_LANGUAGE_SUPPORTED].Ordinal - 1;

        foreach (DataRow dataRow in dataTableResources.Rows)
        {
            XElement xmlResource = new(ResXML.RESOURCE);
            // Rebuilds the qualified "namespace::id" form that GetRuntimeId and GetResourceValue
            // expect.
            string resourceIdAndNamespace = dataRow[ResResourceManagement.NAMESPACE] + "::" +
                                            dataRow[ResXML.ID];


            xmlResource.SetAttributeValue(ResXML.RUNTIMEID, GetRuntimeId(resourceIdAndNamespace, true));
            xmlResource.SetAttributeValue(ResXML.ID, resourceIdAndNamespace);
            xmlResource.SetAttributeValue(ResXML.TYPE, dataRow[ResXML.TYPE]);
            xmlResource.SetAttributeValue(ResXML.MAXLENGTH, dataRow[ResXML.MAXLENGTH]);

            for (int j = startIndex; j <= endndex; j++)
            {
                // The text element takes the cell value from the DataTable, while the check below
                // resolves the same id again through the snapshot to validate it.
                XElement xmlText = new(ResXML.TEXT, new XCData(dataRow[j].ToString()));

                // Pruefungen durchfuehren
                if (!GetResourceValue(
                        resourceIdAndNamespace,
                        dataTableResources.Columns[j].Caption,
                        out string resourceValue,
                        out ResourceType resourceType,
                        out int maxLength,
                        true
                    ))
                {
                    xmlText.SetAttributeValue(
                        ResResourceManagement.ERROR,
                        string.Format(
                            "Resource ID '{0}': {1}",
                            resourceIdAndNamespace,
                            resourceValue
                        )
                    );
                }
                else if (maxLength < resourceValue.Length && maxLength != -1)
                {
                    string sWarning = string.Format(ResResourceManagement.MAXIMUM_LENGTH_EXCEEDED,
                        resourceIdAndNamespace, maxLength, dataTableResources.Columns[j].Caption);
                    xmlText.SetAttributeValue(ResResourceManagement.WARNING, sWarning);
                }

                xmlResource.Add(xmlText);
            }

            xmlResources.Add(xmlResource);
        }

        // ReadOnly
        if (JetFileUtils.IsFileWriteProtected(fullFileName, false, true))
        {
            return false;
        }

        // Formatiert wegschreiben
        XmlUtils.SaveFormatted(doc, fullFileName);
        return true;
    }

    /// <summary>
    /// Returns whether a language uses an image font: the compiler language overrides the argument,
    /// a null name means the active project language, and an unknown name gives false. Without an
    /// active project language it returns false even when a compiler language is set.
    /// </summary>
    public bool IsResourceLanguageImageLanguage(string languageName = null)
    {
        if (_projectItem.ActiveResourceLanguage == null)
        {
            return false;
        }

        if (!string.IsNullOrEmpty(_activeLanguageForCompiler))
        {
            languageName = _activeLanguageForCompiler;
        }

        if (languageName == null)
        {
            return _projectItem.ActiveResourceLanguage.IsImageFont;
        }

        ResourceLanguage resourceLanguage = _projectItem.GetProjectLanguageByName(languageName);
        if (resourceLanguage == null)
        {
            return false;
        }

        return resourceLanguage.IsImageFont;
    }

    /// <summary>
    /// Returns an image font name: a null name falls back to the compiler language, then to the
    /// active language (empty if that language is not an image-font language); a named language
    /// returns its font name without checking IsImageFont.
    /// </summary>
    public string GetImageFontNameForLanguageName(string languageName = null)
    {
        if (languageName == null)
        {
            if (!string.IsNullOrEmpty(_activeLanguageForCompiler))
            {
                languageName = _activeLanguageForCompiler;
            }
            else if (_projectItem.ActiveResourceLanguage != null)
            {
                if (!_projectItem.ActiveResourceLanguage.IsImageFont)
                {
                    return string.Empty;
                }

                return _projectItem.ActiveResourceLanguage.ImageFont.Name;
            }
        }

        ResourceLanguage resourceLanguage = _projectItem.GetProjectLanguageByName(languageName);
        if (resourceLanguage != null)
        {
            return resourceLanguage.ImageFont.Name;
        }

        return string.Empty;
    }

    /// <summary>
    /// A null code returns the active language's font name without checking IsImageFont; otherwise
    /// the language is looked up by code and an unknown code yields an empty string.
    /// </summary>
    public string GetImageFontNameForLanguageCode(string languageCode = null)
    {
        if (languageCode == null)
        {
            if (_projectItem.ActiveResourceLanguage != null)
            {
                return _projectItem.ActiveResourceLanguage.ImageFont.Name;
            }
        }

        ResourceLanguage resourceLanguage = _projectItem.GetProjectLanguageByCode(languageCode);
        if (resourceLanguage != null)
        {
            return resourceLanguage.ImageFont.Name;
        }

        return string.Empty;
    }

    /// <summary>
    /// Re-reads one loaded resource from disk and replaces its compiler snapshot; the id table is
    /// re-created and re-read first so the refreshed data matches the file.
    /// </summary>
    public void ReloadResourceFile(Guid guid)
    {
        if (!_guid2Resource.ContainsKey(guid))
        {
            return;
        }

        // JVER
        InitializeJverIds(true);

        Resource resource = _guid2Resource[guid];
        resource.Read();
        _guid2ResourceCompilerClone[guid] = resource.Clone() as Resource;
    }

    public bool HasResources()
    {
        return _guid2Resource.Count > 0;
    }

    /// <summary>
    /// Creates a fresh id for a new value in the given namespace and adds it to every language. Ids
    /// are "ID_" plus the object name in upper case; if "ID_BUTTON1" exists the loop tries
    /// "ID_BUTTON1_1", then "ID_BUTTON1_2", and on success returns e.g. "NS::ID_BUTTON1_1". On
    /// failure resourceId keeps the null-resource marker.
    /// </summary>
    public bool GetPreallocatedResourceId(
        string resourceNamespace,
        string objectName,
        string newResourceValue,
        ResourceType resourceType,
        out string resourceId)
    {
        resourceId = ResXML.RESOURCE_NULL_NONE;

        if (!_resourceNamespace2Guid.ContainsKey(resourceNamespace))
        {
            return false;
        }

        Resource resource = _guid2Resource[_resourceNamespace2Guid[resourceNamespace]];
        if (resource == null)
        {
            return false;
        }

        resourceId = $"ID_{objectName}".ToUpper();
        // Post-increment means the first suffix tried is 1, and the uint counter keeps climbing
        // until a free id is found.
        uint i = 1;
        while (resource.ResourceIdExists(resourceId))
        {
            resourceId = $"ID_{objectName}_{i++}".ToUpper();
        }

        if (!resource.AddResourceIdAndValueToAllLanguages(resourceId, newResourceValue, resourceType))
        {
            return false;
        }

        resourceId = string.Format("{0}::{1}", resourceNamespace, resourceId);
        return true;
    }

    public void CopyImagesToLocalProject(string localPath)
    {
        foreach (Resource resource in _guid2Resource.Values)
        {
            resource.CopyImagesToLocalProject(localPath);
        }
    }

    /// <summary>
    /// Rebuilds the referenced-id caches from the project's object pool and alarm service. Both
    /// caches are cleared first, so an early return when the factory, manager or pool is missing
    /// leaves them null and the property getters retry later. The change event fires only when an
    /// alarm service file exists and the refresh runs to the end.
    /// </summary>
    public void RefreshCacheForReferencedResourceIds()
    {
        _resourceIdsReferencedInObjectPool = null;
        _resourceIdsReferencedInAlarmService = null;
        ComponentFactory componentFactory = ComponentFactory.GetJetComponentFactory();
        if (componentFactory == null)
        {
            return;
        }

        ObjectPoolManager objectPoolManager = componentFactory.GetObjectPoolManager();
        if (objectPoolManager == null)
        {
            return;
        }

        ObjectPool objectPool = objectPoolManager.GetProjectObjectPool(_projectItem.Guid);
        if (objectPool == null)
        {
            return;
        }

        _resourceIdsReferencedInObjectPool = objectPool.GetReferencedResourceIds();

        if (_projectItem.AlarmServiceFile == null)
        {
            return;
        }

        // Alarm-control references are merged by ref into the object-pool map, so that map covers
        // both sources while alarm-service-file references stay in their own map.
        _projectItem.AlarmServiceFile.GetResourceIdsInAlarmControls(ref _resourceIdsReferencedInObjectPool);
        _resourceIdsReferencedInAlarmService = _projectItem.AlarmServiceFile.GetReferencedResourceIdsInAlarmServiceFile();

        FireCacheForReferencedResourceIdsChanged();
    }

    /// <summary>
    /// Subsequent active-language lookups and image-font queries use this language until
    /// RestetActiveLanguageForCompiler clears it.
    /// </summary>
    public void SetActiveLanguageForCompiler(string languageName)
    {
        _activeLanguageForCompiler = languageName;
    }

    public void RestetActiveLanguageForCompiler()
    {
        _activeLanguageForCompiler = null;
    }

    public void UpdateUserLanguagesFromResourceFile(string sResourceFilePath)
    {
        if (_projectItem != null)
        {
            if (_projectItem.IsoLanguagesManager != null)
            {
                _projectItem.IsoLanguagesManager.UpdateUserLanguagesFromResourceFile(sResourceFilePath);
            }
        }
    }

    /// <summary>
    /// Unregisters a resource by GUID, first removing its entries from the id table, then disposing
    /// it; the namespace is found by reverse lookup over the namespace map.
    /// </summary>
    public void RemoveResource(Guid guid)
    {
        if (!_guid2Resource.ContainsKey(guid))
        {
            return;
        }

        Resource resource = _guid2Resource[guid];
        resource.RemoveJverIds();

        string resourceNamespace = _resourceNamespace2Guid.First(x => x.Value.Equals(guid)).Key;

        _guid2Resource.Remove(guid);
        _resourceNamespace2Guid.Remove(resourceNamespace);
        resource.Dispose();
    }

    /// <summary>
    /// Same removal as the GUID overload, starting from the namespace instead; an unknown namespace
    /// is ignored.
    /// </summary>
    public void RemoveResource(string resourceNamespace)
    {
        if (!_resourceNamespace2Guid.TryGetValue(resourceNamespace, out Guid guid))
        {
            return;
        }

        Resource resource = _guid2Resource[guid];
        resource.RemoveJverIds();

        _guid2Resource.Remove(guid);
        _resourceNamespace2Guid.Remove(resourceNamespace);
        resource.Dispose();
    }

    /// <summary>
    /// Maps a namespace to its GUID and delegates, so unknown namespaces give null without loading
    /// anything.
    /// </summary>
    public Resource GetResource(string resourceNamespace, bool isCompilerClone = false)
    {
        if (!_resourceNamespace2Guid.ContainsKey(resourceNamespace))
        {
            return null;
        }

        return GetResource(_resourceNamespace2Guid[resourceNamespace], isCompilerClone);
    }

    /// <summary>
    /// Returns the cached resource or snapshot, or else loads it from disk when the GUID belongs to
    /// a resource item in the model, registering it like ReadResource does. Unlike ReadResource, a
    /// read failure here propagates to the caller; a GUID that is not a resource item gives null.
    /// </summary>
    public Resource GetResource(Guid guid, bool isCompilerClone = false)
    {
        // Resource bereits vorhanden
        if (_guid2Resource.ContainsKey(guid))
        {
            return isCompilerClone ? _guid2ResourceCompilerClone[guid] : _guid2Resource[guid];
        }

        // Resource von der Festplatte einlesen (wenn vorhanden)
        if (Model.Instance.GetItemFromGuid(guid) is JVResourceItem resourceItem)
        {
            Resource resource = new(
                resourceItem.ItemPath,
                _projectItem,
                _jverIds,
                resourceItem.ResourceNamespace
            );

            resource.Read();

            _guid2Resource[resourceItem.Guid] = resource;
            _guid2ResourceCompilerClone[resourceItem.Guid] = resource.Clone() as Resource;
            _resourceNamespace2Guid[resourceItem.ResourceNamespace] = resourceItem.Guid;
            return isCompilerClone ? _guid2ResourceCompilerClone[resourceItem.Guid] : resource;
        }

        return null;
    }

    /// <summary>
    /// Succeeds only when the string contains exactly one "::" separator; the output references are
    /// untouched on failure. A null input makes Regex.Split throw, and an empty string yields one
    /// part and returns false.
    /// </summary>
    public bool SplitNamespaceIdString(
        string resourceNamespaceAndId,
        ref string resourceNamespace,
        ref string resourceId)
    {
        string[] temp = Regex.Split(resourceNamespaceAndId, "::");
        if (!temp.Length.Equals(2))
        {
            return false;
        }

        resourceNamespace = temp[0];
        resourceId = temp[1];
        return true;
    }

    public DataSet GetStandardResourcesDataSet(string activeLanguageName, bool isCompilerClone = false)
    {
        return GetResourcesDataSet(isCompilerClone, activeLanguageName);
    }

    /// <summary>
    /// Erzeugt das DataSet zur Anzeige von Resourcen: Spalten: Resource Namespace, Id, Datentyp, Maximale
    /// Laenge, erste Sprache, ... Beim dataTableResources man die Spalte ISRESOURCELANGUAGESUPPORTED
    /// (kann im DataGridView auch versteckt werden). Diese Spalte ist vom Typ bool. Sie ist true,
    /// wenn die Sprache auch geladen ist. Ist in diese Spalte der Wert false, ist die Sprache nicht
    /// geladen.
    /// </summary>
    private DataSet GetResourcesDataSet(bool isCompilerClone, string activeLanguageName = null)
    {
        bool onlyResourcesForLanguage = !string.IsNullOrEmpty(activeLanguageName);

        DataSet dataSet = new();
        DataTable dataTableResources = dataSet.Tables.Add(ResResourceManagement.TABLE_REOURCES);

        // Namespace
        DataColumn dataColumn = new(ResResourceManagement.NAMESPACE);
        dataTableResources.Columns.Add(dataColumn);

        dataTableResources.Columns.Add(ResXML.TYPE);
        DataColumn idColumn = dataTableResources.Columns.Add(ResXML.ID);
        dataTableResources.Columns.Add(ResXML.MAXLENGTH);

        List<ResourceLanguage> resourceLanguages = _projectItem.GetProjectLanguages();

        // Die Resource-Languages in Spalten aufnehmen
        if (onlyResourcesForLanguage)
        {
            // Nur für die aktuell eingestellte Sprache
            dataTableResources.Columns.Add(activeLanguageName).DefaultValue =
                ResResourceManagement.LANGUAGE_NOT_SUPPORTED;
        }
        else
        {
            // Alle konfigurierten Systemsprachen
            foreach (ResourceLanguage resourceLanguage in resourceLanguages)
            {
                dataTableResources.Columns.Add(resourceLanguage.Name).DefaultValue =
                    ResResourceManagement.LANGUAGE_NOT_SUPPORTED;
            }
        }

        // Flag, ob die Sprache geladen ist
        DataColumn isSupportedColumn =
            dataTableResources.Columns.Add(ResResourceManagement.COLUMN_LANGUAGE_SUPPORTED, typeof(bool));

        // Die Resource-Zeilen werden vom ersten bis zum letzten Resource-File
        // in das DataTable geschrieben
        foreach (string namespaceString in _resourceNamespace2Guid.Keys)
        {
            // Each namespace in the map is expected to have a resource in both dictionaries; the
            // snapshot dictionary is used when compiler output is being built.
            Resource resource = isCompilerClone
                ? _guid2ResourceCompilerClone[_resourceNamespace2Guid[namespaceString]]
                : _guid2Resource[_resourceNamespace2Guid[namespaceString]];

            // Box resources are skipped entirely and never appear in the table or in compiler
            // output.
            if (resource.ResourceFileType.Equals(ResourceFileType.Box))
            {
                continue;
            }

            // Flag, ob Resource in activeLanguageName vorhanden ist
            isSupportedColumn.DefaultValue = resource.IsLanguageSupported(activeLanguageName);
            // Setzt den Wert für die Spalte "Namespace"
            dataColumn.DefaultValue = namespaceString;

            // Bei Hardware Ressourcen nur die Texte für des aktuellen Display in das DataTable füllen
            if (resource.ResourceFileType.Equals(ResourceFileType.Hardware))
            {
                // Clone copies only the schema; the rows for the active display are then copied
                // in, so hardware texts for other displays are left out. This path requires an
                // active display.
                DataTable dtHardwareResource = resource.DataTableResources.Clone();
                string activeDisplayGuid = _projectItem.HardwareItem.DisplayListItem.ActiveDisplay.Guid.ToString();
                foreach (DataRow dataRow in resource.DataTableResources.Select(
                             string.Format("[{0}] = '{1}'",
                                 ResResourceManagement.DISPLAYGUID,
                                 activeDisplayGuid
                             )
                         ) 
                        )
                {
                    dtHardwareResource.Rows.Add(dataRow.ItemArray);
                }
                // MissingSchemaAction.Ignore drops source columns not in the table, such as
                // languages not selected, instead of adding them.
                dataTableResources.Merge(dtHardwareResource, true, MissingSchemaAction.Ignore);
            }
            else
            {
                dataTableResources.Merge(resource.DataTableResources, true, MissingSchemaAction.Ignore);
            }
        }

        // The key is set after merging so rows are combined by the merge rather than rejected;
        // namespace plus id must be unique across all resources at this point.
        dataTableResources.PrimaryKey = new[] { dataColumn, idColumn };
        // Marks all rows unchanged so consumers see no pending edits in the freshly built set.
        dataSet.AcceptChanges();

        return dataSet;
    }

    /// <summary>
    /// Collects the ISO languages named in a resource's language table, skipping deleted rows. A
    /// name unknown to the language manager triggers an update of user languages from the resource
    /// file and a second lookup; names still unknown are left out.
    /// </summary>
    public IsoLanguageCollection GetIsoLanguageCollectionForIsoLanguagesUsedInResources(Guid resourceGuid)
    {
        IsoLanguageCollection isoLanguageCollection = new();


        Resource resource = GetResource(resourceGuid);

        foreach (DataRow row in resource.DataTableLanguages.Rows)
        {
            if (row.RowState.Equals(DataRowState.Deleted))
            {
                continue;
            }

            IsoLanguage isoLanguage =
                _projectItem.IsoLanguagesManager.GetIsoLanguageByName(row.Field<string>(ResXML.NAME));
            if (isoLanguage == null)
            {
                /* 
                Falls die benutzerdefinierte Sprache nicht gefunden wird, könnte diese auch in den Resourcen
                vorhanden sein, aber nicht in den entsprechenden Listen-Dateien für Sprachen stehen.
                Dann müsste gesucht werden, ob die Sprache auch als Resource definiert ist
                ( steht dann auch im LanguageDataTable ) und diese dann in die User-Liste aufgenommen
                und in die Ergebnisliste aufgenommen werden.
                Hinweis: Kann auch als Feature im Resourceeditor implementiert werden
                         Funktion UpdateUserLanguagesFromResourceFile()
                         ist schon implementiert.
                 */
                UpdateUserLanguagesFromResourceFile(resource.FullFilePath);
            }

            isoLanguage =
                _projectItem.IsoLanguagesManager.GetIsoLanguageByName(row.Field<string>(ResXML.NAME));
            if (isoLanguage != null)
            {
                isoLanguageCollection.Add(isoLanguage);
            }
        }

        return isoLanguageCollection;
    }

    /// <summary>
    /// Checks a "namespace::id" string against the live resources; malformed strings and unknown
    /// namespaces give false.
    /// </summary>
    public bool ResourceIdExists(string resourceNamespaceAndId)
    {
        string resourceNamespace = string.Empty;
        string resourceId = string.Empty;
        if (!SplitNamespaceIdString(resourceNamespaceAndId, ref resourceNamespace, ref resourceId))
        {
            return false;
        }

        if (!_resourceNamespace2Guid.ContainsKey(resourceNamespace))
        {
            return false;
        }

        Resource resource = _guid2Resource[_resourceNamespace2Guid[resourceNamespace]];
        if (resource == null)
        {
            return false;
        }

        return resource.ResourceIdExists(resourceId);
    }

    /// <summary>
    /// Lists the file paths of all loaded resources plus the project path with the id-table
    /// extension, i.e. every file this manager writes.
    /// </summary>
    public List<string> GetResourceAndJverIdPaths()
    {
        var resourceFileNames = _guid2Resource.Values.Select(resource => resource.FullFilePath).ToList();
        resourceFileNames.Add(Path.ChangeExtension(_projectItem.ItemPath, ResFile.EXT_JFI));

        return resourceFileNames;
    }

    /// <summary>
    /// Forwards to the COM sink, which must be attached or this throws.
    /// </summary>
    public void PreallocateResourceIds(string resourceNamespace, bool isUndo)
    {
        ComSink.OnPreallocateResourceIds(resourceNamespace, isUndo);
    }

    public bool ResourceNamespaceExistInProject(string resourceNamespace)
    {
        return _resourceNamespace2Guid.ContainsKey(resourceNamespace);
    }

    /// <summary>
    /// Swaps the namespaces of two standard resources through a temporary name, since a direct
    /// rename would collide. With "A" and "B" the temporary name is "A_0_B", or "A_1_B" and so on
    /// if taken; then A becomes A_0_B, B becomes A, and A_0_B becomes B. Both must exist, differ
    /// and be of type Standard; errorMessage explains any refusal.
    /// </summary>
    public bool ExchangeResourceNamespaces(string namespace1, string namespace2, out string errorMessage)
    {
        errorMessage = string.Empty;
        if (namespace1 == namespace2)
        {
            errorMessage = ResResourceManagement.RESOURCENAMESPACES_ARE_EQUAL;
            return false;
        }

        if (!ResourceNamespaceExistInProject(namespace1))
        {
            errorMessage = string.Format(ResResourceManagement.RESOURCENAMESPACE_DOES_NOT_EXIST, namespace1);
            return false;
        }

        if (!ResourceNamespaceExistInProject(namespace2))
        {
            errorMessage = string.Format(ResResourceManagement.RESOURCENAMESPACE_DOES_NOT_EXIST, namespace2);
            return false;
        }

        ResourceFileType type = GetResourceFileType(namespace1);
        if (!type.Equals(ResourceFileType.Standard))
        {
            errorMessage = string.Format(ResResourceManagement.ONLY_STANDARDRESOURCES_SUPPORTED, namespace1, type);
            return false;
        }

        type = GetResourceFileType(namespace2);
        if (!type.Equals(ResourceFileType.Standard))
        {
            errorMessage = string.Format(ResResourceManagement.ONLY_STANDARDRESOURCES_SUPPORTED, namespace2, type);
            return false;
        }

        // Search pattern: {resourceNamespace}_{currentResourceIndex}_{resourceNamespace2}
        int currentResourceIndex = 0;
        string temporaryNamespace = string.Format(
            SwitchNamespaceFormatString,
            namespace1,
            currentResourceIndex,
            namespace2
            );
        while (ResourceNamespaceExistInProject(temporaryNamespace))
        {
            temporaryNamespace = string.Format(
                SwitchNamespaceFormatString,
                namespace1,
                ++currentResourceIndex,
                namespace2
                );
        }

        // The swap mode of the private rename skips validation, the sink and alarm-service
        // notifications and the id-table rename, so only the two index dictionaries and the
        // resource's own namespace change.
        RenameResourceNamespace(namespace1, temporaryNamespace, true);
        RenameResourceNamespace(namespace2, namespace1, true);
        RenameResourceNamespace(temporaryNamespace, namespace2, true);

        return true;
    }

    /// <summary>
    /// Public rename: fails if the old namespace is missing, the new one is taken, or the resource
    /// is not a standard resource.
    /// </summary>
    public bool RenameResourceNamespace(string oldResourceNamespace, string newResourceNamespace)
    {
        return RenameResourceNamespace(oldResourceNamespace, newResourceNamespace, false);
    }

    /// <summary>
    /// Moves a resource to a new namespace key. In normal mode it also notifies the COM sink,
    /// renames references in the alarm service file on STX JVER platforms, and renames namespace
    /// entries in the resource's id table; in swap mode those steps are skipped.
    /// </summary>
    private bool RenameResourceNamespace(
        string oldResourceNamespace,
        string newResourceNamespace,
        bool switchResourceNamespaces
        )
    {
        if (!switchResourceNamespaces)
        {
            // Alten Namen überprüfen
            if (!ResourceNamespaceExistInProject(oldResourceNamespace))
            {
                return false;
            }

            // Neuen Namen überprüfen
            if (ResourceNamespaceExistInProject(newResourceNamespace))
            {
                return false;
            }

            if (GetResourceFileType(oldResourceNamespace) != ResourceFileType.Standard)
            {
                return false;
            }
        }

        if (!switchResourceNamespaces)
        {
            // Notification happens before the dictionaries change, while the old namespace still
            // resolves.
            ComSink.OnRenameResourceNamespace(oldResourceNamespace, newResourceNamespace);

            if (PlatformIdentification.IsSTXJVERPlatform(_projectItem.Platform))
            {
                _projectItem.AlarmServiceFile.RenameResourceNamespace(oldResourceNamespace, newResourceNamespace);
            }
        }

        // Both entries are removed before re-adding so the old namespace key does not remain
        // mapped to the GUID.
        Guid guid = _resourceNamespace2Guid[oldResourceNamespace];
        Resource resource = _guid2Resource[guid];
        _guid2Resource.Remove(guid);
        _resourceNamespace2Guid.Remove(oldResourceNamespace);
        if (!switchResourceNamespaces)
        {
            resource.JverIds.RenameResourceNamespace(oldResourceNamespace, newResourceNamespace);
        }

        resource.ResourceNamespace = newResourceNamespace;
        _guid2Resource[guid] = resource;
        _resourceNamespace2Guid[newResourceNamespace] = guid;

        return true;
    }

    /// <summary>
    /// Unknown namespaces give Undefined, which the rename and swap checks treat as not Standard.
    /// </summary>
    public ResourceFileType GetResourceFileType(string resourceNamespace)
    {
        if (!_resourceNamespace2Guid.ContainsKey(resourceNamespace))
        {
            return ResourceFileType.Undefined;
        }

        return GetResourceFileType(_resourceNamespace2Guid[resourceNamespace]);
    }

    /// <summary>
    /// The display changes below do nothing when no hardware resource was read.
    /// </summary>
    public void AddDisplay(JVDisplayItem displayItem)
    {
        _hardwareResource?.AddDisplay(displayItem);
    }

    public void RenameDisplay(JVDisplayItem displayItem)
    {
        _hardwareResource?.RenameDisplay(displayItem);
    }

    public void RemoveDisplay(JVDisplayItem displayItem)
    {
        _hardwareResource?.RemoveDisplay(displayItem);
    }

    /// <summary>
    /// Delegates to the resource with this GUID, loading it from disk if needed; a GUID that is not
    /// a resource makes GetResource return null and this call throw.
    /// </summary>
    public bool ResourceImportFromCsv(Guid resourceGuid, string csvFullFilePath, out string importMessage)
    {
        return GetResource(resourceGuid).ResourceImportFromCsv(csvFullFilePath, out importMessage);
    }

    public bool ResourceExportToCsv(
        Guid resourceGuid,
        List<string> languesToExport,
        string csvFullFilePath,
        out string exportMessage
        )
    {
        return GetResource(resourceGuid).ResourceExportToCsv(languesToExport, csvFullFilePath, out exportMessage);
    }

    /// <summary>
    /// Looks up the runtime id in the live or snapshot id table; -1 means no table, as on non-JVER
    /// platforms.
    /// </summary>
    public int GetRuntimeId(string resourceNamespaceAndId, bool isCompilerClone)
    {
        if (isCompilerClone)
        {
            if (_jverIdsCompilerClone == null)
            {
                return -1;
            }
        }
        else
        {
            if (_jverIds == null)
            {
                return -1;
            }
        }

        return (isCompilerClone ? _jverIdsCompilerClone : _jverIds).GetRuntimeId(resourceNamespaceAndId);
    }

    /// <summary>
    /// Creates and reads the id table only on JVER platforms; an existing table is kept unless
    /// reload is true, so the many calls from ReadResource read the file once.
    /// </summary>
    private void InitializeJverIds(bool reload)
    {
        if (!PlatformIdentification.IsJVERPlatform(_projectItem.PlatformType))
        {
            return;
        }

        if (_jverIds != null && !reload)
        {
            return;
        }

        _jverIds = new JverIds(_projectItem);
        _jverIds.Read();
    }

    /// <summary>
    /// Assumes the chosen table exists, i.e. a JVER project whose resources were read.
    /// </summary>
    public DataTable GetJverIdsDataTable(bool isCompilerClone)
    {
        return isCompilerClone ? _jverIdsCompilerClone.DataTableJverIds : _jverIds.DataTableJverIds;
    }

    /// <summary>
    /// Drops id-table rows whose resource id no longer exists in any loaded resource.
    /// </summary>
    private void RemoveUnusedResourceIds()
    {
        if (_jverIds == null)
        {
            return;
        }

        // Alle Rows entfernen, die nicht mehr in den Resourcen gebraucht werden
        foreach (DataRow dataRow in _jverIds.DataTableJverIds.Rows
                     .Cast<DataRow>()
                     .Where(dataRow => !ResourceIdExists(dataRow.Field<string>(ResXML.RESOURCEID)))
                     .ToList()
                )
        {
            _jverIds.DataTableJverIds.Rows.Remove(dataRow);
        }
    }

    #region CacheForReferencedResourceIdsChanged

    /// <summary>
    /// Raised at the end of a complete RefreshCacheForReferencedResourceIds so listeners can
    /// re-read the referenced-id maps.
    /// </summary>
    public event EventHandler<EventArgs> CacheForReferencedResourceIdsChanged;

    private void FireCacheForReferencedResourceIdsChanged()
    {
        CacheForReferencedResourceIdsChanged?.Invoke(this, new EventArgs());
    }

    #endregion

    /// <summary>
    /// Disposes the resources and removes the temp folder before the base disposal; later calls
    /// return at once.
    /// </summary>
    public override void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        CleanUndoRedoData();
        _disposed = true;
        base.Dispose();
    }
}
