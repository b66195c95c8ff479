/*
 * Rewrites an alarm-service XML document held by the base converter, for two migration steps.
 * ConvertToResourceFormat2012 first builds one map of resource ids from every active resource file
 * through CJVResourceConverter. It then rewrites each matching Resource value attribute as
 * "<mapped entry>::<id>", logs a warning for the others, and saves. ConvertToCommunication2012
 * runs only on STX JVER platforms and replaces every Tag element with a Variable element. A tag is
 * looked up first by lowercased name and then by tag source; a matched tag gives the name and
 * value "@" plus the variable's ObjectID, and an unmatched tag gives "<conversion error>" plus a
 * logged error. Both lookup dictionaries come from the four-argument constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.Utils;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal class JVAlarmServiceConverter : CJVBaseConverter
    {
        /// <summary>
        /// Tag name to variable map; FindVariableFromTag lowercases the name before looking it up,
        /// so an entry is only found when its key matches the lowercased name under this
        /// dictionary's comparer. It stays null with the one-argument constructor.
        /// </summary>
        private Dictionary<string, VariableItem> _dictVariablesFromCS;
        /// <summary>
        /// Object id to variable name, read only by IsVariableObject.
        /// </summary>
        private Dictionary<uint, string> _listVariables;
        /// <summary>
        /// The base class always receives PlatformType.Undefined, so this field, not the base
        /// platform, decides whether ConvertToCommunication2012 does anything.
        /// </summary>
        private PlatformType _ePlatform;

        /// <summary>
        /// Leaves both dictionaries null and the platform at its default, so every variable lookup
        /// returns null or false.
        /// </summary>
        internal JVAlarmServiceConverter(SJVConverterInitialData intitialData) :
            base(intitialData, JVConversionItem.AlarmService, PlatformType.Undefined)
        {
        }

        internal JVAlarmServiceConverter(SJVConverterInitialData intitialData, Dictionary<string, VariableItem> dictVariables, Dictionary<uint, string> listVariables, PlatformType ePlatform) : 
            base(intitialData, JVConversionItem.AlarmService, PlatformType.Undefined)
        {
            _dictVariablesFromCS = dictVariables;            
            _listVariables = listVariables;
            _ePlatform = ePlatform;
        }


        /// <summary>
        /// Always reports failure after a message box; the ConvertTo methods below are the working
        /// entry points.
        /// </summary>
        internal override bool Convert()
        {
            System.Windows.MessageBox.Show("The method or operation is not implemented.");

            return false;
        }

        protected override void ResolveLinkedItems()
        {
            System.Windows.MessageBox.Show("The method or operation is not implemented.");
        }

        /// <summary>
        /// Called from Resource2012 to Resource2022 conversion
        /// </summary>
        internal void ConvertToResourceFormat2012(Dictionary<string, string> activeResources)
        {
            // Shared by all active resource files, so ids from every file end up in one map that
            // is then applied to the whole alarm document.
            Dictionary<string, string> resIdListFile = new Dictionary<string, string>();
            // determine the idx resources
            foreach (var path in activeResources.Keys)
            {
                // Each key of activeResources is a path combined with the working directories; its
                // file name becomes Name and the directory part of the combined path becomes the
                // working directory, e.g. key "Res\Grid.idx" gives Name "Grid.idx" and a working
                // directory ending in "Res".
                SJVConverterInitialData data = InitialData;
                data.Name = Path.GetFileName(path);
                data.OldWorkingDir = Path.GetDirectoryName(Path.Combine(data.OldWorkingDir, path));
                data.NewWorkingDir = Path.GetDirectoryName(Path.Combine(data.NewWorkingDir, path));

                CJVResourceConverter converter = new CJVResourceConverter(data);
                // The dictionary value for this path is handed to GetResourceIds along with the
                // shared map it fills.
                converter.GetResourceIds(resIdListFile, activeResources[path]);
            }
            // convert to resource in the alarm service
            if (Document.DocumentElement != null)
            {
                // loop over all resources in the service node
                string Path_Resource = string.Format("descendant::{0}", ResXML.RESOURCE);
                // The descendant axis finds Resource elements at any depth below the root, not
                // only its direct children.
                XmlNodeList nodesRes = Document.DocumentElement.SelectNodes(Path_Resource);
                if (nodesRes != null)
                {
                    foreach (XmlNode node in nodesRes)
                    {
                        if (node.Attributes != null)
                        {
                            // read the resource id
                            XmlAttribute attribute = node.Attributes.GetNamedItem(ResXML.VALUE) as XmlAttribute;

                            if (attribute != null)
                            {
                                // A Resource without a value attribute is skipped silently; only
                                // nodes that have the attribute can reach the warning below.
                                string resID = attribute.Value;
                                if (resID != null)
                                {
                                    // check if the resource id is included in the active resources
                                    if (!string.IsNullOrEmpty(resID) && resIdListFile.ContainsKey(resID))
                                    {
                                        // modify the resource id according to the found resource files
                                        // value="0000f600::Cijfer.idx" value="00000001::Grid.idx"
                                        attribute.Value = string.Format("{0}::{1}", resIdListFile[resID], resID);
                                        // Skips the warning below, which is therefore logged only
                                        // for ids that are empty or missing from the map.
                                        continue;
                                    }
                                }
                                Log(JVMessagetype.Warning, string.Format(ResWarnMsg.RESOURCE_ID_ONLY_IN_OBJECTPOOL, resID));
                            }
                        }
                    }
                }
            }
            // Runs even when the document has no root element, so the document is saved in every
            // case.
            SaveDocument();
        }

        /// <summary>
        /// Called from Communication2012 to Communication2022 conversion
        /// </summary>
        internal void ConvertToCommunication2012()
        {
            // Non-STX platforms leave the document untouched and log neither start nor stop.
            if (PlatformIdentification.IsSTXJVERPlatform(_ePlatform, false)==false)
                return;

            if ((Document == null) || (Document.DocumentElement == null))
                return;                     // Return gracefully

            Log(JVMessagetype.Start);

            // The leading "//" matches Tag elements anywhere in the document.
            XmlNodeList xTags = Document.DocumentElement.SelectNodes("//" + ResXML.TAG);

            if (xTags == null)
                return;

            foreach (XmlNode xTag in xTags)
            {
                string sName = XmlUtils.GetXmlNodeAttribute(xTag, ResXML.NAME);
                // Stays empty when the tag is found by name, so the value is read only for the
                // fallback search.
                string sValue = "";

                // Two-step lookup: exact lowercased name first, then a case-insensitive scan over
                // tag sources.
                VariableItem item = FindVariableFromTag(sName);

                if (item == null)
                {
                    // Try harder...The AlarmService may have messages with tag source that we don't see in the Tags Editor
                    sValue = XmlUtils.GetXmlNodeAttribute(xTag, ResXML.VALUE);
                    item = FindVariableByTagSource(sValue);
                }
                if (item != null)
                {

                    // Name and value receive the same "@"-prefixed object id text.
                    XmlElement xVariable = Document.CreateElement(ResXML.VARIABLE);
                    XmlUtils.SetXmlNodeAttribute(xVariable, ResXML.NAME, "@" + item.ObjectID.ToString());      //Convert variable name to prefixed sid
                    XmlUtils.SetXmlNodeAttribute(xVariable, ResXML.VALUE, "@" + item.ObjectID.ToString());     // for example @52654187
                    //Exchange variable element and the tag element
                    if (xTag.ParentNode != null)
                    {
                        // The Variable is appended as the parent's last child, so it does not take
                        // the Tag's former position among its siblings.
                        xTag.ParentNode.AppendChild(xVariable);
                        xTag.ParentNode.RemoveChild(xTag);
                    }
                }
                else
                //Conversion of tag not possible
                //Conversion of tags for some alarms is not possible since the CS project files does not contain the information of tags.
                //This is probably due to the using tag variables from a different project file.
                {
                    // The error names the tag, or its value attribute when the name is empty; that
                    // value is only read when the name lookup failed.
                    string sInformation = sName;//In case sName is empty
                    if (string.IsNullOrEmpty(sName))
                        sInformation = sValue;                                              //Show value
                    Log(JVMessagetype.Error, string.Format(ResErrMsg.COMM_ALARMSERVICE_CANNOT_CONVERT_TAG, sInformation));

                    // A placeholder Variable still replaces the Tag, so the failed conversion
                    // stays visible in the saved document.
                    XmlElement xVariable = Document.CreateElement(ResXML.VARIABLE);
                    XmlUtils.SetXmlNodeAttribute(xVariable, ResXML.NAME, "<conversion error>");     
                    XmlUtils.SetXmlNodeAttribute(xVariable, ResXML.VALUE, "<conversion error>");    
                    //Exchange variable element and the tag element
                    if (xTag.ParentNode != null)
                    {
                        xTag.ParentNode.AppendChild(xVariable);
                        xTag.ParentNode.RemoveChild(xTag);
                    }
                }
            }
            // Saved before the stop message, once all tags are processed.
            SaveDocument();

            Log(JVMessagetype.Stop);

        }

        /// <summary>
        /// Returns null when no dictionary was given or the lowercased name is not a key.
        /// </summary>
        protected VariableItem FindVariableFromTag(string sTagName)
        {
            if (_dictVariablesFromCS == null)
                return null;
            VariableItem item;
            if (!_dictVariablesFromCS.TryGetValue(sTagName.ToLower(), out item))
            {
                //Not found
                return null;
            }
            return item;
        }

        /// <summary>
        /// Linear scan over all variables; the first one in enumeration order whose TagSource
        /// equals the given text, ignoring case, wins.
        /// </summary>
        protected VariableItem FindVariableByTagSource(string sTagSource)
        {
            if (_dictVariablesFromCS == null)
                return null;

            foreach (VariableItem item in _dictVariablesFromCS.Values)
            {
                if (item.TagSource.Equals(sTagSource, StringComparison.OrdinalIgnoreCase) == true)
                    return item;
            }
            return null;        //Not found
        }

        /// <summary>
        /// Returns false with varName empty when no id map was given; a missed lookup sets varName
        /// to null, as TryGetValue does.
        /// </summary>
        protected bool IsVariableObject(uint nObjectID, out string varName)
        {             
            varName = string.Empty;

            if (_listVariables == null)
                return false;
            return _listVariables.TryGetValue(nObjectID, out varName);           
        }


    }        
}
