/*
 * Builds the alarm service XML file for a project from its alarm workspace, then saves it in the
 * project folder and copies it to the output folder. One static instance holds the XML document,
 * references to its section elements and lookup maps, all of which are shared across calls.
 * Compile resets this state and fills the EventData, EventService and EventClient sections in a
 * fixed order. CreateAlarmDlgControls can then add modal and nonmodal dialog lists to the client
 * section, and Save writes the file. Values, triggers, categories and events are each written once
 * and referenced elsewhere by numeric Id attributes, while tag and variable ids met on the way are
 * gathered in static active lists.
 */
namespace Solnolia.JVERCompilerDotNet.Items.AlarmServiceCompiler
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using Solnolia.Common.Components.CommunicationService;
    using Solnolia.Common.Components.Extensions;
    using Solnolia.Common.Contracts;
    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.Extensions;
    using Solnolia.Common.Contracts.FileUtils;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.Common.JetViewSystem.Platforms;
    using Solnolia.JVERCompilerDotNet.Items.Objects;
    using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
    using Solnolia.JVERCompilerDotNet.Singletons;
    using Solnolia.JVWorkspaceModel;
    using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
    using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
    using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;
    using Solnolia.JVWorkspaceModel.Workspace.Project;
    using ValueType = Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems.ValueType;

    #region AlarmEventXmlParser
    /// <summary>
    /// The only instance is EventServiceParser, because the constructor is private. Every public
    /// entry point is static and works on that instance, so two compile runs at the same time would
    /// share the same document and maps.
    /// </summary>
    internal class AlarmEventXmlParser
    {
        #region Constants
        /// <summary>
        /// Selects how GetIdFromSource turns an attribute string into a runtime id. Only String,
        /// Resource and TagItem can produce an id; TagGroup, TagHardware and TagService always give
        /// -1.
        /// </summary>
        private enum IdProvider
        {
            String = 1,
            Resource,
            TagItem,
            TagGroup,
            TagHardware,
            TagService,
        }

        /// <summary>
        /// Thrown inside the filter lambdas of ParseEventFilterItems when a filter entry has no
        /// matching workspace item. It unwinds the whole nested walk at once and is handled by the
        /// first catch clause there, before the broader ApplicationException handler.
        /// </summary>
        private class InvalidAlarmFilterObjectException : ApplicationException
        {
        }

        /// <summary>
        /// Carries one category, event and trigger triple from CreateEventDataXml into
        /// ParseCategory, ParseEvent and ParseTrigger, so the three steps work on the same items.
        /// </summary>
        private class EventParserContext
        {
            public CategoryItem Category { get; set; }
            public AlarmEventItem Event { get; set; }
            public TriggerItem Trigger { get; set; }
        }

        /// <summary>
        /// The static constructor sets its switch to Verbose, so every event level written through
        /// Trace passes the switch.
        /// </summary>
        internal static readonly TraceSource Tracer = new TraceSource("AlarmServiceCompiler");
        /// <summary>
        /// Tag ids referenced by alarm values. AddToActiveTagList adds each id once, using a linear
        /// Contains check, and Compile empties the list at the start of every run.
        /// </summary>
        private static readonly List<int> _activeTags = new List<int>();
        /// <summary>
        /// Variable object ids referenced by alarm values, stored as int; filled by
        /// AddToActiveVariableList and emptied by Compile.
        /// </summary>
        private static readonly List<int> _activeVariables = new List<int>();

        /// <summary>
        /// Created during static initialization. Its constructor only allocates the empty temporary
        /// maps, so Clear can always call Clear on them.
        /// </summary>
        public static readonly AlarmEventXmlParser EventServiceParser = new AlarmEventXmlParser();

        /// <summary>
        /// The same file name is used for the file written in the project path and for its copy in
        /// the output path.
        /// </summary>
        private const string XmlFileName = "AlarmService.xml";
        private const string BinaryFileName = "AlarmService.bin";
        private const string XmlEventHandlingElementName = "EventHandling";
        private const string XmlNameAttributeName = "Name";
        private const string XmlTextAttributeName = "Text";
        private const string XmlIdAttributeName = "Id";
        private const string XmlValueAttributeName = "Value";
        private const string XmlTypeAttributeName = "Type";

        /// <summary>
        /// These dialog attributes are written onto the EventClient element by
        /// ParseAlarmDlgControls: the object ids and sizes of the two dialog lists, plus the event
        /// information dialog size.
        /// </summary>
        private const string XmlAttributeModalDialogId = "ModalId";
        private const string XmlAttributeNonModalDialogId = "NonmodalId";
        private const string XmlAttributeModalDialogSize = "ModalSize";
        private const string XmlAttributeNonModalDialogSize = "NonmodalSize";
        private const string XmlAttributeEventInfoDialogSize = "EventDlgSize";

        private const string XmlProductVersionAttributeName = "ProductVersion";
        private const string XmlPlatformAttributeName = "Platform";

        private const string XmlEventClientRootElementName = "EventClient";
        private const string XmlEventDataRootElementName = "EventData";

        private const string XmlEventParameterList = "EventParameterList";
        private const string XmlEventParameter = "EventParameter";

        private const string XmlValueListElementName = "ValueList";
        private const string XmlPriorityListElementName = "PriorityList";
        private const string XmlPriorityElementName = "Priority";
        private const string XmlCategoryListElementName = "CategoryList";
        /// <summary>
        /// Appended to a type name to form reference element names. For example, CreateFilterNode
        /// writes an element named ItemTypeName + "Ref", and ParsePriority names its element after
        /// the priority's runtime type name followed by "Ref".
        /// </summary>
        private const string XmlReferenceElementName = "Ref";

        private const string XmlTriggerListElementName = "TriggerList";
        /// <summary>
        /// Element placed under an event element. Its Id equals the Id attribute of one element in
        /// the TriggerList.
        /// </summary>
        private const string XmlTriggerReferenceElementName = "TriggerRef";
        #endregion

        #region Members

        // The whole Alarmxml file.
        private XmlDocument _eventXmlDoc;

        // Refers to the root elemente of the Service section in the Alarmxml file.
        private XmlElement _eventServiceRootElement;

        // Refers to the root elemente of the Client section in the Alarmxml file.
        private XmlElement _eventClientRootElement;

        // Refers to the root elemente of the Data section in the Alarmxml file.
        private XmlElement _eventDataRootElement;

        // Refers to the value item list of the Data section in the Alarmxml file.
        private XmlElement _eventServiceValueItemsListElement;

        // Refers to the priority list element section in the Alarmxml file.
        private XmlElement _eventServicePriorityListElement;

        // Refers to the trigger list element section in the Alarmxml file.
        private XmlElement _eventServiceTriggerListElement;

        // Refers to the category element section in the Alarmxml file.
        private XmlElement _eventServiceCategoryListElement;

        // The source object
        private AlarmServiceFile _eventFile;

        /// <summary>
        /// Path of the most recent event whose Description element was rewritten in
        /// CreateEventNode. Value, trigger and variable checks only use it as context in their log
        /// messages, so for a trigger it names whichever event last had a description.
        /// </summary>
        private static string _descritionPath;
        #endregion

        /// <summary>
        /// Returns the list object itself rather than a copy. Callers therefore see later
        /// additions, and they also see it emptied at the next Compile.
        /// </summary>
        internal static List<int> ActiveTags { get { return _activeTags; } }
        internal static List<int> ActiveVariables { get { return _activeVariables; } }

        static AlarmEventXmlParser()
        {
            // Verbose lets information and warning messages through, as well as errors.
            Tracer.Switch.Level = SourceLevels.Verbose;
        }

        private static void Trace(TraceEventType evType, string text)
        {
            // Uses event id 12 and prefixes the current thread's name. An unnamed thread has a
            // null name, which string concatenation turns into an empty prefix before " - ".
            Tracer.TraceEvent(evType, 12, System.Threading.Thread.CurrentThread.Name + " - " + text);
        }

        /// <summary>
        /// Gate used by CreateAlarmDlgControls, Compile and Save. It returns true only when the
        /// alarm service file exists and has at least one trigger or at least one alarm control.
        /// Reading AlarmService here can block until the project is found in the model.
        /// </summary>
        private static bool EnableEventCompiling()
        {
            if (EventServiceParser.AlarmService == null)
            {
                Trace(TraceEventType.Error, "EventServiceParser.AlarmService == Null");
                return false;
            }

            if (EventServiceParser.AlarmService.HasTrigger)
            {
                Trace(TraceEventType.Information, "Alarm has triggers, Compiler started");
                return true;
            }

            if (EventServiceParser.AlarmService.HasAlarmControls)
            {
                Trace(TraceEventType.Information, "Alarm has AlarmControls, Compiler started");
                return true;
            }

            Trace(TraceEventType.Information, "No Trigger added");
            
            return false;
        }

        /// <summary>
        /// Creates all referenced dialog controls.
        /// </summary>
        /// <param name="lastUsedObjectId">The last used object ID in projectware objects (X-pec objects)</param>
        /// <param name="doc">EventServices Xml document to use</param>
        /// <returns>IEnumerable list of all available AlarmDialogControls</returns>
        internal static IEnumerable<AlarmDialogControl> CreateAlarmDlgControls(uint lastUsedObjectId, XmlDocument doc)
        {
            if (EnableEventCompiling() == false)
                yield break;

            if (doc == null)
                yield break;

            // Each control yielded by the instance method is traced by name before it is passed on
            // to the caller.
            foreach (AlarmDialogControl p in EventServiceParser.ParseAlarmDlgControls(lastUsedObjectId, doc))
            {
                Trace(TraceEventType.Information, "AlarmControl (" + p.Name + ") created!");
                yield return p;
            }
        }

        internal static void AddToActiveTagList(int nTagId)
        {
            // Duplicates are skipped, so each tag id appears at most once, in the order it was
            // first seen.
            if (!_activeTags.Contains(nTagId))
                _activeTags.Add(nTagId);
        }

        internal static void AddToActiveVariableList(uint nVarId)
        {
            // The uint id is stored as int. In the default unchecked context, ids above 2147483647
            // wrap to negative values; for example, 4294967295 is stored and searched as -1.
            if (!_activeVariables.Contains((int) nVarId))
                _activeVariables.Add((int) nVarId);
        }

        internal static void Compile(PlatformType platformType)
        {
            // The static lists are cleared before the gate is checked. A run that ends up
            // exporting nothing therefore still leaves both lists empty.
            _activeTags.Clear();
            _activeVariables.Clear();

            // Drops the cached alarm service file as well as all document references and maps, so
            // the next AlarmService access fetches the file from the model again.
            EventServiceParser.Clear();

            if (EnableEventCompiling())
            {
                // Parses the event client tags out of the workspace to an xml document
                EventServiceParser.CreateEventServiceXmlFile(platformType);
            }
        }

        internal static void Save()
        {
            if (EnableEventCompiling())
            {
                // SaveXml returns the path it wrote, or an empty string when the path is blank or
                // the file is write protected.
                string saveXml = EventServiceParser.SaveXml(Path.Combine(Compiler.This.ProjectMgr.ProjectPath, XmlFileName));

                // No error on renameing is tolerated
                if (String.IsNullOrWhiteSpace(saveXml) || (File.Exists(saveXml) == false))
                {
                    Trace(TraceEventType.Error, "Cannot create Alarm Service file!");
                }
                else
                {
                    // The third argument overwrites any copy left in the output folder by an
                    // earlier run.
                    File.Copy(saveXml, Path.Combine(Compiler.This.ProjectMgr.OutputPath, XmlFileName), true);
                }
            }
        }

        private AlarmEventXmlParser()
        {
            InitEventXmlTempMembers();
        }

        /// <summary>
        /// Creates all referenced dialog controls.
        /// </summary>
        /// <param name="lastUsedObjectId"></param>
        /// <param name="doc">EventServices Xml document to use</param>
        /// <returns>IEnumerable list of all available AlarmDialogControls</returns>
        private IEnumerable<AlarmDialogControl> ParseAlarmDlgControls(uint lastUsedObjectId, XmlDocument doc)
        {
            if (AlarmService == null)
            {
                yield break;
            }

            // The client root exists only after Compile has built the document, so enumerating
            // before Compile yields nothing.
            if (_eventClientRootElement == null)
            {
                yield break;
            }

            if (_eventClientRootElement.OwnerDocument == null)
            {
                yield break;
            }

            if (AlarmService.EventsUsesDialogMode(AlarmServiceConstantValues.DialogMode.AlarmServiceToolModal) && (AlarmService.ModalAlarmList != null))
            {
                // Pre-increment gives the first free id. With lastUsedObjectId 100, the modal list
                // gets 101 and the nonmodal list 102; if the modal mode is unused, the nonmodal
                // list gets 101.
                uint currentObjId = ++lastUsedObjectId;
                XmlElement alarmDialogDefinition = AlarmService.ModalAlarmList.CreateAlarmControlObjectXml(doc, currentObjId);
                if (alarmDialogDefinition != null)
                {
                    yield return new AlarmDialogControl(alarmDialogDefinition);
                }

                // This returns the list element appended under EventClient. Its Id is then set to
                // the same object id, which ties the client description to the yielded control.
                alarmDialogDefinition = ParseEventControl(AlarmService.ModalAlarmList) as XmlElement;
                if (alarmDialogDefinition != null)
                {
                    alarmDialogDefinition.SetAttribute(XmlIdAttributeName, currentObjId.ToString(CultureInfo.InvariantCulture));
                }

                // CreateNewAttribute appends through the attribute collection, which replaces an
                // attribute of the same name. Enumerating a second time therefore overwrites these
                // values rather than duplicating them.
                CreateNewAttribute(_eventClientRootElement, XmlAttributeModalDialogId, currentObjId.ToString(CultureInfo.InvariantCulture));
                // Size is written as "width,height"; for example, a 640 by 480 list gives
                // "640,480".
                CreateNewAttribute(_eventClientRootElement, XmlAttributeModalDialogSize, String.Format("{0},{1}", AlarmService.ModalAlarmList.Size.Width, AlarmService.ModalAlarmList.Size.Height));
            }
            else if (AlarmService.ModalAlarmList != null)
            {
                // ObjectPoolId is reset to 0 when the list exists but its mode is not used.
                // ParseEventFilterItems reports that id in its filter error log.
                AlarmService.ModalAlarmList.ObjectPoolId = 0;
            }

            if (AlarmService.EventsUsesDialogMode(AlarmServiceConstantValues.DialogMode.AlarmServiceToolNonmodal) && (AlarmService.NonModalAlarmList != null))
            {
                uint currentObjId = ++lastUsedObjectId;
                XmlElement alarmDialogDefinition = AlarmService.NonModalAlarmList.CreateAlarmControlObjectXml(doc, currentObjId);
                if (alarmDialogDefinition != null)
                {
                    // Here the Id is also set on the object definition before it is wrapped in the
                    // control.
                    alarmDialogDefinition.SetAttribute(XmlIdAttributeName, currentObjId.ToString(CultureInfo.InvariantCulture));
                    yield return new AlarmDialogControl(alarmDialogDefinition);
                }

                alarmDialogDefinition = ParseEventControl(AlarmService.NonModalAlarmList) as XmlElement;
                if (alarmDialogDefinition != null)
                {
                    alarmDialogDefinition.SetAttribute(XmlIdAttributeName, currentObjId.ToString(CultureInfo.InvariantCulture));
                }

                CreateNewAttribute(_eventClientRootElement, XmlAttributeNonModalDialogId, currentObjId.ToString(CultureInfo.InvariantCulture));
                CreateNewAttribute(_eventClientRootElement, XmlAttributeNonModalDialogSize, String.Format("{0},{1}", AlarmService.NonModalAlarmList.Size.Width, AlarmService.NonModalAlarmList.Size.Height));
            }
            else if (AlarmService.NonModalAlarmList != null)
            {
                AlarmService.NonModalAlarmList.ObjectPoolId = 0;
            }

            // Written whether or not any dialog list was used, but only if the caller enumerates
            // every element of the sequence.
            CreateNewAttribute(_eventClientRootElement, XmlAttributeEventInfoDialogSize, String.Format("{0},{1}", AlarmService.EventInformationSize.Width, AlarmService.EventInformationSize.Height));
        }

        // Accesses the source object
        private AlarmServiceFile AlarmService
        {
            get
            {
                // The file is looked up once and cached until Clear. The loop retries every
                // millisecond until the model knows the project's Guid, and StopOnAbortionRequest
                // is checked on each round, so an abort request can end the wait.
                if (_eventFile == null)
                {
                    JVProjectItem jvProj = null;

                    while (jvProj == null)
                    {
                        jvProj = Model.Instance.GetProjectFromGuid(Compiler.This.ProjectGuid);
                        System.Threading.Thread.Sleep(1);
                        Compiler.This.StopOnAbortionRequest();
                    }

                    _eventFile = jvProj.AlarmServiceFile;
                }

                return _eventFile;
            }
        }

        public int FontGeneralObjectId
        {
            get
            {
                // Returns -1 when no general font is set; otherwise the font's uint ObjectId cast
                // to int.
                return AlarmService.Service.FontGeneral != null ? (int)AlarmService.Service.FontGeneral.ObjectId : -1;
            }
        }

        public int FontColumnHeaderObjectId
        {
            get
            {
                // Returns -1 when no column header font is set, using the same cast as
                // FontGeneralObjectId.
                return AlarmService.Service.FontColumnHeader != null ? (int)AlarmService.Service.FontColumnHeader.ObjectId : -1;
            }
        }

        // Formats the AlarmService.xml output file and saves it.
        private string SaveXml(string filePath)
        {
            // A write-protected target is treated the same as a blank path: nothing is written,
            // and the empty return value makes Save log an error.
            if (String.IsNullOrWhiteSpace(filePath) || JetFileUtils.IsFileWriteProtected(filePath, true, false))
            {
                Trace(TraceEventType.Critical, "Empty AlarmService.Xml TargetFilePath!");
                return String.Empty;
            }

            // Writes the whole document built by the last Compile run in formatted form.
            XmlUtils.SaveFormatted(_eventXmlDoc, filePath);

            return filePath;
        }

        /// <summary>
        /// Creates the AlarmService.xml based on the settings in the AlarmService workspace
        /// </summary>
        private void CreateEventServiceXmlFile(PlatformType platformType)
        {
            // Without the workspace root there is nothing to export, and the document from Clear
            // stays null.
            if ((AlarmService == null) || (AlarmService.Root == null))
                return;

            try
            {
                // This sorts the workspace widget before the export
                AlarmService.Root.Sort(true);

                // Fill TreeList into the Xml structure
                CreateEmptyAlarmxmlfile(platformType);

                /*#################################################################################
                 * ATTENTION! don't change this method call order. In other words, there are
                 *  dependencies within the Xml!
                 *##################################################################################
                */
                CreateEventServiceXml();
                // The data step must run after the service step, because value Ids are assigned in
                // creation order and the service step already creates values for the logger column
                // headers. It must also run before the client step, which looks up category and
                // event Ids in GuidMap and trigger Ids in TriggerMap to build filter references.
                CreateEventDataXml(AlarmService.Root);
                CreateEventClientXml(AlarmService.AlarmControls);
            }
            catch (Exception eException)
            {
                // Any exception stops the export where it happened, so the document can be left
                // partly filled. The exception is traced and logged as error event 3406.
                Trace(TraceEventType.Error, "Cannot add AlarmServiceFile to Project: " + AlarmService.Project.ItemPath + Environment.NewLine + eException);
                ErrorLogger.Log(3406);
            }
        }

        private void Clear()
        {
            // Setting the cached file to null makes the next AlarmService access fetch a fresh
            // file from the model.
            _eventFile = null;

            _eventXmlDoc = null;
            _eventServiceRootElement = null;
            _eventClientRootElement = null;
            _eventDataRootElement = null;
            _eventServiceValueItemsListElement = null;
            _eventServiceTriggerListElement = null;
            _eventServiceCategoryListElement = null;
            _eventServicePriorityListElement = null;

            // The maps are emptied rather than recreated, so they keep the comparers set in
            // InitEventXmlTempMembers.
            ClearEventXmlTempMembers();
        }

        /// <summary>
        /// Creates an Xml document to hold the Event services data.
        /// </summary>
        private void CreateEmptyAlarmxmlfile(PlatformType platformType)
        {

            // Resulting layout: an XML declaration, then an EventHandling root with ProductVersion
            // and Platform attributes, whose children are EventData, EventService and EventClient
            // in that order. EventData in turn holds EventParameterList, ValueList, TriggerList,
            // PriorityList and CategoryList in that order.
            _eventXmlDoc = new XmlDocument();
            _eventXmlDoc.AppendChild(_eventXmlDoc.CreateXmlDeclaration("1.0", null, null));

            // Create EventService root element
            XmlElement alarmServiceRootElement = _eventXmlDoc.CreateElement(XmlEventHandlingElementName);

            // The ProductVersion value is a fixed literal; the Platform value comes from the
            // project manager and is formatted invariantly.
            alarmServiceRootElement.SetAttribute(XmlProductVersionAttributeName, "5.7.2.7013");
            alarmServiceRootElement.SetAttribute(XmlPlatformAttributeName, Compiler.This.ProjectMgr.PlatformID.ToString(CultureInfo.InvariantCulture));

            // The EventService section
            _eventDataRootElement = alarmServiceRootElement.AppendChild(_eventXmlDoc.CreateElement(XmlEventDataRootElementName)) as XmlElement;

            // The Service section
            _eventServiceRootElement = alarmServiceRootElement.AppendChild(_eventXmlDoc.CreateElement("EventService")) as XmlElement;

            // The Client section
            _eventClientRootElement = alarmServiceRootElement.AppendChild(_eventXmlDoc.CreateElement(XmlEventClientRootElementName)) as XmlElement;

            if (_eventDataRootElement != null)
            {
                // Called before the four list elements are appended, so EventParameterList becomes
                // the first child of EventData.
                AddEventParameterList(platformType);
                _eventServiceValueItemsListElement = _eventDataRootElement.AppendChild(_eventXmlDoc.CreateElement(XmlValueListElementName)) as XmlElement;
                _eventServiceTriggerListElement = _eventDataRootElement.AppendChild(_eventXmlDoc.CreateElement(XmlTriggerListElementName)) as XmlElement;
                _eventServicePriorityListElement = _eventDataRootElement.AppendChild(_eventXmlDoc.CreateElement(XmlPriorityListElementName)) as XmlElement;
                _eventServiceCategoryListElement = _eventDataRootElement.AppendChild(_eventXmlDoc.CreateElement(XmlCategoryListElementName)) as XmlElement;
            }

            // add the built XML tree to the document as its first child
            _eventXmlDoc.AppendChild(alarmServiceRootElement);
        }

        /// <summary>
        /// The EventParameter list contains all known parameter names by the runtime.
        /// </summary>
        private void AddEventParameterList(PlatformType platformType)
        {
            // Each parameter becomes an EventParameter element whose Name attribute holds the
            // string runtime id of the parameter name, not the name text.
            XmlElement eventParamListEl = _eventDataRootElement.AppendChild(_eventXmlDoc.CreateElement(XmlEventParameterList)) as XmlElement;

            if (eventParamListEl == null)
                return;
                                
            // The platform template supplies a comma-separated list of parameter names for the
            // alarm service event id.
            var eventParams = JVPlatformMgr.GetPlatformTemplate(platformType).GetEventParameter(JVPlatformMgr.AlarmServiceEventID);

            foreach (string eventParam in eventParams.Split(','))
            {
                // Names are trimmed and lowercased, and empty entries are skipped. For example, "
                // Time, Text ,," yields two elements, for "time" and "text".
                string paramName = eventParam.Trim().ToLower();
                if (String.IsNullOrEmpty(paramName) == false)
                {
                    CreateNewAttribute(
                        eventParamListEl.AppendChild(_eventXmlDoc.CreateElement(XmlEventParameter)),
                        XmlNameAttributeName, StringMgr.GetRID(paramName, 0).ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Parses the AlarmService workspace into an Xml tree representation
        /// </summary>
        private void CreateEventServiceXml()
        {
            // Requires CreateEmptyAlarmxmlfile to have run; otherwise the service section is
            // skipped.
            if (_eventServiceRootElement == null)
                return;

            AlarmService.Service.ToXml(_eventServiceRootElement);
            // The logger control is serialized along with the other service settings, so its
            // element is found here by the name the logger properties report.
            XmlNode loggerNode = _eventServiceRootElement.SelectSingleNode("child::" + AlarmService.Service.LogAlarmProperties.XmlElementName);

            // remove existing LoggerCtrl element from Serviceelement node. Will later be added to the Client element as ctrl.
            if (loggerNode != null)
            {
                _eventServiceRootElement.RemoveChild(loggerNode);
            }
            // Rebuilds the logger list through the common control path. Passing false for both
            // flags makes AddHeaderValues write no Width and no HAlign attribute on its columns,
            // whereas client lists pass true and get both.
            CreateEventControlListElement(_eventServiceRootElement, AlarmService.Service.LogAlarmProperties, false, false);
        }

        /// <summary>
        /// Replaces Link for PriorityDescription with index of Value.
        /// </summary>
        /// <param name="prioNode">PriorityNode. Ie. <Warning Description...>.</param>
        private void ReplaceDescriptionsInPriority(XmlNode prioNode)
        {
            if (prioNode == null) return;

            // Only the first Description found anywhere below the priority node is converted.
            XmlNode descrNode = prioNode.SelectSingleNode("descendant::Description");
            ReplaceDescriptionWithValue(descrNode);
        }

        private void ReplaceDescriptionWithValue(XmlNode descrNode)
        {
            // if Priority doesn't contain a Description
            if (descrNode == null) return;

            // An empty Description is left as it is; a text is swapped with a reference to a value.
            if (String.IsNullOrWhiteSpace(descrNode.InnerText))
                return;

            // The text is wrapped in a new StringValue bound to the current project. It is then
            // written to the ValueList like any other value.
            StringValue descrVal = new StringValue(Model.Instance.GetProjectFromGuid(Compiler.This.ProjectMgr.GuidProject)) { Text = descrNode.InnerText };

            // Remove inner text and adds a reference to value section
            descrNode.RemoveAll();

            // First add value, then the reference. Try to keep indices in order.
            CreateValueReference(descrVal, descrNode as XmlElement);
        }

        #region ATTRIBUTE/RID PROVIDERS
        private static int GetIdFromSource(IdProvider idSource, string value)
        {
            // Empty input and every case without a result return -1, which is written into the
            // attribute unchanged.
            if (String.IsNullOrEmpty(value))
                return -1;

            switch (idSource)
            {
                case IdProvider.Resource:
                    {
                        // Empty or null resource ids also map to -1, without a warning.
                        if (ResourceMgr.IsEmptyOrNullId(value))
                            return -1;

                        int rid = ResourceMgr.GetRuntimeId(value);
                        // A negative runtime id means the resource was not found; it is logged as
                        // a warning and still returned.
                        if (rid < 0)
                        {
                            WarningLogger.Log(WarningEvents.ERC_CANNOT_FIND_ASSTRING, value);
                        }

                        return rid;
                    }
                case IdProvider.String:
                    {
                        return StringMgr.GetRID(value, 0);
                    }
                case IdProvider.TagItem:
                    {
                        CommunicationServiceUtils csUtils = CommunicationServiceUtils.Instance;
                        // The tag string carries an object id and an endpoint. Only a non-null
                        // object id that maps to a compiled variable with a tag source can yield a
                        // tag number.
                        uint uiObjectId = csUtils.GetObjectIDFromTagString(value);

                        if (CommunicationServiceUtils.IsNullID(uiObjectId) == false)
                        {
                            string sEndpoint = csUtils.GetEndpointFromTagString(value, false);

                            var varBase = ObjectCompiler.This.GetVariable(uiObjectId);

                            if (varBase != null)
                            {
                                // When ProjectMgr.Instance.IsJVERLinux is true, no tag is
                                // registered and the result falls through to -1.
                                if (varBase.HasTagSource && !(ProjectMgr.Instance.IsJVERLinux))
                                {
                                    int nTag = VarTagSourceMgr.AddTag(varBase, sEndpoint);

                                    // AddTag results below VarTagSourceMgr.MinID are reported as
                                    // -1, so callers see a single failure value.
                                    return nTag < VarTagSourceMgr.MinID ? (-1) : nTag;
                                }
                            }
                        }
                        // Leaving the switch here means no tag could be registered, and the method
                        // ends with -1.
                        break;
                    }
                case IdProvider.TagGroup:
                    return -1;
                case IdProvider.TagHardware:
                    return -1;
                case IdProvider.TagService:
                    return -1;
                default:
                    return -1;
            }

            return -1;
        }

        private static void ReplaceNamedAttributeWithRid(XmlNode node, IdProvider idSource, string attributeName, string idSourceValue = null)
        {
            // An absent attribute is left absent, so only attributes the serializer already wrote
            // get converted.
            XmlNode attrNode = GetXmlAttributeWithName(node, attributeName);

            if (attrNode == null)
                return;

            // By default the attribute's own text is converted. For example, Name="Pump" becomes
            // Name set to the string rid of "Pump", or to "-1" when the lookup fails. A non-blank
            // idSourceValue is converted instead of the current text.
            if (String.IsNullOrWhiteSpace(idSourceValue))
            {
                attrNode.Value = GetIdFromSource(idSource, attrNode.Value).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                attrNode.Value = GetIdFromSource(idSource, idSourceValue).ToString(CultureInfo.InvariantCulture);
            }
        }

        private static XmlAttribute GetXmlAttributeWithName(XmlNode node, string name)
        {
            if ((node == null) || (String.IsNullOrEmpty(name)) || (node.Attributes == null))
                return null;

            // The collection indexer returns null when no attribute has that name.
            return node.Attributes[name];
        }

        /// <summary>
        /// The parent must not be null. A parent without an owner document, such as an XmlDocument,
        /// is ignored. Appending an attribute whose name already exists replaces the old one.
        /// </summary>
        private static void CreateNewAttribute(XmlNode parent, string name, string value)
        {
            if (parent.OwnerDocument == null)
                return;

            XmlAttribute attr = parent.OwnerDocument.CreateAttribute(name);
            attr.Value = value;

            if (parent.Attributes != null)
                parent.Attributes.Append(attr);
        }

        /// <summary>
        /// Unlike CreateNewAttribute, this accepts a null parent and reuses an existing attribute
        /// object, changing only its value.
        /// </summary>
        private static void SetAttribute(XmlNode parent, string attributeName, string value)
        {
            if (parent == null)
                return;

            if (parent.Attributes == null)
                return;

            XmlAttribute attr = parent.Attributes[attributeName];

            if (attr == null)
            {
                if (parent.OwnerDocument == null)
                    return;

                attr = parent.OwnerDocument.CreateAttribute(attributeName);
                parent.Attributes.Append(attr);
            }

            attr.Value = value;
        }

        private static void AddNewRefElement(XmlElement parent, string elementName, string refAttributeName, string refAttributeValue)
        {
            if (parent.OwnerDocument == null)
                return;

            // The element name is elementName followed by "Ref", and the element carries exactly
            // one attribute.
            XmlElement element = parent.AppendChild(parent.OwnerDocument.CreateElement(elementName + XmlReferenceElementName)) as XmlElement;

            if (element != null)
                element.SetAttribute(refAttributeName, refAttributeValue);
        }
        #endregion


        #region ALARMCONTROLS
        private void CreateEventClientXml(IEnumerable<AlarmControlProperties> eventControls)
        {
            if (_eventClientRootElement == null)
                return;

            // Each control yields one list element under EventClient; the returned nodes are not
            // needed here.
            if (eventControls == null)
                return;

            foreach (var evControl in eventControls)
            {
                ParseEventControl(evControl);
            }
        }

        private XmlNode ParseEventControl(AlarmControlProperties alarmControl)
        {
            // CreateClientEventControlListElement returns null when no element could be created,
            // and ParseEventFilterItems then returns null as well.
            XmlNode eventControlListElement = CreateClientEventControlListElement(alarmControl);

            return ParseEventFilterItems(eventControlListElement, alarmControl);
        }

        /// <summary>
        /// Runs only when the list has an EventFilter child, which CreateEventControlListElement
        /// adds for a non-empty filter. It walks the filter's selected categories, events and
        /// triggers and looks each one up by name, ignoring case, in the sorted workspace:
        /// categories in the whole tree, events only in the matched category, triggers only in the
        /// matched event. For each match it writes a nested reference node. The list node is
        /// returned even when the walk fails.
        /// </summary>
        private XmlNode ParseEventFilterItems(XmlNode eventControlNode, AlarmControlProperties properties)
        {
            if (eventControlNode == null)
                return null;

            if (eventControlNode.OwnerDocument == null)
                return null;

            if (properties == null)
                return null;

            XmlNode eventFilterNode = eventControlNode.SelectSingleNode("EventFilter");

            if (eventFilterNode == null)
                return eventControlNode;

            TreeCompositeBaseItem selectedFilter = properties.Filter.SelectedItems;

            if( selectedFilter == null)
                return eventControlNode;

            // This sorts the workspace widget before the export
            _eventFile.Root.Sort(true);

            try
            {
                selectedFilter.GetDescendands<CategoryItem>().Execute(
                    filterCategory =>
                    {
                        CategoryItem eventServiceCategory =
                            _eventFile.Root.FindDescendant(filterCategory.Name, true, StringComparison.OrdinalIgnoreCase) as CategoryItem;
                        // A filter item that no longer exists in the workspace aborts the entire
                        // walk. Reference nodes written before that point remain in the filter.
                        if (eventServiceCategory == null)
                            throw new InvalidAlarmFilterObjectException();

                        XmlNode filterCategoryNode = CreateFilterNode(eventFilterNode, eventServiceCategory);

                        // CreateFilterNode returns null for items without an Id. For example, a
                        // category with no triggers never enters GuidMap, so it gets no reference
                        // and its filtered events are skipped.
                        if (filterCategoryNode == null)
                            return;

                        filterCategory.GetDescendands<AlarmEventItem>().Execute(
                            filterEvent =>
                            {
                                AlarmEventItem eventServiceEvent = eventServiceCategory.FindDescendant(filterEvent.Name, true, StringComparison.OrdinalIgnoreCase) as AlarmEventItem;

                                if (eventServiceEvent == null)
                                    throw new InvalidAlarmFilterObjectException();

                                XmlNode filterEventNode = CreateFilterNode(filterCategoryNode, eventServiceEvent);

                                if (filterEventNode == null)
                                    return;

                                filterEvent.GetDescendands<TriggerItem>().Execute(
                                    filterTrigger =>
                                    {
                                        TriggerItem eventServiceTrigger = eventServiceEvent.FindDescendant(filterTrigger.Name, true, StringComparison.OrdinalIgnoreCase) as TriggerItem;
                                        if (eventServiceTrigger == null)
                                            throw new InvalidAlarmFilterObjectException();
                                        CreateFilterNode(filterEventNode, eventServiceTrigger);
                                    });
                            });
                    });
            }
            catch (InvalidAlarmFilterObjectException eE)
            {
                Trace(TraceEventType.Error, eE.ToString());
                // The invalid filter error carries the list's ObjectPoolId, which identifies the
                // affected dialog list.
                ErrorLogger.Log(ErrorEvents.EVRUN_ALARM_FILTER_INVALID, -1, properties.ObjectPoolId);
            }
            catch (ApplicationException eE)
            {
                Trace(TraceEventType.Error, eE.ToString());
                // Any other ApplicationException from the walk is logged as a broken filter,
                // without the object id.
                ErrorLogger.Log(ErrorEvents.EVRUN_ALARM_FILTER_BROKEN);
            }

            return eventControlNode;
        }

        #region CreateNodes
        private XmlNode CreateEventControlListElement(XmlNode parentNode, AlarmControlProperties alarmControl, bool hideWidthColumn, bool hideHAlignColumn)
        {
            if (alarmControl == null)
                return null;

            if (parentNode == null)
                return null;

            if (parentNode.OwnerDocument == null)
                return null;

            // The control serializes its own list element. It is appended to the parent only at
            // the end, after columns and the filter have been added.
            XmlNode listNode = alarmControl.CreateAlarmServiceCompilerXml(parentNode.OwnerDocument);

            // The third and fourth arguments land in AddHeaderValues as addWidthColumn and
            // addHAlignColumn, so true means those attributes are written.
            AddHeaderValues(alarmControl, listNode, hideWidthColumn, hideHAlignColumn);

            if ((alarmControl.Filter != null) && (!alarmControl.Filter.IsEmpty()))
            {
                XmlNode eventFilter = listNode.AppendChild(parentNode.OwnerDocument.CreateElement("EventFilter"));
                if (eventFilter == null)
                    return null;
                // OnlyPrio is "1" when only the priority filter is used, and "0" otherwise. Prios
                // takes the filter's sorted priority string as it is.
                SetAttribute(eventFilter, "OnlyPrio", !alarmControl.Filter.UseOnlyPriorityFilter ? "0" : "1");
                SetAttribute(eventFilter, "Prios", alarmControl.Filter.SortedPriorities);
            }

            return listNode != null ? parentNode.AppendChild(listNode) : null;
        }

        private XmlNode CreateClientEventControlListElement(AlarmControlProperties alarmControl)
        {
            return CreateEventControlListElement(_eventClientRootElement, alarmControl, true, true);
        }

        /// <summary>
        /// Only activated columns are written. Each column gets a Type attribute and, when the
        /// flags are set, HAlign and Width. A column header is written to the ValueList and
        /// referenced from a Header child.
        /// </summary>
        private void AddHeaderValues(AlarmControl alarmControl, XmlNode parentNode, bool addWidthColumn, bool addHAlignColumn)
        {
            if (alarmControl == null)
                return;

            if (alarmControl.EnumerateColumns == null)
                return;

            XmlDocument ownerDoc = parentNode.OwnerDocument;

            if (ownerDoc == null)
                return;

            foreach (var column in alarmControl.EnumerateColumns.Where(column => column.Activated))
            {
                XmlElement colElement = ownerDoc.CreateElement("Column");

                if (addHAlignColumn)
                    colElement.SetAttribute("HAlign", column.HorizontalAlign.ToValueString());

                if (addWidthColumn)
                    colElement.SetAttribute("Width", column.Width.ToString(CultureInfo.InvariantCulture));

                colElement.SetAttribute(XmlTypeAttributeName, column.Type.ToValueString());

                if (column.Header != null)
                {
                    XmlNode colHeading = colElement.AppendChild(ownerDoc.CreateElement("Header"));
                    // The Header child ends up as an empty element whose Value attribute holds the
                    // header value's Id.
                    CreateValueReference(column.Header, colHeading as XmlElement);
                }

                parentNode.AppendChild(colElement);
            }
        }

        private XmlNode CreateFilterNode(XmlNode parentNode, TreeBaseItem item)
        {
            if (parentNode.OwnerDocument == null)
                return null;

            // The reference name is the item's ItemTypeName followed by "Ref". The node is created
            // detached and is appended only when an Id is found.
            XmlNode refNode = parentNode.OwnerDocument.CreateElement(item.ItemTypeName + XmlReferenceElementName);

            if (item is TriggerItem)
            {
                XmlElement eventServiceTriggerElement;
                int triggerId;
                // A trigger's Id is read back from its TriggerList element. TriggerMap uses
                // TriggerComparer, so any trigger that the comparer treats as equal to an exported
                // one matches.
                if (TriggerMap.TryGetValue(item as TriggerItem, out eventServiceTriggerElement) &&
                    int.TryParse(eventServiceTriggerElement.GetAttribute(XmlIdAttributeName), out triggerId))
                {
                    CreateNewAttribute(refNode, XmlIdAttributeName, triggerId.ToString(CultureInfo.InvariantCulture));
                    return parentNode.AppendChild(refNode);
                }
            }
            else if (item is CategoryItem || item is AlarmEventItem)
            {
                int guidId;
                // Categories and events use the position numbers recorded in GuidMap during the
                // data step.
                if (GuidMap.TryGetValue(item.Guid, out guidId))
                {
                    CreateNewAttribute(refNode, XmlIdAttributeName, guidId.ToString(CultureInfo.InvariantCulture));
                    return parentNode.AppendChild(refNode);
                }
            }

            // Nothing is appended when the item type is different or has no Id yet.
            return null;
        }
        #endregion
        #endregion

        private void InitEventXmlTempMembers()
        {
            // Several maps take comparers from AlarmItemComparer, so their keys are matched by
            // those comparers rather than by object reference.
            ValueMap = new Dictionary<ValueItem, XmlElement>();
            ValueList = new List<ValueItem>();
            TriggerMap = new Dictionary<TriggerItem, XmlElement>(AlarmItemComparer.TriggerComparer);
            TriggerList = new List<TriggerItem>();
            PrioritySet = new HashSet<Priority>();
            GuidMap = new Dictionary<Guid, int>();
            CategoryMap = new Dictionary<CategoryItem, XmlElement>(AlarmItemComparer.NameComparer);
            EventMap = new Dictionary<AlarmEventItem, XmlElement>(AlarmItemComparer.EventComparer);
            IdToEventMap = new Dictionary<int, AlarmEventItem>();
        }

        private void ClearEventXmlTempMembers()
        {
            // Empties every temporary map and list so that Ids and cached elements from an earlier
            // run cannot leak into the next one.
            CategoryMap.Clear();
            EventMap.Clear();
            IdToEventMap.Clear();

            // clear the value temp members          
            ValueMap.Clear();
            ValueList.Clear();
            TriggerMap.Clear();
            TriggerList.Clear();
            PrioritySet.Clear();
            GuidMap.Clear();
        }

        /// <summary>
        /// Contains map between GUID and its inserted rids in Xml file.
        /// </summary>
        private Dictionary<Guid, int> GuidMap { get; set; }

        /// <summary>
        /// Ie. when creating categories, events and trigger add them to guid map !!BEFORE!! creating. 
        /// Lets us get their datum when Xml file is created
        /// </summary>
        /// <param name="guid"></param>
        private void AddGuid(Guid guid)
        {
            // Ids are handed out in first-seen order. For example, category A gets 0 and its event
            // A1 gets 1, a second event A2 gets 2, and category B then gets 3. A repeated Guid
            // keeps its first number.
            if (!GuidMap.ContainsKey(guid))
                GuidMap.Add(guid, GuidMap.Count);
        }

        private void CreateEventDataXml(TreeCompositeBaseItem parentItem)
        {
            // Only categories that contain at least one event with at least one trigger are
            // written, because every write is driven by a trigger.
            if (parentItem == null)
                return;

            parentItem.GetDescendands<CategoryItem>().Execute(
                categoryItem =>
                {
                    categoryItem.GetDescendands<AlarmEventItem>().Execute(
                        eventItem =>
                        {
                            eventItem.GetDescendands<TriggerItem>().Execute(
                                triggerItem =>
                                {
                                    // Guid numbers for the category and the event are added before
                                    // parsing. CreateCategoryNode and ParseEvent read them from
                                    // GuidMap, and the GuidMap indexer would throw for a missing
                                    // key.
                                    var parserContext = new EventParserContext { Category = categoryItem, Event = eventItem, Trigger = triggerItem};

                                    AddGuid(categoryItem.Guid);
                                    AddGuid(eventItem.Guid);

                                    // The arguments run innermost first: the category element is
                                    // found or created and serves as the event's parent; the event
                                    // element is found or created and serves as the parent of the
                                    // TriggerRef. The trigger itself is then written to the
                                    // TriggerList.
                                    ParseTrigger(parserContext,
                                        ParseEvent(parserContext,
                                            ParseCategory(parserContext)));
                                });
                        });
                });
        }


        /// <summary>
        /// Contains all Xml Valuenodes and their attributes using index as key.
        /// Will get attributes of every occurence of the same node (unlike guid or Category/EventMap).
        /// </summary>
        private Dictionary<ValueItem, XmlElement> ValueMap { get; set; }

        /// <summary>
        /// Temp member used to get rids instead of data from a Value.
        /// To be cleared at next export.
        /// </summary>
        private List<ValueItem> ValueList { get; set; }

        /// <summary>
        /// Return the Xmlnode which represents the ValueItem
        /// </summary>
        /// <param name="valueItem">The value item from which at least a new xml item is created</param>
        /// <param name="parentElement"> </param>
        /// <returns>The xml node which represents the item</returns>
        private XmlElement GetValueElement(ValueItem valueItem, XmlElement parentElement)
        {
            // The ValueMap lookup returns the element of an item already written, so each distinct
            // value is stored once and every later reference shares its Id.
            if (valueItem == null)
                return null;

            XmlElement valueNode;
            if (!ValueMap.TryGetValue(valueItem, out valueNode))
            {
                // A tag value xml node representation, must have an unique key which consists of the
                // tag name e.g. "@JVToolDemo/Tags/Prog_1_2__dr_Hour" so we must check on an duplicate key
                valueNode = CreateValueElement(valueItem, parentElement);

                if (valueNode == null)
                {
                    return null;
                }

                // A variable that resolved to a tag element is cached under a TagValue built from
                // its name and tag string. Two variables pointing at the same tag then share one
                // element.
                if (valueItem is VariableValue && valueNode.Name == "Tag")
                {
                    var varValue = valueItem as VariableValue;
                    try
                    {
                        TagValue tagValue = new TagValue(varValue.Name, varValue.Value.ToString());
                        valueItem = tagValue;
                        
                        // The element just created for the duplicate is removed from the
                        // ValueList, and the element already cached is returned instead.
                        if (ValueMap.ContainsKey(tagValue))
                        {
                            // alarm logger is using a record to save varID => The localVariable "clone" is not used  (Record: varId = in AlarmLoggerRecord.xml Attribute from LoggerValue (AlarmService.Xml))
                            // Remove the generated local variable from Alarmservice.xml, we will use the existing one (Tag or Variable)
                            if (valueNode.ParentNode != null)
                            {
                                valueNode.ParentNode.RemoveChild(valueNode);
                            }
                            // Return the now existing node to the caller
                            return ValueMap[tagValue];
                        }

                        ValueMap.Add(tagValue, valueNode);
                        EnableVariableValue(varValue);
                    }
                    catch
                    {
                        // A failure while re-keying is only traced. The created element stays in
                        // the document without a ValueMap entry.
                        Trace(TraceEventType.Error, "Cannot add to ValueMap: " + varValue.Name);
                    }
                }
                else
                {
                    EnableVariableValue(valueItem as VariableValue);
                    ValueMap.Add(valueItem, valueNode);
                }

                // ValueList records the key each value was cached under, which for a tag is its
                // TagValue.
                ValueList.Add(valueItem);
            }

            return valueNode;
        }

        /// <summary>
        /// Creates a new Xml value reference with the value store from valueItem
        /// </summary>
        /// <param name="valueItem">The value from which the xml node should be created</param>
        /// <param name="parentElement">The parent xml element where the value xml node findes his parent node relationship</param>
        private void CreateValueReference(ValueItem valueItem, XmlElement parentElement)
        {
            // Writes or reuses the value's element, removes any inline copy of the same value from
            // the parent, and points the parent at the value through its Value attribute. For
            // example, a parent holding a child with that value's TypeName and Value "Hi" loses
            // that child and gets Value set to the value's Id. The parent must not be null
            // whenever a value element exists.
            XmlElement valueElement = GetValueElement(valueItem, parentElement);

            // A null or unwritable value leaves the parent unchanged, without a Value attribute.
            if (valueElement == null)
                return;

            if (parentElement.OwnerDocument == null)
                return;

            // Start to remove all Inner text of parent
            StringBuilder queryString = new StringBuilder(50);
            queryString.Append("child::"); queryString.Append(valueItem.TypeName);
            queryString.Append("[@"); queryString.Append(XmlValueAttributeName);
            // The value text is quoted through ToXPathLiteral, so texts containing quote
            // characters still form a valid query.
            queryString.Append("="); queryString.Append(ToXPathLiteral(valueItem.Value == null ? String.Empty : valueItem.Value.ToString())); queryString.Append("]");

            var xmlNode = parentElement.SelectSingleNode(queryString.ToString());

            if (xmlNode != null)
                parentElement.RemoveChild(xmlNode);
            // End removing inner text

            // Attention, there must be no namespace defined
            parentElement.SetAttribute(XmlValueAttributeName, valueElement.GetAttribute(XmlIdAttributeName));

            // Marking a childless element as empty makes it serialize as a self-closing tag.
            if (!parentElement.HasChildNodes && !parentElement.IsEmpty)
            {
                parentElement.IsEmpty = true;
            }
        }

        private static string ToXPathLiteral(string value)
        {
            // Examples: abc becomes 'abc', and it's becomes "it's". Text with both kinds of quote
            // is split around each apostrophe, so a'b"c becomes concat('a',"'",'b"c').
            if (value.IndexOf('\'') < 0)
                return "'" + value + "'";

            if (value.IndexOf('"') < 0)
                return "\"" + value + "\"";

            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        private static uint GetAttributeValueAsUInt(XmlNode node, string attributeName, uint defaultValue)
        {
            // Returns the default for a missing node, attribute or attribute set, and for text
            // that does not parse as a uint. For example, Id="3" gives 3, while Id="x" gives the
            // default.
            if (node == null || attributeName == null || node.Attributes == null || node.Attributes.Count < 1)
            {
                return defaultValue;
            }

            XmlNode attrNode = node.Attributes.GetNamedItem(attributeName);
            uint val;
            if (attrNode != null && attrNode.Value != null && uint.TryParse(attrNode.Value, out val))
            {
                return val;
            }

            return defaultValue;
        }

        /// <summary>
        /// Creates a new XML representation of the ValueItem
        /// </summary>
        /// <param name="valueItem">The ValueItem to create the XML rep of</param>
        /// <param name="parentElement">the element under wichs node the value shoud be appended</param>
        /// <returns>The Xml rep of the ValueItem</returns>
        private XmlElement CreateValueElement(ValueItem valueItem, XmlElement parentElement)
        {
            if (valueItem == null)
                return null;

            StringValue stringValue = valueItem as StringValue;
            if (stringValue != null)
            {
                // Nested values inside a string are written before the string itself, so they
                // already have Ids when the NestedValue children are rewritten below.
                foreach (KeyValuePair<uint, ValueItem> pair in stringValue.EnumerableNestedDynamics())
                {
                    GetValueElement(pair.Value, parentElement);
                }
            }

            XmlElement curElement = null;
            
            if (!(valueItem is VariableValue))
                curElement = valueItem.WriteXml(_eventServiceValueItemsListElement);

            NumericValue numVal = valueItem as NumericValue;
            if (numVal != null)
            {
                // Numeric values also carry their value type, and a Boolean's Value is rewritten
                // as an integer string.
                curElement.SetAttribute(XmlTypeAttributeName, numVal.ValueType.ToValueString());

                if ((numVal.ValueType == ValueType.Boolean))
                    curElement.SetAttribute(XmlValueAttributeName, JVConvert.ConvertTo<bool>(numVal.Value).ToIntegerString());
            }
            
            if (!(valueItem is VariableValue) )
                CreateNewAttribute(curElement, XmlIdAttributeName, _eventServiceValueItemsListElement.ChildNodes.Count.ToString(CultureInfo.InvariantCulture));
            
            if (valueItem is ResourceValue)
            {
                ReplaceNamedAttributeWithRid(curElement, IdProvider.Resource, XmlValueAttributeName);
            }
            else if (valueItem is StringValue)
            {
                StringValue strVal = valueItem as StringValue;

                // Both Value and Text are converted to string rids; an attribute the serializer
                // did not write stays absent.
                ReplaceNamedAttributeWithRid(curElement, IdProvider.String, XmlValueAttributeName);
                ReplaceNamedAttributeWithRid(curElement, IdProvider.String, XmlTextAttributeName);

                XmlNodeList xmlNodeList = curElement.SelectNodes("child::NestedValue");
                if (xmlNodeList == null)
                    return null;

                foreach (XmlNode nVal in xmlNodeList)
                {
                    // The nested item is looked up by the child's Id. A missing or non-numeric Id
                    // gives uint.MaxValue for the lookup, and only children whose lookup returns
                    // an item are rewritten.
                    ValueItem nestedItem = strVal.GetNestedValue(GetAttributeValueAsUInt(nVal, XmlIdAttributeName, uint.MaxValue));

                    if (nestedItem != null)
                    {
                        ReplaceNamedAttributeWithRid(nVal, IdProvider.String, XmlTextAttributeName);

                        // Only the first child is removed, before the child's reference to the
                        // nested value is set.
                        if (nVal.HasChildNodes)
                            nVal.RemoveChild(nVal.FirstChild);

                        CreateValueReference(nestedItem, nVal as XmlElement);
                    }
                }
            }
            else if (valueItem is DynamicValue)
            {
                ReplaceNamedAttributeWithRid(curElement, IdProvider.String, XmlValueAttributeName);
                ReplaceNamedAttributeWithRid(curElement, IdProvider.String, XmlTypeAttributeName);
            }
            else if (valueItem is VariableValue)
            {
                #region SET VALUE RELATED PARAMS
                var csUtils = CommunicationServiceUtils.Instance;

                // get bitfilter from tag (or variable)
                BitFilter bitFilter = valueItem.Value != null ? new BitFilter(csUtils.GetBitFilterFromTagString(valueItem.Value.ToString())) : null;
                // get variable id from tag (or variable)
                uint objectId = valueItem.Value != null ? csUtils.GetObjectIDFromTagString(valueItem.Value.ToString()) : 0;

                // A null Value is checked first, so the object id is only tested when it was read
                // from a value.
                if (valueItem.Value != null && CommunicationServiceUtils.IsNullID(objectId) == false)
                {
                    string endPoint = csUtils.GetEndpointFromTagString(valueItem.Value.ToString(), false);

                    var varBase = ObjectCompiler.This.GetVariable(objectId);

                    if (varBase != null)
                    {
                        if (varBase.HasTagSource)
                        {
                            // When ProjectMgr.Instance.IsJVERLinux is true, a tag-sourced variable
                            // gets no element at all and falls into the null branch below.
                            if (!(ProjectMgr.Instance.IsJVERLinux))
                            {
                                int nTag = VarTagSourceMgr.AddTag(varBase, endPoint);

                                // A tag number below MinID is logged, but the element is still
                                // written carrying that number.
                                if (nTag < VarTagSourceMgr.MinID)
                                {
                                    ErrorLogger.Log(ErrorEvents.ERI_DESCRIPTION_CANNOT_MAP_TAGID, _descritionPath + " => " + valueItem.Value.ToString().TrimStart(new[] { '@' }));
                                }

                                curElement = (new TagValue()).WriteXml(_eventServiceValueItemsListElement);

                                // The tag element keeps the full tag string as its Name, with the
                                // tag number as its Value and the bit filter's mask alongside.
                                curElement.SetAttribute(XmlNameAttributeName, valueItem.Value.ToString());
                                curElement.SetAttribute(XmlValueAttributeName, nTag.ToString(CultureInfo.InvariantCulture));
                                curElement.SetAttribute("BitMask", bitFilter.BitMask.ToString(CultureInfo.InvariantCulture));
                            }
                        }
                        else
                        {
                            // A variable without a tag source is written as itself. Its Value
                            // attribute is replaced by the numeric object id, and its bit mask is
                            // added.
                            curElement = valueItem.WriteXml(_eventServiceValueItemsListElement);
                            curElement.SetAttribute("BitMask", bitFilter.BitMask.ToString(CultureInfo.InvariantCulture));
                            XmlNode valueAttributeNode = GetXmlAttributeWithName(curElement, XmlValueAttributeName);
                            if (valueAttributeNode != null)
                            {
                                valueAttributeNode.Value = objectId.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
                #endregion
                
                // Add ID
                if (curElement != null)
                    CreateNewAttribute(curElement, XmlIdAttributeName, _eventServiceValueItemsListElement.ChildNodes.Count.ToString(CultureInfo.InvariantCulture));
                else
                {
                    var exceptedVariable = valueItem as VariableValue;

                    // A variable whose item is marked for deletion yields no element and no error.
                    if (exceptedVariable.VariableItem != null && exceptedVariable.VariableItem.MarkedToDelete)
                    {
                        return null;
                    }

                    if (valueItem.Value != null)
                    {
                        // Show that the variable is possibly unknown
                        ErrorLogger.Log(ErrorEvents.ERI_DESCRIPTION_CANNOT_MAP_TAGID, valueItem.Value);
                    }
                }
            }

            return curElement;
        }
        #region Categories
        /// <summary>
        /// Maps Model.CategoryItem (which is and Alarm.TreeItem.AlarmItem itself) and its Xml node.
        /// Will be parent-xml-element of an Model.AlarmEventItem.
        /// </summary>
        private Dictionary<CategoryItem, XmlElement> CategoryMap { get; set; }

        private XmlElement ParseCategory(EventParserContext context)
        {
            XmlElement eventServiceCategoryElement;
            // Each category is written once; CategoryMap compares keys with NameComparer, and its
            // element becomes the parent of the category's events.
            if (!CategoryMap.TryGetValue(context.Category, out eventServiceCategoryElement))
            {
                eventServiceCategoryElement = CreateCategoryNode(context.Category);
                CategoryMap.Add(context.Category, eventServiceCategoryElement);
            }

            return eventServiceCategoryElement;
        }

        /// <summary>
        /// Creates one category instance and fills GuidMap with Guid.
        /// </summary>
        /// <param name="categoryItem"></param>
        /// <returns></returns>
        private XmlElement CreateCategoryNode(CategoryItem categoryItem)
        {
            // Written under the CategoryList. The inline Priority child is dropped here because
            // priorities are referenced from events instead.
            var categoryElement = categoryItem.WriteToXml(_eventXmlDoc, _eventServiceCategoryListElement, true);

            // Remove priority inside category element
            var priorityNode = categoryElement.SelectSingleNode("child::Priority");
            if (priorityNode != null)
            {
                categoryElement.RemoveChild(priorityNode);
            }

            if (categoryItem.Description != null)
            {
                var descriptionNode = categoryElement.SelectSingleNode("child::Description");

                if (descriptionNode != null)
                {
                    // The inline description is cleared and replaced by a reference to the
                    // description's value in the ValueList.
                    descriptionNode.RemoveAll();
                    CreateValueReference(categoryItem.Description.Value, descriptionNode as XmlElement);
                }
            }

            // The GuidMap entry must already exist; CreateEventDataXml adds it before calling
            // ParseCategory.
            categoryElement.SetAttribute(XmlIdAttributeName, GuidMap[categoryItem.Guid].ToString(CultureInfo.InvariantCulture));
            ReplaceNamedAttributeWithRid(categoryElement, IdProvider.String, XmlNameAttributeName);

            return categoryElement;
        }
        #endregion
        #region Events

        /// <summary>
        /// Maps Model.EventItem and its Xml node.
        /// This two-map-system is based in GUID.
        /// </summary>
        private Dictionary<AlarmEventItem, XmlElement> EventMap { get; set; }
        /// <summary>
        /// Maps each event's GuidMap number back to the event; it is filled only when ParseEvent
        /// creates a new event node.
        /// </summary>
        private Dictionary<int, AlarmEventItem> IdToEventMap { get; set; }

        private XmlElement ParseEvent(EventParserContext context, XmlNode eventListNode)
        {
            // A null parent means the category element is missing, so the event and its trigger
            // reference are skipped.
            if (eventListNode == null)
                return null;

            XmlElement eventElement;
            if (!EventMap.TryGetValue(context.Event, out eventElement))
            {
                eventElement = CreateEventNode(eventListNode, context.Event);
                if (eventElement == null)
                {
                    Trace(TraceEventType.Warning, "Cannot get or create eventnode from event: " + context.Event.Name);
                    return null;
                }

                EventMap.Add(context.Event, eventElement);
                // Dictionary.Add throws on a GuidMap number that is already present, so each
                // number must belong to only one event.
                IdToEventMap.Add(GuidMap[context.Event.Guid], context.Event);
            }

            return eventElement;
        }

        /// <summary>
        /// Creates an Xml node which represent an EventItem
        /// </summary>
        /// <param name="eventListNode">The eventlist node to which the event node should be attached</param>
        /// <param name="eventItem">The EventItem object to parse</param>
        /// <returns> The xml representation of the EventItem object </returns>
        private XmlElement CreateEventNode(XmlNode eventListNode, AlarmEventItem eventItem)
        {
            // Writes the event under its category element, replaces the inline priority with a
            // reference, and turns the description into a value reference. It then sets Name to a
            // string rid, Id to the GuidMap number, and LogToFile and MustAck to integer strings.
            if (eventListNode.OwnerDocument == null)
                return null;

            var eventNode = eventItem.WriteToXml(eventListNode.OwnerDocument, eventListNode as XmlElement, true);

            if (eventNode == null)
                return null;

            ParsePriority(eventItem.CategoryPriority, eventNode);
            if (eventItem.Description != null)
            {
                XmlNode descriptionNode = eventNode.SelectSingleNode("child::Description");

                if (descriptionNode != null)
                {
                    descriptionNode.RemoveAll();
                    // Set before the description value is written, so tag errors raised while
                    // writing it name this event.
                    _descritionPath = eventItem.GetFullPathName(".", true);
                    CreateValueReference(eventItem.Description.Value, descriptionNode as XmlElement);
                }
            }

            ReplaceNamedAttributeWithRid(eventNode, IdProvider.String, XmlNameAttributeName);
            eventNode.SetAttribute(XmlIdAttributeName, GuidMap[eventItem.Guid].ToString(CultureInfo.InvariantCulture));
            eventNode.SetAttribute("LogToFile", eventItem.LogToFile.ToIntegerString());
            eventNode.SetAttribute("MustAck", eventItem.MustAck.ToIntegerString());

            return eventNode;
        }

        #endregion
        #region Triggers

        /// <summary>
        /// Contains all trigger objects and their xml nodes which is created already.
        /// Its xml node will be mapped to events and EventFileItem.
        /// </summary>
        private Dictionary<TriggerItem, XmlElement> TriggerMap { get; set; }

        /// <summary>
        /// Contains all triggeritems, which should be activated for tag-gettings.
        /// Needs to be cleanup at every compiler run, and must be temp-memeber because of event refs.
        /// </summary>
        private List<TriggerItem> TriggerList { get; set; }

        private void ParseTrigger(EventParserContext context, XmlNode parentNode)
        {
            // The trigger element is created first, even when the event parent is missing.
            XmlElement element = GetTriggerNode(context.Trigger);

            if ((element == null) || (parentNode == null))
                return;

            // The TriggerRef carries the trigger element's own Id. A trigger shared by several
            // events keeps one element and receives one reference under each of those events.
            AddTriggerReference(parentNode, element.GetAttribute(XmlIdAttributeName));
        }

        private XmlElement GetTriggerNode(TriggerItem trigger)
        {
            if (trigger == null)
                return null;

            XmlElement triggerElement;
            // TriggerMap uses TriggerComparer, so a trigger equal to one already written reuses
            // that element.
            if (!TriggerMap.TryGetValue(trigger, out triggerElement))
            {
                triggerElement = CreateTriggerNode(trigger);

                if (triggerElement == null)
                    return null;

                TriggerMap.Add(trigger, triggerElement);
                // TriggerList records triggers in the order their elements were created.
                TriggerList.Add(trigger);
            }

            return triggerElement;
        }

        private XmlElement CreateTriggerNode(TriggerItem trigger)
        {
            // Requires the TriggerList element built by CreateEmptyAlarmxmlfile.
            if (_eventServiceTriggerListElement.OwnerDocument == null || trigger == null)
                return null;

            var triggerElement = trigger.WriteToXml(_eventServiceTriggerListElement.OwnerDocument, _eventServiceTriggerListElement, true);

            // Each of the five value children becomes a reference to a ValueList entry. A null or
            // unresolvable value leaves its child as an empty element without a Value attribute.
            CreateValueReference(trigger.Source, triggerElement.AppendChild(_eventXmlDoc.CreateElement("SourceValue")) as XmlElement);
            CreateValueReference(trigger.Trigger, triggerElement.AppendChild(_eventXmlDoc.CreateElement("TriggerValue")) as XmlElement);
            CreateValueReference(trigger.Trigger2, triggerElement.AppendChild(_eventXmlDoc.CreateElement("TriggerValue2")) as XmlElement);
            CreateValueReference(trigger.TriggerDelay, triggerElement.AppendChild(_eventXmlDoc.CreateElement("TriggerDelay")) as XmlElement);
            CreateValueReference(trigger.Reset, triggerElement.AppendChild(_eventXmlDoc.CreateElement("ResetValue")) as XmlElement);
            // The trigger Id is the TriggerList child count after this element was written, so the
            // first trigger gets "1".
            CreateNewAttribute(triggerElement, XmlIdAttributeName, _eventServiceTriggerListElement.ChildNodes.Count.ToString(CultureInfo.InvariantCulture));

            // Each variable used by the trigger has its tag or variable recorded in the active
            // lists; non-variable values are ignored.
            EnableVariableValue(trigger.Source as VariableValue);
            EnableVariableValue(trigger.Trigger as VariableValue);
            EnableVariableValue(trigger.Trigger2 as VariableValue);
            EnableVariableValue(trigger.TriggerDelay as VariableValue);
            EnableVariableValue(trigger.Reset as VariableValue);

            triggerElement.SetAttribute("AutoReset", trigger.AutoReset.ToIntegerString());
            triggerElement.SetAttribute("SkipLogAutoReset", trigger.SkipLogAutoReset.ToIntegerString());
            triggerElement.SetAttribute("ResetLevel", trigger.ResetUserLevel.ToString(CultureInfo.InvariantCulture));
            ReplaceNamedAttributeWithRid(triggerElement, IdProvider.String, XmlNameAttributeName);

            // The check only logs. The trigger element is returned and referenced whatever it
            // reports.
            TriggerPlausibilityCheck(trigger);
            return triggerElement;
        }

        private static bool IsValidValueItem(ValueItem item, bool mustBeVariable = false)
        {
            // A "Tag" type name is always rejected, and a "Variable" type name is accepted only
            // when the item really is a VariableValue. Any other type is accepted unless a
            // variable is required; for example, a constant passed with mustBeVariable true
            // returns false.
            if (item == null)
                return false;

            if (item.TypeName.Equals("Tag", StringComparison.OrdinalIgnoreCase))
                return false;

            if (item.TypeName.Equals("Variable", StringComparison.OrdinalIgnoreCase))
                return item is VariableValue;

            return !mustBeVariable;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first problem: a missing source, values that
        /// cannot be mapped, a source equal to the trigger value or to the reset value, range
        /// bounds, reset values against a range, and a reset that matches the trigger. The last
        /// check, auto reset without a reset value, runs only when no earlier check returned.
        /// </summary>
        private static void TriggerPlausibilityCheck(TriggerItem trigger)
        {
            if (trigger == null)
                return;

            if ((trigger.Source == null))
            {
                ErrorLogger.Log(ErrorEvents.ERI_ALARM_CANNOT_DETERMINE_SOURCE, _descritionPath);
                return;
            }

            // The source has to be a real variable, while the other four values may be constants.
            if (!IsValidValueItem(trigger.Source, true))
            {
                ErrorLogger.Log(ErrorEvents.ERI_DESCRIPTION_CANNOT_MAP_TAGID, _descritionPath, trigger.Source.DisplayName);
                return;
            }
            if (trigger.Trigger != null && !IsValidValueItem(trigger.Trigger))
            {
                ErrorLogger.Log(ErrorEvents.ERI_DESCRIPTION_CANNOT_MAP_TAGID, _descritionPath, trigger.Trigger.DisplayName);
                return;
            }
            if (trigger.Trigger2 != null && !IsValidValueItem(trigger.Trigger2))
            {
                ErrorLogger.Log(ErrorEvents.ERI_DESCRIPTION_CANNOT_MAP_TAGID, _descritionPath, trigger.Trigger2.DisplayName);
                return;
            }
            if (trigger.TriggerDelay != null && !IsValidValueItem(trigger.TriggerDelay))
            {
                ErrorLogger.Log(ErrorEvents.ERI_DESCRIPTION_CANNOT_MAP_TAGID, _descritionPath, trigger.TriggerDelay.DisplayName);
                return;
            }
            if (trigger.Reset != null && !IsValidValueItem(trigger.Reset))
            {
                ErrorLogger.Log(ErrorEvents.ERI_DESCRIPTION_CANNOT_MAP_TAGID, _descritionPath, trigger.Reset.DisplayName);
                return;
            }

            // A source equal to the trigger value is an error, whereas a source equal to the reset
            // value is only a warning.
            if (trigger.Trigger != null && trigger.Source.Equals(trigger.Trigger))
            {
                ErrorLogger.Log(ErrorEvents.ERC_ALARM_SOURCE_AND_TRIGGER_SOURCE_ARE_EQUAL, trigger.GetFullPathName(".", false));
                return;
            }

            if (trigger.Reset != null && trigger.Source.Equals(trigger.Reset))
            {
                WarningLogger.Log(WarningEvents.WRC_ALARM_SOURCE_AND_RESET_SOURCE_ARE_THE_SAME, trigger.GetFullPathName(".", false));
                return;
            }

            bool rangeChecked = false;
            // Range checks run only for the two range comparer types, and only when both bounds
            // are set.
            if (trigger.Trigger != null && trigger.Trigger2 != null)
            {
                if (trigger.Comparer.Type == TriggerComparerType.Rangeinside || trigger.Comparer.Type == TriggerComparerType.Rangeoutside)
                {
                    rangeChecked = true;
                    bool? b = trigger.Comparer.CheckRangeBounds(trigger.Trigger, trigger.Trigger2);
                    // A null result means the bounds could not be compared, so only a definite
                    // false is reported.
                    if (b != null && !b.GetValueOrDefault())
                    {
                        ErrorLogger.Log(ErrorEvents.ERC_ALARM_INVALID_RANGE, trigger.GetFullPathName(".", false));
                        return;
                    }
                    if (trigger.AutoReset)
                    {
                        bool? ib = trigger.Comparer.IsInRange(trigger.Reset, trigger.Trigger, trigger.Trigger2);
                        // With auto reset, a reset value inside an inside-range is an error, and
                        // so is a reset value not inside an outside-range. A null result skips
                        // both checks.
                        if (trigger.Comparer.Type == TriggerComparerType.Rangeinside && ib != null && ib.GetValueOrDefault())
                        {
                            ErrorLogger.Log(ErrorEvents.ERC_ALARM_INVALID_RESET_INSIDE_RANGE, trigger.GetFullPathName(".", false));
                            return;
                        }

                        if (trigger.Comparer.Type == TriggerComparerType.Rangeoutside && ib != null && !ib.GetValueOrDefault())
                        {
                            ErrorLogger.Log(ErrorEvents.ERC_ALARM_INVALID_RESET_OUTSIDE_RANGE, trigger.GetFullPathName(".", false));
                            return;
                        }
                    }
                }
            }

            if (!rangeChecked)
            {
                // Outside range mode, a reset value equal to the trigger value is reported before
                // the comparer match check.
                if (trigger.Trigger != null && trigger.Reset != null && trigger.Trigger.Equals(trigger.Reset))
                {
                    ErrorLogger.Log(ErrorEvents.ERC_ALARM_TRIGGER_AND_ALARM_INFO_SOURCE_ARE_EQUAL, trigger.GetFullPathName(".", false));
                    return;
                }

                // When the reset value already satisfies the trigger condition, auto reset makes
                // this an error, and manual reset makes it a possible-endless-alarm warning.
                if (trigger.Trigger != null && trigger.Reset != null && trigger.Comparer.Match(trigger.Reset, trigger.Trigger))
                {
                    if (trigger.AutoReset)
                    {
                        ErrorLogger.Log(ErrorEvents.ERC_ALARM_VALUE_CONDITION_ALWAYS_TRUE, trigger.GetFullPathName(".", false), trigger.Reset.Value, trigger.Comparer.Type.ToDescription(), trigger.Trigger.Value);
                    }
                    else
                    {
                        WarningLogger.Log(WarningEvents.WRC_POSSIBLE_ENDLESS_ALARM, trigger.GetFullPathName(".", false), trigger.Reset.Value, trigger.Comparer.Type.ToDescription(), trigger.Trigger.Value);
                    }
                    return;
                }
            }

            if (trigger.AutoReset && trigger.Reset == null)
            {
                ErrorLogger.Log(ErrorEvents.ERC_ALARM_AUTORESET_WITHOUT_RESET, trigger.GetFullPathName(".", false));
            }
        }

        private static void EnableVariableValue(VariableValue varValue)
        {        
            if (varValue == null)
                return;

            // Must contain a proper running numer and so a proper value      
            if (varValue.VarSourceTagId > -1)
            {
                if (varValue.VarSourceTagId > 0)
                {
                    AddToActiveTagList(varValue.VarSourceTagId);
                }
                return;
            }

            var varItem = varValue.VariableItem;
            // A value without a variable item is logged; the message uses the value's text.
            if (varItem == null)
            {
                ErrorLogger.Log(ErrorEvents.ERI_DESCRIPTION_CANNOT_MAP_TAGID, _descritionPath, varValue.Value.ToString());
                return;
            }

            if (varItem.SourceLocation == DataSourceLocation.Variable)
            {
                AddToActiveVariableList(varItem.ObjectId);
            }
            else
            {
                var csUtils = CommunicationServiceUtils.Instance;

                // The endpoint and the bit filter both come from the same tag string as the value.
                string endPoint = csUtils.GetEndpointFromTagString(varValue.Value.ToString(), false);
                string bitFilter = csUtils.GetBitFilterFromTagString(varValue.Value.ToString());

                var varBase = ObjectCompiler.This.GetVariable(varItem.ObjectId);
                if (varBase == null)
                {
                    ErrorLogger.Log(ErrorEvents.ERI_DESCRIPTION_CANNOT_MAP_TAGID, _descritionPath, varValue.Value.ToString());
                    return;
                }
                if (varBase.HasTagSource)
                {
                    if (!(ProjectMgr.Instance.IsJVERLinux))
                    {
                        // The tag number is cached on the value, so later calls return early. When
                        // ProjectMgr.Instance.IsJVERLinux is true, the id stays negative and each
                        // call repeats the lookup.
                        varValue.VarSourceTagId = VarTagSourceMgr.AddTag(varBase, endPoint);

                        if (varValue.VarSourceTagId < VarTagSourceMgr.MinID)
                        {
                            ErrorLogger.Log(ErrorEvents.ERI_DESCRIPTION_CANNOT_MAP_TAGID, _descritionPath + " => " + varValue.Value.ToString().TrimStart(new[] { '@' }));
                        }
                        // Add to bitfilter building machine
                        varValue.BitFilter.Set(bitFilter);

                        // The tag id is added even when it fell below MinID and was logged.
                        AddToActiveTagList(varValue.VarSourceTagId);
                    }
                }
                else
                {
                    // Set to 0 and not -1 to:
                    //   => Show the related local available variables is used
                    //   => Otherwise this conditon is not equal to later code where NOT SOURCE is never used - We need to buld a bitfilter 
                    varValue.VarSourceTagId = 0;
                    // Add to bitfilter building machine
                    varValue.BitFilter.Set(bitFilter);

                    AddToActiveVariableList(varItem.ObjectId);
                }
            }
        }

        private static void AddTriggerReference(XmlNode parentNode, string triggerid)
        {
            // The parent must belong to a document, and a null trigger id is ignored.
            if ((parentNode == null) || (triggerid == null) || (parentNode.OwnerDocument == null))
                return;

            // An existing TriggerRef with the same Id stops the method, so an event never
            // references the same trigger twice.
            if (parentNode.SelectSingleNode("child::" + XmlTriggerReferenceElementName + "[@" + XmlIdAttributeName + "='" + triggerid + "']") != null)
                return;

            if (parentNode.OwnerDocument == null)
                return;

            XmlElement element = parentNode.AppendChild(parentNode.OwnerDocument.CreateElement(XmlTriggerReferenceElementName)) as XmlElement;

            if (element != null)
                element.SetAttribute(XmlIdAttributeName, triggerid);

        }
        #endregion
        #region Priorities

        /// <summary>
        /// Stores all priorities to ensure that it's created only once.
        /// </summary>
        private HashSet<Priority> PrioritySet { get; set; }

        private void ParsePriority(Priority prio, XmlElement refNodeParent)
        {
            // A null priority leaves the event's inline priority element in place.
            if (prio == null)
                return;

            // Each priority is written to the PriorityList once, using the HashSet's equality. If
            // writing fails, it is not recorded and is tried again at the next event.
            if (!PrioritySet.Contains(prio) && CreatePriorityNode(prio) != null)
            {
                PrioritySet.Add(prio);
            }

            // The inline child named after the priority's runtime type is replaced by a Ref
            // element of the same type name, whose Id is the priority number rather than a list
            // position.
            XmlNode oldReference = refNodeParent.SelectSingleNode("child::" + prio.GetType().Name);

            if (oldReference != null)
            {
                refNodeParent.RemoveChild(oldReference);
            }

            AddNewRefElement(refNodeParent, prio.GetType().Name, XmlIdAttributeName, prio.Prio.ToString(CultureInfo.InvariantCulture));
        }

        private XmlElement CreatePriorityNode(Priority prio)
        {
            // The priority is written under the PriorityList; its Description text becomes a value
            // reference and its Name becomes a string rid.
            var eventServicePriorityElement = prio.WriteToXml(_eventXmlDoc, _eventServicePriorityListElement, false);

            if (eventServicePriorityElement == null)
                return null;

            ReplaceDescriptionsInPriority(eventServicePriorityElement);
            ReplaceNamedAttributeWithRid(eventServicePriorityElement, IdProvider.String, XmlNameAttributeName);

            return eventServicePriorityElement;
        }
        #endregion
        #region VALIDATE

        internal static void ValidateReferencedTags()
        {
            // A separate pass that does not need Compile; it reads the workspace directly through
            // AlarmService.
            EventServiceParser.ValidateReferencedTagsInAlarmDescriptions();
        }

        private void ValidateReferencedTagsInAlarmDescriptions()
        {
            if ((AlarmService == null) || (AlarmService.Root == null))
                return;

            // Gathers events from every category at any depth below the root.
            var allAlarmEvents = AlarmService.Root.GetDescendands<CategoryItem>().SelectMany(catItem => catItem.GetDescendands<AlarmEventItem>());

            foreach (var eventItem in allAlarmEvents)
            {
                ValidateReferencedTagsInTriggers(eventItem);

                Description description = eventItem.Description;
                if (description != null)
                {
                    StringValue stringValue = description.Value as StringValue;
                    if (stringValue != null)
                    {
                        // Collects the nested-value indices that actually occur in the description
                        // text, so that only variables the text refers to are reported.
                        List<uint> ids = new List<uint>();
                        foreach (var text in StringValue.EnumerableNestedValueGroup(stringValue.Text))
                        {
                            try
                            {
                                if (!String.IsNullOrWhiteSpace(text.Value))
                                {
                                    uint? id = StringValue.ExtractSingleIndexFromString(text.Value);

                                    if (id.HasValue)
                                    {
                                        ids.Add(id.Value);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A group that cannot be parsed is traced as a warning and
                                // skipped, and the remaining groups are still checked.
                                Model.Instance.TraceEvent(JVTraceEventType.Warning, 0, "Error try to parse description text: " + ex.Message);
                            }
                        }

                        foreach (var nvVal in stringValue.EnumerableNestedDynamics())
                        {
                            VariableValue excepted = nvVal.Value as VariableValue;
                            // A nested variable is reported only when it is invalid and its key is
                            // among the indices found in the text. A variable whose item is gone
                            // is reported by the name "<deleted>".
                            if (excepted != null && !IsValidVariable(excepted) && ids.Contains(nvVal.Key))
                            {
                                if (excepted.VariableItem != null)
                                {

                                    ErrorLogger.Log(ErrorEvents.ERC_CANNOT_FIND_VARIABLE_IN_ALARM_DESCRIPTION, -1, excepted.VariableItem.Name, eventItem.Name);
                                }
                                else
                                {
                                    ErrorLogger.Log(ErrorEvents.ERC_CANNOT_FIND_VARIABLE_IN_ALARM_DESCRIPTION, -1, "<deleted>", eventItem.Name);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ValidateReferencedTagsInTriggers(TreeCompositeBaseItem compositeBaseItem)
        {
            // Only the Source and Trigger values of each trigger are checked here.
            foreach (var trigger in compositeBaseItem.GetDescendands<TriggerItem>())
            {
                VariableValue source = trigger.Source as VariableValue;
                if (source != null && !IsValidVariable(source))
                {
                    ErrorLogger.Log(ErrorEvents.ERC_CANNOT_FIND_VARIABLE_IN_ALARM_SOURCE, -1, source.Name, trigger.Name);
                }
                VariableValue trg = trigger.Trigger as VariableValue;
                if (trg != null && !IsValidVariable(trg))
                {
                    ErrorLogger.Log(ErrorEvents.ERC_CANNOT_FIND_VARIABLE_IN_ALARM_TRIGGER, -1, trg.Name, trigger.Name);
                }
            }
        }

        private bool IsValidVariable(VariableValue variableValue)
        {
            // A variable counts as valid only when it has a value and an existing variable item
            // that is not marked for deletion.
            if (variableValue == null || variableValue.Value == null)
                return false;
            if (variableValue.VariableItem == null || variableValue.VariableItem.MarkedToDelete)
                return false;

            return true;
        }
        #endregion
    }
    #endregion
}
