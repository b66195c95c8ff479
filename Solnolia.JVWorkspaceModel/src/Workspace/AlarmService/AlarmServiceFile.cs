/*
 * Keeps one alarm service file in memory and reads it from and writes it to XML at ItemPath
 * through an AlarmXmlDocument: a tree of categories and events under Root, a list of alarm
 * controls, modal and non-modal list properties, and a service object. Load parses the file, then
 * adds any alarm controls from the project's object pool that the list lacks, saving at once if
 * one was added. Modified combines the file's own flag with the flags of every child part. Setting
 * it to true marks the project, and setting it to false clears the children. Object pool added and
 * disposed events keep AlarmControls in step after loading or creation, and the resource helpers
 * walk both the tree and the control columns for ids of the form "namespace::name".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Diagnostics;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using System.Drawing;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Components.Extensions;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    [ComVisible(false)]
    public class AlarmServiceFile : JVFileItem
    {
        #region Properties

        /// <summary>
        /// Built with a reference to this file in the constructor. Load and Save both go through
        /// this one instance, while TraceAlarmFile serializes a separate, freshly built instance.
        /// </summary>
        private AlarmXmlDocument AlarmXmlDocument { get; set; }

        /// <summary>
        /// Root of the category and event tree. HasTrigger, EventsUsesDialogMode, the Modified
        /// getter and the resource helpers all query or walk it.
        /// </summary>
        public RootItem Root { get; private set; }

        public AlarmControlList AlarmControls { get; private set; }
        /// <summary>
        /// Stays null until CreateEventListControls runs, which is why the Modified getter and
        /// setter test it for null before use.
        /// </summary>
        public AlarmControlProperties ModalAlarmList { get; private set; }
        public AlarmControlProperties NonModalAlarmList { get; private set; }
        public AlarmService Service { get; private set; }

        private Size _eventInformationSize;

        /// <summary>
        /// Setting an equal size returns early, so only a real change marks the file modified. The
        /// constructor's assignment differs from the default 0x0 size, so it always passes through
        /// to Modified = true.
        /// </summary>
        public Size EventInformationSize
        {
            get { return _eventInformationSize; }

            set
            {
                if (_eventInformationSize == value)
                {
                    return;
                }

                _eventInformationSize = value;
                Modified = true;
            }
        }

        public bool HasTrigger
        {
            // Is true only when Root exists, has children, and a TriggerItem appears among its
            // descendants after SkipDefault is applied.
            get { return Root != null && Root.HasChildren() && Root.Descendants.SkipDefault().OfType<TriggerItem>().Any(); }
        }

        public bool HasAlarmControls
        {
            get { return AlarmControls != null && AlarmControls.Any(); }
        }

        /// <summary>
        /// Is true when any AlarmEventItem under Root, after SkipDefault, has exactly the given
        /// dialog mode; it is false when there is no root or no children.
        /// </summary>
        public bool EventsUsesDialogMode(AlarmServiceConstantValues.DialogMode dlgMode)
        {
            return Root != null && Root.HasChildren() && Root.Descendants.SkipDefault().OfType<AlarmEventItem>()
                .Any(ev => ev.DialogMode == dlgMode);
        }

        #endregion


        #region Constructor

        /// <summary>
        /// The file's own dirty flag. The Modified getter ORs it with the dirty flags of the child
        /// parts.
        /// </summary>
        private bool _modified = false;

        public AlarmServiceFile(JVItemBase parent, string sFilePath, XmlElement parentXmlNode,
            PlatformType Platform)
            : base(parent, sFilePath, parentXmlNode, WorkspaceItemType.Event)
        {
            
            // m_Project is assigned only when the parent is a JVProjectItem; with any other parent
            // it is not set here.
            if (parent is JVProjectItem)
                m_Project = (parent as JVProjectItem);
            AlarmXmlDocument = new AlarmXmlDocument(this);
            Root = new RootItem(this);

            // The listed platforms get a small 75x50 event information size, and every other
            // platform gets 320x240.
            if (Platform == PlatformType.Explorer || Platform == PlatformType.HTS || Platform==PlatformType.Socket|| Platform==PlatformType.HSystem|| Platform==PlatformType.HSystemPlus)
                EventInformationSize = new Size(75, 50);
            else
                EventInformationSize = new Size(320, 240);
            
            // Create the the AlarmControls with default values.
            AlarmControls = new AlarmControlList{AlarmServiceFile = this};
        }

        #endregion



        /// <summary>
        /// Both list properties copy the current EventInformationSize and are created with Modified
        /// false, so creating them does not by itself dirty the file. Calling this method again
        /// replaces both lists and the Service.
        /// </summary>
        public void CreateEventListControls()
        {
            // Create the the ModalEventList and the NonModalEventList with default values.
            ModalAlarmList = new AlarmControlProperties(this){Size = EventInformationSize, Modified = false};
            NonModalAlarmList = new AlarmControlProperties(this){Size = EventInformationSize, Modified = false};

            Service = new AlarmService(this);
        }

        public bool Modified
        {
            get
            {
                #region optimized prev state

                // A set own flag answers at once, without visiting the children.
                if (_modified) return true;

                #endregion


                // check wether any member of AlarmListOrEventListControl  has changed
                if (ModalAlarmList != null)
                {
                    if (ModalAlarmList.Modified)
                    {
                        return true;
                    }
                }

                if (NonModalAlarmList != null)
                {
                    if (NonModalAlarmList.Modified)
                    {
                        return true;
                    }
                }

                if (AlarmControls != null)
                {
                    if (AlarmControls.Modified)
                    {
                        return true;
                    }
                }

                if (Service != null)
                {
                    if (Service.Modified)
                    {
                        return true;
                    }
                }

                if (Root != null)
                {
                    // The root counts as dirty if it is modified itself or if at least one of its
                    // children is.
                    if (Root.Modified || Root.AtLeastOneChildModified)
                    {
                        return true;
                    }
                }

                // Is reached only when the own flag and every non-null child part are clean.
                return false;
            }

            set
            {
                // The own flag is stored first, whether the value is true or false.
                _modified = value;
                
                
                if (value) {
                    // While the project is loading, the project is not flagged and the view is not
                    // updated.
                    if (!Project.IsLoading) {
                        var alreadyModified = Project.IsModified;
                        Project.IsModified = true;
                        // The view update is sent only on the project's first change from clean to
                        // modified, so later edits do not repeat it.
                        if (!alreadyModified)
                            Model.Instance.UpdateItemView(this, Project, ViewUpdateHint.Modified);
                    }
                    
                }
                // if modified == false: set all children to not modified too
                else
                {
                    // Clearing the flag also clears every non-null child part, so that their own
                    // flags stop making the getter return true.
                    if (ModalAlarmList != null)
                    {
                        ModalAlarmList.Modified = false;
                    }

                    if (NonModalAlarmList != null)
                    {
                        NonModalAlarmList.Modified = false;
                    }

                    if (AlarmControls != null)
                    {
                        AlarmControls.Modified = false;
                    }

                    if (Service != null)
                    {
                        Service.Modified = false;
                    }

                    if (Root != null)
                    {
                        Root.Modified = false;
                    }
                }
            }
        }

        public void Load()
        {
            // A missing file skips reading, but the object pool reconciliation below still runs.
            if (File.Exists(ItemPath))
            {
                using (var fs = File.Open(ItemPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    try
                    {
                        OnReadFile(fs);
                    }
                    catch (Exception ex)
                    {
                        // An unreadable file is reported and left as it is: no repair save
                        // overwrites it.
                        Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot load {0} {1}", ItemPath, ex.Message));
                        // Returning here also skips the reconciliation and the save below.
                        return;
                    }
                }
            }
            if (this.Project == null || this.Project.ObjectPool == null) return;

            var wasRepaired = false;
            foreach (var alarmControl in this.Project.ObjectPool.GetAllAlarmControls())
            {
                var alarmControlItem = alarmControl as AlarmControlItem;
                if (alarmControlItem == null) continue;
                // A control is missing when Get finds no entry for it. Only a non-null result from
                // Add counts as a repair.
                if (AlarmControls.Get(alarmControlItem)==null)
                {
                    if(AlarmControls.Add(alarmControlItem)!=null)
                        wasRepaired = true;
                }
            }
            if (wasRepaired)
            {
                // Writes the repaired list straight back to disk, and a successful write resets
                // Modified to false.
                Save();
                Model.Instance.TraceEvent(JVTraceEventType.Information,0,"AlarmService was repaired and saved");
            }
        }

        private void OnReadFile(Stream fReader)
        {
            if (fReader == null)
            {
                return;
            }

            XmlReader xmlReader = null;
            try
            {

                // Connect to ObjectPool Added or Removed events
                ConnectToObjectPoolEvents();

                xmlReader = XmlReader.Create(fReader);
                AlarmXmlDocument.Load(xmlReader);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                // Rethrows so that Load's handler traces the failure and returns before
                // reconciliation.
                throw;
            }
            finally
            {
                // close the XmlReader
                if (xmlReader != null)
                {
                    // Only the reader is closed here; the underlying stream belongs to the using
                    // block in Load.
                    xmlReader.Close();
                }
            }
        }

        public void Save()
        {
            // When JetFileUtils reports the path as write-protected, nothing is written and the
            // modified state is kept.
            if (JetFileUtils.IsFileWriteProtected(ItemPath, true, false))
                return;
            
            // FileMode.Create truncates an existing file, so the saved document fully replaces the
            // old contents.
            using (var fs = new FileStream(ItemPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                OnWriteFile(fs, CreateXmlWriterSettings());
            }
        }

        private void OnWriteFile(Stream wReader, XmlWriterSettings settings)
        {
            // A null stream or null settings writes nothing and leaves Modified unchanged.
            if (wReader == null || settings == null)
            {
                return;
            }

            XmlWriter xmlWriter = null;
            try
            {
                xmlWriter = XmlWriter.Create(wReader, settings);
                AlarmXmlDocument.Save(xmlWriter);

                // Reached only after a successful write. On failure the exception is traced and
                // rethrown, and the item keeps its modified state.
                Modified = false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                throw;
            }
            finally
            {
                // close the XmlWriter
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
        }

        private static XmlWriterSettings CreateXmlWriterSettings()
        {
            // Because CloseOutput is false, closing the XmlWriter leaves the FileStream open, and
            // the caller's using block disposes of it.
            return new XmlWriterSettings() { Indent = true, CloseOutput = false };
        }

        public void CreateNewFile()
        {
            // Overwrites any file already at ItemPath with a fresh default document.
            using (var fs = new FileStream(ItemPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                OnCreateFile(fs, CreateXmlWriterSettings());
            }
            
            // Connect to ObjectPool Added or Removed events
            ConnectToObjectPoolEvents();
        }

        private void OnCreateFile(Stream fWriter, XmlWriterSettings settings)
        {
            // The order matters: categories are inserted first, then the file is flagged modified,
            // then the lists are created with their own flags clear. OnWriteFile then resets
            // Modified to false once the write succeeds.
            CreateDefaultCategories();
            Modified = true;
            CreateEventListControls();
            OnWriteFile(fWriter, settings);
        }

        /// <summary>
        /// Subscribes only when WaitUntilLoaded returns true. Otherwise no object pool events
        /// update AlarmControls.
        /// </summary>
        private void ConnectToObjectPoolEvents()
        {
            if (Project != null && Project.ObjectPool != null)
            {
                // wait until the ObjectPool is ready
                if (Project.ObjectPool.WaitUntilLoaded())
                {
                    Project.ObjectPool.ItemAdded += ObjectPoolItemAdded;
                    Project.ObjectPool.ItemDisposed += ObjectPoolItemDisposed;
                }
            }
        }

        private void ObjectPoolItemDisposed(ObjectPoolItem obj)
        {

            // Only AlarmControlItem disposals remove entries; other pool items are ignored.
            if (obj is AlarmControlItem)
            {
                AlarmControls.Remove(obj as AlarmControlItem);
            }
        }

        private void ObjectPoolItemAdded(ObjectPoolItem obj)
        {
            if (obj is AlarmControlItem)
            {
                // Mirrors the disposal handler, adding each new AlarmControlItem to the list.
                AlarmControls.Add(obj as AlarmControlItem);
            }
        }

        internal void TraceAlarmFile()
        {
            var strBuilder = new StringBuilder();
            var indentSize = 0;

            strBuilder.AppendLine("EventItems:".PadLeft(indentSize + "EventItems:".Length));
            indentSize += 2;

            // Serializes a new AlarmXmlDocument for this file into memory instead of using the
            // stored instance. The resulting XML is written to Trace between two marker lines.
            var doc = new AlarmXmlDocument(this);
            var stringWriter = new StringWriter();
            doc.Save(stringWriter);
            stringWriter.Flush();
            string xmlOutput = stringWriter.ToString();

            strBuilder.AppendLine(xmlOutput.PadLeft(indentSize));

            Trace.WriteLine("*****Alarm Items*****");
            Trace.Write(strBuilder.ToString());
            Trace.WriteLine("*****Alarm Items*****");
        }

        private void CreateDefaultCategories()
        {
            // Inserts the categories in the order Alarm, Warning, Information, with priority
            // values 1, 128 and 256.
            Root.InsertChild(new CategoryItem(this){Name = "Alarm", Priority = new Priority(){Prio = 1, Name = "Alarm Priority", Description = "Highest Priority for Alarms"}});
            Root.InsertChild(new CategoryItem(this){Name = "Warning", Priority = new Priority(){Prio = 128, Name = "Warning Priority", Description = "Highest Priority for Warnings"}});
            Root.InsertChild(new CategoryItem(this){Name = "Information", Priority = new Priority(){Prio = 256, Name = "Info Priority", Description = "Highest Priority for Informations"}});
        }

        /// <summary>
        /// Depth-first, pre-order flattening: each child is added before its own descendants. For
        /// Root &gt; Category &gt; Event, the list becomes [Category, Event]. A null list returns
        /// without adding anything.
        /// </summary>
        private void GetAllChildren(TreeCompositeBaseItem compositeItem,
             ref List<TreeBaseItem> allChildren)
        {
            if (allChildren == null)
            {
                return;
            }

            foreach (var child in compositeItem.Children)
            {
                allChildren.Add(child);


                var compositeChild = child as TreeCompositeBaseItem;
                if (compositeChild != null)
                {
                    GetAllChildren(compositeChild, ref allChildren);
                }
            }
        }

        /// <summary>
        /// returns a Dictionary of all resource ids referenced in the event descriptions of this file
        /// key: Resource Id, Value: null
        /// </summary>
        /// <returns>The dictionary of all referenced resource ids in this file.</returns>
        public Dictionary<string, ObjectPoolItem> GetReferencedResourceIdsInAlarmServiceFile()
        {
            // Dictionary<ResourceID, ObjectPoolItem>
            var uniqueResourceIds = new Dictionary<string, ObjectPoolItem>();

            #region Get all ResourceIds from the JvEventService

            // The whole tree is flattened first, so the loop below sees events at any depth.
            var allChildren = new List<TreeBaseItem>();
            GetAllChildren(Root, ref allChildren);

            foreach (var child in allChildren)
            {
                var eventItem = child as AlarmEventItem;
                if (eventItem == null || eventItem.Description == null)
                {
                    continue;
                }

                // Only descriptions whose value is a StringValue with nested dynamics can hold
                // resource references, so all other descriptions are skipped.
                var stringValue = eventItem.Description.Value as ValueItems.StringValue;
                if (stringValue == null || !stringValue.HasNestedDynamics)
                {
                    continue;
                }

                foreach (KeyValuePair<uint, ValueItems.ValueItem> keyValuePair in stringValue.EnumerableNestedDynamics())
                {
                    var readResourceValue = keyValuePair.Value as ValueItems.ResourceValue;
                    if (readResourceValue == null)
                    {
                        continue;
                    }

                    // Resource-Property
                    var strValue = readResourceValue.Value as string;
                    if (strValue != null)
                    {
                        // The dictionary is used as a set: repeated ids are added once, and every
                        // value is null.
                        if (!uniqueResourceIds.ContainsKey(strValue))
                        {
                            uniqueResourceIds.Add(strValue, null);
                        }
                    }
                }
            }

            #endregion Get all ResourceIds from the JvEventService


            return uniqueResourceIds;
        }

        /// <summary>
        /// Adds to the dictionary the caller passes in, which must not be null. Each ResourceValue
        /// column header with a string value maps to its control's ObjectPoolObject. If the same id
        /// appears in two columns of one control, that control is listed twice under the id.
        /// </summary>
        public void GetResourceIdsInAlarmControls(ref Dictionary<string, List<ObjectPoolItem>> dictionaryResourceIdToObjectPoolItem)
        {
            foreach (AlarmControlProperties eventList in AlarmControls)
            {
                foreach (AlarmControlColumn column in eventList.Columns)
                {
                    if (column.Header != null)
                    {
                        var readResourceValue = column.Header as ValueItems.ResourceValue;
                        if (readResourceValue != null)
                        {
                            // Resource-Property
                            var strValue = readResourceValue.Value as string;
                            if (strValue != null)
                            {
                                List<ObjectPoolItem> resourceList;
                                if (dictionaryResourceIdToObjectPoolItem.TryGetValue(strValue, out resourceList))
                                {
                                    resourceList.Add(eventList.ObjectPoolObject);
                                }
                                else
                                {
                                    resourceList = new List<ObjectPoolItem> { eventList.ObjectPoolObject };
                                    dictionaryResourceIdToObjectPoolItem.Add(strValue, resourceList);
                                }
                            }
                        }
                    }
                }
            }
        }


        public void RenameResourceNamespace(string oldResourceNamespace, string newResourceNamespace)
        {
            // The event descriptions in the tree are renamed first, then the control column
            // headers.
            RenameResourceNamespaceInAlarmServiceFile(oldResourceNamespace, newResourceNamespace);
            RenameResourceNamespaceInAlarmControls(oldResourceNamespace, newResourceNamespace);
        }

        private void RenameResourceNamespaceInAlarmServiceFile(string oldResourceNamespace, string newResourceNamespace)
        {
            var allChildren = new List<TreeBaseItem>();
            GetAllChildren(Root, ref allChildren);

            foreach (var child in allChildren)
            {
                var eventItem = child as AlarmEventItem;
                if (eventItem == null || eventItem.Description == null) continue;
                var stringValue = eventItem.Description.Value as ValueItems.StringValue;
                if (stringValue == null || !stringValue.HasNestedDynamics)
                {
                    continue;
                }

                foreach (KeyValuePair<uint, ValueItems.ValueItem> keyValuePair in stringValue.EnumerableNestedDynamics())
                {
                    var readResourceValue = keyValuePair.Value as ValueItems.ResourceValue;
                    if (readResourceValue == null)
                    {
                        continue;
                    }

                    // ResourceValue
                    var strValue = readResourceValue.Value as string;
                    if (strValue != null)
                    {
                        // Splitting "Old::Text" gives ["Old", "Text"]. If oldResourceNamespace is
                        // "Old", Id becomes "New::Text"; any other namespace is left unchanged.
                        // The new value is written to Id, although the comparison reads Value.
                        string[] split = strValue.Split(new[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                        if (oldResourceNamespace.Equals(split[0]))
                        {
                            readResourceValue.Id = string.Format("{0}::{1}", newResourceNamespace, split[1]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies the same namespace rewrite as the tree version, but to ResourceValue headers in
        /// every alarm control's columns.
        /// </summary>
        private void RenameResourceNamespaceInAlarmControls(string oldResourceNamespace, string newResourceNamespace)
        {
            foreach (AlarmControlProperties eventList in AlarmControls)
            {
                foreach (AlarmControlColumn column in eventList.Columns)
                {
                    if (column.Header != null)
                    {
                        var readResourceValue = column.Header as ValueItems.ResourceValue;
                        if (readResourceValue != null)
                        {
                            // ResourceValue
                            var strValue = readResourceValue.Value as string;
                            if (strValue != null)
                            {
                                // For example, "Old::Header" with old namespace "Old" and new
                                // namespace "New" sets the header Id to "New::Header".
                                string[] split = strValue.Split(new[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                                if (oldResourceNamespace.Equals(split[0]))
                                {
                                    readResourceValue.Id = string.Format("{0}::{1}", newResourceNamespace, split[1]);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
