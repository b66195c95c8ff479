/*
 * Builds one compiled event from its XML node and writes it to the compiler stream. The event is
 * either a container of conditional sub events or a leaf with parameters, conditions, macro
 * references and a hotkey registration. A sub event is itself an Event built through the same
 * constructor; it is stored by its condition string and serialized recursively inside its parent.
 * Parameters must be parsed before EventConditions.Create runs, because conditions look their
 * parameters up in ListParams. A failure while reading the node makes the event invalid by setting
 * its RID to -1.
 */
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects.Macros;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Events
{
    public class Event : ISerialize
    {
        private readonly ObjectsBase m_Parent;
        private readonly XmlNode m_xmlNode;
        private int m_nRID;
        private int m_nSubRID;
        private string m_sName = "";
        private List<EventParameter> m_listParams = new List<EventParameter>();
        private List<int> m_listMacroRID = new List<int>();
        private List<Macro> m_listMacros = new List<Macro>();
        private readonly EventConditions _eventConditions;

        // key = condition in string-form (e.g "DiagCode=0x0001"), value = the event related to
        protected Dictionary<string, Event> m_dictConditionalEvents = new Dictionary<string, Event>();

        #region Event()
        /// <summary>
        /// With a null node the RID stays 0 and no EventConditions is created, so the event is
        /// invalid and Condition returns null.
        /// </summary>
        public Event(XmlNode xmlNode, ObjectsBase parent)
        {
            m_Parent = parent;
            if (xmlNode == null)
            {
                return;
            }

            m_xmlNode = xmlNode;
            _eventConditions = new EventConditions(xmlNode, this);

            try
            {
                m_nRID = JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "ID"));
                m_sName = XmlUtils.GetXmlProperty(m_xmlNode, "Name");

                //create sub events and add it to m_dictSubEvents
                XmlNodeList xmlSubEvents = m_xmlNode.SelectNodes("SubEvents/Event");
                if (xmlSubEvents.Count > 0)
                {
                    int nSubRID = 1;

                    //Iterate through subevents
                    foreach (XmlNode node in xmlSubEvents)
                    {
                        Event subEvent = new Event(node, m_Parent);
                        // Validity is checked against the sub event's own ID before that ID is
                        // replaced by the parent's RID. Sub events get SubRID 1, 2, ... in
                        // document order, counting only valid ones. Two sub events with the same
                        // condition string share one key, and the later one replaces the earlier.
                        if(subEvent.IsValid)
                        {
                            subEvent.SubRID = nSubRID++;
                            subEvent.RID = m_nRID;
                            m_dictConditionalEvents[subEvent.Condition.Value] = subEvent;
                        }
                    }
                }
                else
                {
                    // Empty names in the comma-separated Param list are skipped without using up
                    // an index, so "Tag,,Value" yields Tag at 1 and Value at 2.
                    int nArrayIndex = 1;
                    string property = XmlUtils.GetXmlProperty(m_xmlNode, "Param");
                    string[] parts = property.Split(',');
                    foreach (string param in parts)
                    {
                        EventParameter p = new EventParameter(param, nArrayIndex);
                        if (p.IsValid)
                        {
                            m_listParams.Add(p);
                            nArrayIndex++;
                        }
                    }

                    // Must follow the parameter loop, since conditions refer to parameters by
                    // name.
                    _eventConditions.Create();

                    property = XmlUtils.GetXmlProperty(m_xmlNode, "Macros");
                    // Macro IDs are separated by '|' and values below 1 are ignored. An ID that
                    // does not resolve to a Macro object is logged with error 2001 and dropped
                    // from both lists, so m_listMacros and m_listMacroRID stay index-aligned.
                    parts = property.Split('|');
                    foreach (string s in parts)
                    {
                        int nMacroRID = JVConvert.toInt(s);
                        if (nMacroRID >= 1)
                        {
                            ObjectsBase pObj = ObjectCompiler.This.GetObjectByID(nMacroRID);
                            if (pObj == null || pObj.GetType() != typeof (Macro))
                            {
                                ErrorLogger.Log(2001, parent.RID, nMacroRID);
                                continue;
                            }

                            m_listMacros.Add((Macro) pObj);
                            m_listMacroRID.Add(nMacroRID);
                        }
                    }

                    #region add to HotKeyMgr
                    // A nonzero numeric KeyCode takes precedence; otherwise the textual Hotkey
                    // property is registered under the parent object's RID.
                    int keyCode = XmlUtils.GetXmlPropertyAsInt(m_xmlNode, "", "KeyCode");
                    if (keyCode != 0)
                    {
                        HotKeyMgr.Add(m_Parent.RID, this, keyCode);
                    }
                    else
                    {
                        HotKeyMgr.Add(m_Parent.RID, this, XmlUtils.GetXmlProperty(m_xmlNode, "Hotkey"));
                    }
                    #endregion
                }
            }
            catch
            {
                // Any exception in the parsing above is logged with 2002 and makes IsValid false;
                // items already added to the lists before the exception remain.
                ErrorLogger.Log(2002, parent.RID, m_sName);
                m_nRID = -1;
            }
        }
        #endregion

        public bool IsValid
        {
            get { return m_nRID > 0; }
        }

        public ObjectsBase Parent
        {
            get { return m_Parent; }
        }
        
        public int RID
        {
            get { return m_nRID; }
            set { m_nRID = value; }
        }

        public string Name
        {
            get { return m_sName; }
        }

        public int SubRID
        {
            get { return m_nSubRID; }
            set { m_nSubRID = value; }
        }

        public List<EventParameter> ListParams
        {
            get { return m_listParams; }
        }

        /// <summary>
        /// A container event reports the union of its sub events' macros, resolved recursively, and
        /// ignores its own list. A leaf returns its own macros. Both cases keep first-seen order
        /// and drop duplicates.
        /// </summary>
        public List<Macro> Macros
        {
            get
            {
                List<Macro> macros = new List<Macro>();
                if (m_dictConditionalEvents.Count > 0)
                {
                    foreach (string key in m_dictConditionalEvents.Keys)
                    {
                        Event ev = m_dictConditionalEvents[key];
                        foreach (Macro macro in ev.Macros)
                        {
                            if (!macros.Contains(macro))
                            {
                                macros.Add(macro);
                            }
                        }
                    }
                }
                else
                {
                    foreach (Macro macro in m_listMacros)
                    {
                        if (!macros.Contains(macro))
                        {
                            macros.Add(macro);
                        }
                    }
                }

                return macros;
            }
        }

        public EventConditions Condition
        {
            get { return _eventConditions; }
        }

        /// <summary>
        /// Returns a new list on each call, so adding to it does not change the event.
        /// </summary>
        public List<Event> ConditionalEvents
        {
            get
            {
                List<Event> events = new List<Event>();
                foreach (string key in m_dictConditionalEvents.Keys)
                {
                    Event ev = m_dictConditionalEvents[key];
                    events.Add(ev);
                }

                return events;
            }
        }

        protected List<ISerialize> SerializeParams
        {
            get
            {
                List<ISerialize> items = new List<ISerialize>();
                foreach (EventParameter param in m_listParams)
                {
                    items.Add(param);
                }

                return items;
            }
        }

        /// <summary>
        /// Adds the platform's hidden parameter names for this event ID, skipping any already
        /// present as visible parameters (compared without case). The added ones are numbered after
        /// the visible ones. Example: with visible "Tag" and "Value" and hidden "Flags" and "tag",
        /// only "Flags" is added, with index 3.
        /// </summary>
        protected List<ISerialize> SerializeHiddenParams
        {
            get
            {
                List<ISerialize> items = new List<ISerialize>();
                int counter = m_listParams.Count + 1;

                List<string> hiddenParams = PlatformMgr.GetHiddenEventParamter(m_nRID);
                foreach (string hiddenParam in hiddenParams)
                {
                    bool isContained = false;
                    foreach (EventParameter param in m_listParams)
                    {
                        if (param.Name.Equals(hiddenParam, System.StringComparison.OrdinalIgnoreCase))
                        {
                            isContained = true;
                            break;
                        }
                    }

                    if (!isContained)
                    {
                        EventParameter p = new EventParameter(hiddenParam, counter);
                        if (p.IsValid)
                        {
                            items.Add(p);
                            counter++;
                        }
                    }
                }
                return items;
            }
        }

        protected List<ISerialize> SerializeSubEvents
        {
            get
            {
                List<ISerialize> items = new List<ISerialize>();
                foreach (string key in m_dictConditionalEvents.Keys)
                {
                    Event ev = m_dictConditionalEvents[key];
                    items.Add(ev);
                }

                return items;
            }
        }

        /// <summary>
        /// save an event header
        /// </summary>
        /// <param name="writer"></param>
        public void Save(CompilerStreamWriter writer)
        {
            // The order here is the stream layout: header, SubRID, parameter names, macro RIDs,
            // nested sub events, conditions, then hidden parameters. oWriter.Close() comes last,
            // after everything belonging to this object is written.
            ObjectWriter oWriter = new ObjectWriter(writer, ItemType.Event, m_nRID, 4);
            writer.Write(m_nSubRID);

            CollectionWriter cWriter = new CollectionWriter(writer);
            cWriter.WriteItems(SerializeParams, CollectionType.EventParams);
            cWriter.WriteRIDList(m_listMacroRID, CollectionType.Macros, false);
            cWriter.WriteItems(SerializeSubEvents, CollectionType.Events);
            _eventConditions.Save(writer);
            cWriter.WriteItems(SerializeHiddenParams, CollectionType.EventHiddenParams);
            oWriter.Close();
        }

    }
}
