/*
 * Rewrites tag-based and variable-change events in a project XML document and in the mask files it
 * references into OnDataChange events that address variable objects. Convert first gathers, from
 * objects of the working-set, data-mask and soft-key-mask classes, the OnDataChange and
 * OnVarChange event nodes and the resolved paths of their mask files, then converts the two event
 * lists in place. After that, each distinct mask file is loaded, its root-level events are sorted
 * and converted by the same two methods, and the file is saved only when something changed. The
 * document, working directory, variable lookups and logging come from the inherited base
 * converter.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter.Communication
{
    public class JVCommEventConverter : JVCommBaseConverter
    {
        /// <summary>
        /// Static entry point: builds a converter over the given document and variable tables and
        /// runs the whole conversion once, editing the document in place.
        /// </summary>
        public static void DoConvert(object parent, XmlDocument xmlDoc, Dictionary<string, VariableItem> dictVariables, Dictionary<uint, string> listVariables, PlatformType ePlatform)
        {
            JVCommEventConverter jvConverter = new JVCommEventConverter(parent, xmlDoc, dictVariables, listVariables, ePlatform);
            jvConverter.Convert();
        }

        public JVCommEventConverter(object parent, XmlDocument xmlDoc, Dictionary<string, VariableItem> dictVariables, Dictionary<uint, string> listVariables, PlatformType ePlatform)
            : base(parent, xmlDoc, dictVariables, listVariables, ePlatform)
        {
        }

        protected void Convert()
        {
            // Without a root element there are no objects to query, so nothing is changed and no
            // mask file is touched.
            if (this.Document == null || Document.DocumentElement == null)
                return;

            // Keyed by the lower-cased path, so a mask referenced by several objects, even with
            // different letter case, is converted and saved only once.
            Dictionary<string, string> dictMaskFiles = new Dictionary<string, string>();
            List<XmlNode> listOnDataChangeEvents = new List<XmlNode>();
            List<XmlNode> listOnVarChangeEvents = new List<XmlNode>();

            // All three classes are collected before any conversion starts, so the lists hold
            // every matching event of the document.
            LoadMasks(ResXML.CWORKINGSET, listOnDataChangeEvents, listOnVarChangeEvents, dictMaskFiles);
            LoadMasks(ResXML.CDATAMASK, listOnDataChangeEvents, listOnVarChangeEvents, dictMaskFiles);
            LoadMasks(ResXML.CSOFTKEYMASK, listOnDataChangeEvents, listOnVarChangeEvents, dictMaskFiles);

            this.ConvertOnDataChange(listOnDataChangeEvents);
            this.ConvertOnVarChange(listOnVarChangeEvents);
            this.ConvertMaskFiles(dictMaskFiles);
        }

        /// <summary>
        /// Renames each OnVarChange event and its sub-events to OnDataChange with the platform's id
        /// for that name, and rewrites conditions of the form "name=number" whose number is a
        /// variable object id. Returns false for an empty list, otherwise true, because each event
        /// is renamed even when no condition is rewritten.
        /// </summary>
        private bool ConvertOnVarChange(List<XmlNode> listOnVarChangeEventNodes)
        {
            bool bResult = false;
            if (listOnVarChangeEventNodes.Count < 1)
                return bResult;

            // The id is looked up once by the OnDataChange name, because the events are being
            // turned into that event type.
            int id = JVPlatformMgr.GetEventIDFromName(_ePlatform, ResXML.ONDATACHANGE);
            foreach (XmlNode nodeEvent in listOnVarChangeEventNodes)
            {
                XmlUtils.SetPropertyValue(nodeEvent, ResXML.ID, id.ToString(), false);
                XmlUtils.SetPropertyValue(nodeEvent, ResXML.NAME, ResXML.ONDATACHANGE, false);
                bResult = true;

                XmlNodeList nodesSubEvent = nodeEvent.SelectNodes(ResXML.SUBEVENTS + "/" + ResXML.EVENT);
                foreach (XmlNode nodeSubEvent in nodesSubEvent)
                {
                    XmlUtils.SetPropertyValue(nodeSubEvent, ResXML.ID, id.ToString(), false);
                    XmlUtils.SetPropertyValue(nodeSubEvent, ResXML.NAME, ResXML.ONDATACHANGE, false);

                    string strRes = XmlUtils.GetPropertyValue(nodeSubEvent, ResXML.CONDITIONS);
                    if (string.IsNullOrEmpty(strRes))
                        continue;

                    // A condition with no '=' or with more than one splits into a count other than
                    // two and is left as it is.
                    string[] str = strRes.Split(new char[] { '=', });
                    if (str.Length != 2)
                        continue;
                    //Extract numeric value of id
                    uint varid = JVConvert.ToUInt(str[1]);
                    string strIdentifier;
                    //Check if id relates to variable object
                    if (!this.IsVariableObject(varid, out strIdentifier))
                        continue;

                    // The condition is rebuilt from the parsed numeric id, e.g. "X=0049" becomes
                    // "Variable=@49", matching the object reference used by OnDataChange
                    // conditions.
                    strRes = "Variable=@" + varid;
                    XmlUtils.SetPropertyValue(nodeSubEvent, ResXML.CONDITIONS, strRes, false);
                }
            }

            return bResult;
        }

        private bool ConvertOnDataChange(List<XmlNode> listOnDataChangeEventNodes)
        {
            bool bResult = false;
            foreach (XmlNode nodeEvent in listOnDataChangeEventNodes)
            {
                //example for ONDATACHANGE
                //<Events>
                //  <Event name="OnDataChange">
                //    <SubEvents>
                //      <Event name="DataChange" param="2,Tag,@87">
                //        <Actions action="Event">
                //          <SendControlEvent ctrl="352" evt="2"/>
                //        </Actions>
                //      </Event>
                //    </SubEvents>
                //  </Event>
                //</Events>	

                XmlNodeList nodesSubEvent = nodeEvent.SelectNodes(ResXML.SUBEVENTS + "/" + ResXML.EVENT);
                foreach (XmlNode nodeSubEvent in nodesSubEvent)
                {
                    string strRes = XmlUtils.GetPropertyValue(nodeSubEvent, ResXML.PARAM);
                    //Convert param: i.e. 1,Tag,49
                    if (!string.IsNullOrEmpty(strRes))
                    {
                        string[] str = strRes.Split(new char[] { ',' });
                        // Params with two or four parts, or with a middle part other than Tag, are
                        // kept unchanged.
                        if (str.Length == 3)
                        {
                            if (str[1].Equals("Tag", StringComparison.OrdinalIgnoreCase))
                            {
                                strRes = str[0] + ",Variable," + str[2];
                                XmlUtils.SetPropertyValue(nodeSubEvent, ResXML.PARAM, strRes, false);
                                bResult = true;
                            }
                        }
                    }

                    strRes = XmlUtils.GetPropertyValue(nodeSubEvent, ResXML.CONDITIONS);
                    if (string.IsNullOrEmpty(strRes))
                        continue;

                    string[] strsplit = strRes.Split(new char[] { '=', });
                    if (strsplit.Length != 2)
                        continue;

                    //Extract Tag
                    string tag = strsplit[1];
                    // The whole text after '=' is used as the tag, so "X=Speed" looks up "Speed",
                    // and if that variable has object id 12 the condition becomes "Variable=@12".
                    VariableItem var = FindVariableFromTag(tag);
                    if (var != null)
                    {
                        strRes = "Variable=@" + var.ObjectID;
                        XmlUtils.SetPropertyValue(nodeSubEvent, ResXML.CONDITIONS, strRes, false);
                        bResult = true;
                    }
                    else
                    {
                        //Tag not resolved
                        string subEventName = XmlUtils.GetPropertyValue(nodeSubEvent, ResXML.NAME);
                        // An unresolved tag leaves the old condition in place and is reported with
                        // the tag and the sub-event name, and the loop goes on with the next
                        // sub-event.
                        this.Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_CONVERT_TAG_IN_EVENT, tag, subEventName));
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Appends to the caller's lists every Events/Event child of each object whose class
        /// attribute equals the given name, sorted by its exact, case-sensitive event name, and
        /// records the object's model path as an absolute mask file path. Objects without a path
        /// still contribute their events.
        /// </summary>
        protected void LoadMasks(string sClassName, List<XmlNode> listOnDataChangeEventNodes, List<XmlNode> listOnVarChangeEventNodes, Dictionary<string, string> dictMaskFiles)
        {
            XmlNodeList nodeVars = Document.DocumentElement.SelectNodes(ResXML.OBJECTS + "/" + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" + sClassName + "']");
            foreach (XmlNode nodeVar in nodeVars)
            {
                XmlNode nodePathVal = nodeVar.SelectSingleNode(ResXML.PROPERTYSHEET
                    + "[@" + ResXML.NAME + "='" + ResXML.MODEL + "']/"
                    + ResXML.PROPERTY + "[@" + ResXML.NAME + "='" + ResXML.PATH + "']/"
                    + ResXML.VALUE);

                if (nodePathVal != null)
                {
                    // Relative paths are resolved against the new working directory and forward
                    // slashes become backslashes, so the same file written two ways maps to one
                    // key.
                    string filepath = JetFileUtils.MakeAbsolutePath(this.NewWorkingDir, nodePathVal.InnerText).Replace("/", "\\"); ;
                    // When keys collide, the last spelling seen is the one later opened and saved.
                    dictMaskFiles[filepath.ToLower()] = filepath;
                }

                XmlNodeList nodeEvents = nodeVar.SelectNodes(ResXML.EVENTS + "/" + ResXML.EVENT);
                foreach (XmlNode nodeEvent in nodeEvents)
                {
                    string ebent = XmlUtils.GetXmlProperty(nodeEvent, ResXML.NAME);
                    if (ebent.Equals(ResXML.ONDATACHANGE))
                    {
                        listOnDataChangeEventNodes.Add(nodeEvent);
                    }
                    else if (ebent.Equals(ResXML.ONVARCHANGE))
                    {
                        listOnVarChangeEventNodes.Add(nodeEvent);
                    }
                }
            }
        }


        /// <summary>
        /// Each failure is logged and skips only its own file: a missing or unparsable mask is not
        /// converted, and a save error is logged as an exception without stopping the loop.
        /// </summary>
        protected void ConvertMaskFiles(Dictionary<string, string> dictMaskFiles)
        {
            foreach (string sMaskFile in dictMaskFiles.Values)
            {
                if (!File.Exists(sMaskFile))
                {
                    this.Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_FIND_MASKFILE, sMaskFile));
                    continue;
                }

                XmlDocument xmlDoc = new XmlDocument();
                try
                {
                    xmlDoc.Load(sMaskFile);
                }
                catch (Exception)
                {
                    this.Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_LOAD_MASKFILE, sMaskFile));
                    continue;
                }

                // Unchanged masks are not rewritten, and a file the write-protection check reports
                // as protected is not saved either.
                if (this.ConvertMaskFile(xmlDoc))
                {
                    try
                    {
                        if (!JetFileUtils.IsFileWriteProtected(sMaskFile, true, false))
                        {
                            XmlUtils.SaveFormatted(xmlDoc, sMaskFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Log(JVMessagetype.Exception, ex.ToString());
                    }
                }
            }
        }


        /// <summary>
        /// Applies the same event conversion to a loaded mask document, taking the events directly
        /// under its root element, and reports whether anything changed so the caller knows whether
        /// to save.
        /// </summary>
        protected bool ConvertMaskFile(XmlDocument xmlDocMask)
        {
            bool bResult = false;
            List<XmlNode> listOnDataChangeEvents = new List<XmlNode>();
            List<XmlNode> listOnVarChangeEvents = new List<XmlNode>();
            //Select all Events from Object
            //<Object class="CWorkingSet">
            //  <Events>
            //    <Event name="ONDATACHANGE" .../>
            XmlNodeList nodeEvents = xmlDocMask.DocumentElement.SelectNodes(ResXML.EVENTS + "/" + ResXML.EVENT);
            foreach (XmlNode nodeEvent in nodeEvents)
            {
                string ebent = XmlUtils.GetXmlProperty(nodeEvent, ResXML.NAME);
                if (ebent.Equals(ResXML.ONDATACHANGE))
                {
                    listOnDataChangeEvents.Add(nodeEvent);
                }
                else if (ebent.Equals(ResXML.ONVARCHANGE))
                {
                    listOnVarChangeEvents.Add(nodeEvent);
                }
            }

            // The non-short-circuit | makes both conversions run even when the first already
            // returned true; with || the OnVarChange events would stay unconverted whenever an
            // OnDataChange change was made.
            if (this.ConvertOnDataChange(listOnDataChangeEvents)
                | this.ConvertOnVarChange(listOnVarChangeEvents))
            {
                bResult = true;
            }
            return bResult;
        }
    }
}
