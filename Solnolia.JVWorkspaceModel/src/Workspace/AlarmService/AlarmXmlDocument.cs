/*
 * Ties an XmlDocument to an alarm service file: loading fills the file's model, and saving writes
 * the model back into the DOM. Load lets XmlDocument parse first, then reads the EventService
 * section, the EventControlList and the dialog sections, in that order. The Save overloads write
 * the same sections before serializing. Each write builds its section in a new element and swaps
 * it in for the old one, so other content survives a round trip. Exceptions are traced and
 * swallowed, which stops the remaining sections but lets Load and Save finish.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVWorkspaceModel.Properties;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    /// <summary>
    /// XmlDocument for the alarm service file.
    /// EventHandling
    ///   EventControlList
    ///     EventControl
    ///     EventControl
    ///   EventService
    ///     Root
    ///       Object
    ///       Object
    ///         Value
    ///       Object
    /// </summary>
    [ComVisible(false)]
    public class AlarmXmlDocument : XmlDocument
    {
        #region Constant Xml Identifiers

        public const string XmlDescriptionElement = "Description";
        public const string XmlIDAttribute = "Id";
        public const string XmlNameAttribute = "Name";
        public const string XmlResourceIDAttribute = "ResourceID";
        public const string XmlTextSourceElement = "TextSource";
        public const string XmlActivatedAttribute = "Activated";
        public const string XmlElementTypeAttribute = "Type";
        public const string XmlTextElementValueName = "Value";
        public const string XmlPriorityElementName = "Priority";
        public const string XmlAckUserLevelAttribute = "AckUserLevel";
        public const string XmlEventDialogModeAttribute = "DialogMode";
        public const string XmlLogToFileAttribute = "LogToFile";
        public const string XmlMustAckAttribute = "MustAck";

        public const string XmlActiveColorAttribute = "ActiveColor";
        public const string XmlAckColorAttribute = "AckColor";
        public const string XmlInactiveColorAttribute = "InactiveColor";
        public const string XmlTriggerValueElement = "TriggerValue";
        public const string XmlTriggerValueElement2 = "TriggerValue2";
        public const string XmlTriggerDelayElement = "TriggerDelay";
        public const string XmlSourceValueElement = "SourceValue";
        public const string XmlComparerElement = "Comparer";
        public const string XmlResetValueElement = "ResetValue";
        public const string XmlAutoResetAttribute = "AutoReset";
        public const string XmlSkipLogAutoResetAttribute = "SkipLogAutoReset";
        public const string XmlResetUserLevelAttribute = "ResetLevel";

        public const string XmlControllerPollingFreqAttribute = "PollingFreq";
        public const string XmlControllerCallbackPortAttribute = "CallbackPort";

        public const string XmlActiveMacroAttribute = "ActiveMacroId";
        public const string XmlInactiveMacroAttribute = "InactiveMacroId";
        public const string XmlAckMacroAttribute = "AckMacroId";
        public const string XmlEventRootElementName = "EventHandling";
        public const string XmlEventStateListElementName = "EventStateList";
        public const string XmlEventStateElementName = "EventState";


        #endregion

        #region Properties

        /// <summary>
        /// Null when the document was created with the parameterless constructor. In that case
        /// every section reader and writer returns at once, and the document stays plain XML.
        /// </summary>
        public AlarmServiceFile AlarmServiceFile { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Object created from XML file and MUST NOT have an AlarmServiceFile
        /// </summary>
        public AlarmXmlDocument() { }

        public AlarmXmlDocument(AlarmServiceFile alarmServiceFile)
        {
            AlarmServiceFile = alarmServiceFile;
        }

        #endregion

        #region Persistency

        /// <summary>
        /// Imports the specified XmlReader object into the current document.
        /// </summary>
        /// <param name="reader">The XmlReader object to import.</param>
        public override void Load(XmlReader reader)
        {
            // The model is filled only after the base class has parsed the whole input, because
            // the section readers query DocumentElement.
            base.Load(reader);
            InternalLoad();
        }

        /// <summary>
        /// Saves the current XmlDocument to the specified XmlWriter.
        /// </summary>
        /// <param name="writer"/>
        public override void Save(XmlWriter writer)
        {
            // The DOM is refreshed from the model before the base class serializes it, so the
            // written output reflects the current model.
            InternalSave();
            base.Save(writer);
        }

        /// <summary>
        /// Saves the current XmlDocument to the specified TextWriter.
        /// </summary>
        /// <param name="writer"/>
        public override void Save(TextWriter writer)
        {
            InternalSave();
            base.Save(writer);
        }

        /// <summary>
        /// Creates Root Element
        /// </summary>
        public XmlElement CreateRootElement()
        {
            return CreateRootElement(XmlEventRootElementName);
        }

        /// <summary>
        /// Call this only on a document without a root. XmlDocument allows one declaration and one
        /// document element, so a second call throws. The declaration is appended first so that it
        /// comes before the root.
        /// </summary>
        public XmlElement CreateRootElement(string rootElementName)
        {
            var xmlDeclaration = CreateXmlDeclaration("1.0", "utf-8", null);
            AppendChild(xmlDeclaration);
            return AppendChild(CreateElement(rootElementName)) as XmlElement;
        }

        #endregion

        #region XML DocumentSerialization

        private void InternalLoad()
        {
            try
            {
                // Empty input gets a fresh EventHandling root so that later saves have somewhere
                // to write, and nothing is read into the model.
                if (DocumentElement == null)
                {
                    CreateRootElement();
                }
                else
                {
                    // An exception in one reader skips the readers after it, because all three
                    // share the catch below.
                    ReadEventServiceNode();
                    ReadEventControlNode();
                    ReadEventDlgNode();
                }
            }
            catch (Exception e)
            {
                // Errors go to the trace output and are not rethrown, so a malformed file does not
                // raise to the caller of Load.
                Trace.WriteLine(e.ToString());
            }
        }

        private void InternalSave()
        {
            try
            {
                if (DocumentElement == null)
                {
                    // A document saved before anything was loaded gets its root here.
                    CreateRootElement();
                }
                if (DocumentElement == null) // Should never be true. Only to avoid compiler warning.
                {
                    return;
                }

                // As with loading, an exception in one writer skips the writers after it and the
                // version stamp.
                WriteEventServiceNode();
                WriteEventControlNode();
                WriteEventDlgNode();

                // Every save stamps a fixed product version attribute on the root, overwriting any
                // value that came from the loaded file.
                DocumentElement.SetAttribute("ProductVersion", "5.7.2.7013");
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Reads the modal and non-modal alarm lists, then the information dialog size. Each
        /// missing element returns early, so without a ModalEventDialog neither the non-modal list
        /// nor the information size is read. The descendant:: axis matches at any depth below the
        /// root.
        /// </summary>
        private void ReadEventDlgNode()
        {
            if (AlarmServiceFile == null)
            {
                return;
            }
            if (DocumentElement == null)
            {
                return;
            }

            // ModalEventDialog
            var modalEventDlgElement = DocumentElement.SelectSingleNode("descendant::ModalEventDialog") as XmlElement;
            if (modalEventDlgElement == null)
            {
                return;
            }
            // The list reader receives the dialog element's first child, so a leading comment
            // inside the element would be passed instead of the list.
            AlarmServiceFile.ModalAlarmList.ReadFromXml(this, modalEventDlgElement.FirstChild, AlarmServiceFile.Project.Guid);

            // NonModalEventDialog
            var nonModalEventDlgElement = DocumentElement.SelectSingleNode("descendant::NonModalEventDialog") as XmlElement;
            if (nonModalEventDlgElement == null)
            {
                return;
            }
            AlarmServiceFile.NonModalAlarmList.ReadFromXml(this, nonModalEventDlgElement.FirstChild, AlarmServiceFile.Project.Guid);

            var eventInfoElement = DocumentElement.SelectSingleNode("descendant::EventInformationDialog") as XmlElement;
            if (eventInfoElement == null)
            {
                return;
            }
            // The size comes from a Size child element when present, and otherwise from a Size
            // attribute, which is the form WriteEventDlgNode writes.
            var node = eventInfoElement.SelectSingleNode("child::Size");
            if (node == null)
            {
                AlarmServiceFile.EventInformationSize = eventInfoElement.GetSizeAttribute("Size");
            }
            else
            {
                AlarmServiceFile.EventInformationSize = XmlConverter.GetSizeFromSerializedSize(node.InnerXml);
            }
        }

        /// <summary>
        /// Each dialog list is first written into a detached element. The existing element in the
        /// document is replaced only when that write returns non-null, so a failed write keeps the
        /// previous content.
        /// </summary>
        private void WriteEventDlgNode()
        {
            if (AlarmServiceFile == null)
            {
                return;
            }

            XmlElement modalEventElement = CreateElement("ModalEventDialog");
            if (AlarmServiceFile.ModalAlarmList.WriteToXml(this, modalEventElement, false) != null)
            {
                if (DocumentElement != null)
                {
                    var existingModalEventNode = DocumentElement.SelectSingleNode("descendant::ModalEventDialog");
                    if (existingModalEventNode != null)
                    {
                        // RemoveChild is called on DocumentElement, so the node found by the
                        // descendant search must be a direct child of the root.
                        DocumentElement.RemoveChild(existingModalEventNode);
                    }
                    DocumentElement.AppendChild(modalEventElement);
                }
            }

            XmlElement nonModalEventElement = CreateElement("NonModalEventDialog");
            if (AlarmServiceFile.NonModalAlarmList.WriteToXml(this, nonModalEventElement, false) != null)
            {
                if (DocumentElement != null)
                {
                    var existingNonModalEventNode = DocumentElement.SelectSingleNode("descendant::NonModalEventDialog");
                    if (existingNonModalEventNode != null)
                    {
                        DocumentElement.RemoveChild(existingNonModalEventNode);
                    }
                    DocumentElement.AppendChild(nonModalEventElement);
                }
            }

            if (DocumentElement != null)
            {
                // The information dialog element is reused when present and created otherwise.
                var eventInfoElement = (DocumentElement.SelectSingleNode("descendant::EventInformationDialog") ??
                                          DocumentElement.AppendChild(CreateElement("EventInformationDialog"))) as XmlElement;
                if (eventInfoElement != null)
                {
                    // RemoveAll drops the old attributes and any children, such as a Size child
                    // element, before the size is written again as a single attribute.
                    eventInfoElement.RemoveAll();
                    eventInfoElement.AddSizeAttribute(AlarmServiceFile.EventInformationSize, "Size");
                }
            }
        }

        private void ReadEventControlNode()
        {
            if (AlarmServiceFile == null)
            {
                return;
            }
            if (DocumentElement == null)
            {
                return;
            }

            // The path has no axis prefix, so it selects a direct EventControlList child of the
            // root. When there is none, the list reader gets null, returns false and keeps its
            // current items.
            AlarmServiceFile.AlarmControls.ReadFromXml(this, DocumentElement.SelectSingleNode(AlarmControlList.XmlElementName));
        }

        private void WriteEventControlNode()
        {
            if (AlarmServiceFile == null)
            {
                return;
            }

            if (DocumentElement != null)
            {
                // The old list element is detached first so that the new one is appended at the
                // end of the root.
                var existingRootNode = DocumentElement.SelectSingleNode(AlarmControlList.XmlElementName);
                if (existingRootNode != null)
                {
                    DocumentElement.RemoveChild(existingRootNode);
                }
                // If writing fails, the old element is put back, now as the last child of the
                // root.
                if (AlarmServiceFile.AlarmControls.WriteToXml(this, DocumentElement, false) == null)
                {
                    // Add old node when the newly added can not be written
                    if (existingRootNode != null)
                    {
                        DocumentElement.AppendChild(existingRootNode);
                    }
                }
            }
        }

        /// <summary>
        /// Requires the file's Root. The Root subtree is read only after the service settings have
        /// parsed successfully from the EventService element.
        /// </summary>
        private void ReadEventServiceNode()
        {
            if (AlarmServiceFile == null || AlarmServiceFile.Root == null)
            {
                return;
            }
            if (DocumentElement == null)
            {
                return;
            }

            // EventService
            var alarmServiceElement = DocumentElement.SelectSingleNode("child::EventService") as XmlElement;
            if (alarmServiceElement == null)
            {
                return;
            }
            // When the service parse returns false, the Root objects stay unread.
            if (!AlarmServiceFile.Service.FromXml(alarmServiceElement, AlarmServiceFile.Project.Guid))
            {
                return;
            }
            AlarmServiceFile.Root.ReadFromXml(this, alarmServiceElement.SelectSingleNode("child::Root"), AlarmServiceFile.Project.Guid);
        }

        private void WriteEventServiceNode()
        {
            if (AlarmServiceFile == null || AlarmServiceFile.Root == null)
            {
                return;
            }

            // The service settings build the EventService element, and the Root subtree is written
            // inside it. The existing EventService child is replaced only when the Root write
            // succeeds.
            var alarmServiceElement = AlarmServiceFile.Service.ToXml(CreateElement("EventService"));
            if (AlarmServiceFile.Root.WriteToXml(this, alarmServiceElement, false) != null)
            {
                if (DocumentElement != null)
                {
                    var existingControlNode = DocumentElement.SelectSingleNode("child::EventService") as XmlElement;
                    if (existingControlNode != null)
                    {
                        DocumentElement.RemoveChild(existingControlNode);
                    }
                    DocumentElement.AppendChild(alarmServiceElement);
                }
            }
        }

        #endregion

        #region Static Helper

        /// <summary>
        /// Returns defaultValue when the node, the name or the attribute is missing, or when the
        /// text does not parse. Example: Id="42" gives 42, while Id="4x" or no Id gives
        /// defaultValue.
        /// </summary>
        public static int GetAttributeValueAsInt(XmlNode node, string attributeName, int defaultValue)
        {
            if (node == null || attributeName == null || node.Attributes == null || node.Attributes.Count < 1)
            {
                return defaultValue;
            }

            var attributeNode = node.Attributes.GetNamedItem(attributeName);
            if (attributeNode != null && attributeNode.Value != null)
            {
                int value;
                if (int.TryParse(attributeNode.Value, out value))
                {
                    return value;
                }
            }

            return defaultValue;
        }

        public static string GetAttributeValueAsString(XmlNode node, string attributeName, string defaultValue)
        {
            if (node == null || attributeName == null || node.Attributes == null || node.Attributes.Count < 1)
            {
                return defaultValue;
            }

            var attributeNode = node.Attributes.GetNamedItem(attributeName);
            if (attributeNode != null)
            {
                // A present attribute's text is returned unparsed, and defaultValue is used only
                // when the attribute is absent.
                return attributeNode.Value;
            }

            return defaultValue;
        }

        public static bool GetAttributeValueAsBool(XmlNode node, string attributeName, bool defaultValue)
        {
            if (node == null || attributeName == null || node.Attributes == null || node.Attributes.Count < 1)
            {
                return defaultValue;
            }

            var attributeNode = node.Attributes.GetNamedItem(attributeName);
            if (attributeNode != null && attributeNode.Value != null)
            {
                bool value;
                // JVConvert.ToBool does the parsing, and text it rejects yields defaultValue.
                if (Solnolia.Common.Contracts.Conversion.JVConvert.ToBool(attributeNode.Value, out value))
                {
                    return value;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Nullable variant: a null default lets the caller tell an absent or unparsable attribute
        /// apart from an explicit true or false.
        /// </summary>
        public static bool? GetAttributeValueAsBool(XmlNode node, string attributeName, bool? defaultValue)
        {
            if (node == null || attributeName == null || node.Attributes == null || node.Attributes.Count < 1)
            {
                return defaultValue;
            }

            var attributeNode = node.Attributes.GetNamedItem(attributeName);
            if (attributeNode != null && attributeNode.Value != null)
            {
                bool value;
                if (Solnolia.Common.Contracts.Conversion.JVConvert.ToBool(attributeNode.Value, out value))
                {
                    return value;
                }
            }

            return defaultValue;
        }

        internal static uint GetAttributeValueAsUInt(XmlNode node, string attributeName, uint defaultValue)
        {
            if (node == null || attributeName == null || node.Attributes == null || node.Attributes.Count < 1)
            {
                return defaultValue;
            }

            var attributeNode = node.Attributes.GetNamedItem(attributeName);
            if (attributeNode != null && attributeNode.Value != null)
            {
                uint value;
                // uint.TryParse rejects negative numbers and values above uint.MaxValue, so "-1"
                // and "4294967296" both fall back to defaultValue.
                if (uint.TryParse(attributeNode.Value, out value))
                {
                    return value;
                }
            }

            return defaultValue;
        }

        internal static uint? GetAttributeValueAsUInt(XmlNode node, string attributeName, uint? defaultValue)
        {
            if (node == null || attributeName == null || node.Attributes == null || node.Attributes.Count < 1)
            {
                return defaultValue;
            }

            var attributeNode = node.Attributes.GetNamedItem(attributeName);
            if (attributeNode != null && attributeNode.Value != null)
            {
                uint value;
                if (uint.TryParse(attributeNode.Value, out value))
                {
                    return value;
                }
            }

            return defaultValue;
        }

        internal static string GetChildWithTextNode(XmlNode parent, String nodeName)
        {
            if (parent == null || nodeName == null)
            {
                return null;
            }

            // nodeName is concatenated into an XPath expression, so it must be a valid name step.
            // Only the first matching child is used, and its InnerText joins all descendant text.
            var node = parent.SelectSingleNode("child::" + nodeName);
            return node == null ? null : node.InnerText;
        }

        internal static XmlElement WriteChildTextNode(XmlElement parent, String childNodeName, String value)
        {
            if (parent == null || childNodeName == null || value == null)
            {
                return null;
            }

            if (parent.OwnerDocument != null)
            {
                // The child is created in the parent's namespace, so it stays in the same
                // namespace as its parent.
                var child = parent.OwnerDocument.CreateElement(childNodeName, parent.NamespaceURI);
                var textChild = parent.OwnerDocument.CreateTextNode(value);
                child.AppendChild(textChild);
                parent.AppendChild(child);
                return child;
            }
            return null;
        }

        #endregion



    }
}
