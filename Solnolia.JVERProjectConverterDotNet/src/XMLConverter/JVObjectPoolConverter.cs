/*
 * Rewrites a JetView object-pool XML document during project conversion and saves it back after
 * each step. One pass namespaces resource IDs: per-resource converters first fill an
 * ID-to-namespace map, which is then applied to resource-ID properties, Base64 macro code, grid
 * data and edit input-dialog IDs. Another pass builds communication variables from the service,
 * group and tag entries of XML files, gives each a free object ID next to the pool's existing
 * variables, writes them into the document and passes both maps to the per-feature communication
 * converters and, unless converting incrementally, to the alarm service converter. The remaining
 * entry points convert grids, add a macro command argument and insert fill-attribute objects.
 * Hardware GUIDs are read once from the hardware file and cached in a field.
 */
namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;

    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.FileUtils;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.Common.DataTypes.JetViewSystem;
    using Solnolia.Common.DataTypes.Resources;
    using Solnolia.Common.JetViewSystem.Platforms;
    using Solnolia.JVERProjectConverterDotNet.Resources;
    using Solnolia.JVERProjectConverterDotNet.Singletons;
    using Solnolia.JVERProjectConverterDotNet.Utils;
    using Solnolia.JVERProjectConverterDotNet.XMLConverter.Communication;

    /// <summary>
    /// Works on the object pool held in the base class Document; every public conversion step edits
    /// that XML in place and ends with SaveDocument.
    /// </summary>
    internal class JVObjectPoolConverter : CJVBaseConverter
    {
        /// <summary>
        /// Hardware name to GUID cache, filled on first use by CreateHardwareMap and then reused
        /// for the lifetime of this converter, including when it stayed empty because the hardware
        /// file was missing or unreadable.
        /// </summary>
        private Dictionary<string, Guid> _dictHardwareGuids;

        /// <summary>
        /// Registers as the ObjectPool conversion item with no platform; the target platform is
        /// passed to each conversion method instead.
        /// </summary>
        internal JVObjectPoolConverter(SJVConverterInitialData intitialData) : base(intitialData, JVConversionItem.ObjectPool, PlatformType.None)
        {
        }

        /// <summary>
        /// Performs no work and returns false; each conversion in this class is started through its
        /// own internal method.
        /// </summary>
        internal override bool Convert() { return false; }

        /// <summary>
        /// Keys of activeResources are resource file paths relative to both working directories;
        /// each value is handed to that resource's converter, which adds its resource IDs and their
        /// namespace to the shared map.
        /// </summary>
        internal void ConvertToResourceFormat2012(Dictionary<string, string> activeResources)
        {
            // Filled by every resource converter in turn; if two resources report the same ID, the
            // map holds whatever the later GetResourceIds call left in it.
            var resourceIds2Namespace = new Dictionary<string, string>();

            foreach (string activeResource in activeResources.Keys)
            {
                var converterInitialData = InitialData;
                // The converter for one resource gets its file name and the directories that
                // contain it, so a key such as "sub/a.res" points it at the "sub" folder under the
                // old and new working directories.
                converterInitialData.Name                      = Path.GetFileName(activeResource);
                converterInitialData.OldWorkingDir             = Path.GetDirectoryName(Path.Combine(converterInitialData.OldWorkingDir, activeResource));
                converterInitialData.NewWorkingDir             = Path.GetDirectoryName(Path.Combine(converterInitialData.NewWorkingDir, activeResource));
                CJVResourceConverter resourceConverter = new CJVResourceConverter(converterInitialData);

                resourceConverter.GetResourceIds(resourceIds2Namespace, activeResources[activeResource]);
            }

            // resource ids
            if (Document.DocumentElement != null)
            {
                // Selects every property element anywhere in the pool whose name attribute is the
                // resource-ID property.
                string xpath = string.Format("descendant::{0}[@{1}='{2}']", ResXML.PROPERTY, ResXML.NAME, ResXML.RESOURCEID);

                XmlNodeList nodeList = Document.DocumentElement.SelectNodes(xpath);

                if (nodeList != null)
                {
                    foreach (XmlNode node in nodeList)
                    {
                        string resourceId = XmlUtils.GetPropertyValue(node);
                        if (resourceId != null)
                        {
                            bool isNullOrEmpty = string.IsNullOrEmpty(resourceId);
                            // The stored ID is looked up exactly as written, without case folding,
                            // so only IDs matching the map's key spelling get a namespace.
                            if (isNullOrEmpty.Equals(false) && resourceIds2Namespace.ContainsKey(resourceId))
                            {
                                // Update the Resource-ID to include the namespace.
                                // Format: NAMESPACE_POSTFIX::RESOURCENAME
                                XmlUtils.SetPropertyValue(node, string.Format("{0}::{1}", resourceIds2Namespace[resourceId].ToUpper(),
                                                                              resourceId), false);
                                // A namespaced ID is done; the checks below handle IDs that no
                                // resource reported.
                                continue;
                            }
                        }

                        // Empty IDs fall through with no change and no warning.
                        if (!string.IsNullOrEmpty(resourceId))
                        {
                            // The special "no resource" marker is cleared to an empty value
                            // instead of being reported as missing.
                            if (resourceId.Equals(ResXML.RESOURCE_NULL_NONE))
                            {
                                XmlUtils.SetPropertyValue(node, string.Empty, false);
                            }
                            else
                            {
                                // Log Warning: Resource-ID includes a non existent resource.
                                Log(JVMessagetype.Warning, string.Format(ResWarnMsg.RESOURCE_ID_ONLY_IN_OBJECTPOOL, resourceId));
                            }
                        }
                    }
                }

                // macro code
                var classInfo = CJVObjectTemplateManager.Instance().GetClassInfo(JVClassType.ctMacro);
                // The same XPath pattern is reused with the new class name of each object type
                // that can reference resources: macros, grids, edit fields and numeric edit
                // fields.
                xpath = string.Format("descendant::{0}[@{1}='{2}']", ResXML.OBJECT, ResXML.CLASS, classInfo.m_strNewClassName);
                XmlNodeList macros = Document.DocumentElement.SelectNodes(xpath);
                if (macros != null)
                {
                    foreach (XmlNode macro in macros)
                    {
                        UpdateResourceIdInMacroCode(macro, resourceIds2Namespace);
                    }
                }

                // grid
                classInfo = CJVObjectTemplateManager.Instance().GetClassInfo(JVClassType.ctGrid);
                xpath = string.Format("descendant::{0}[@{1}='{2}']", ResXML.OBJECT, ResXML.CLASS, classInfo.m_strNewClassName);
                XmlNodeList grids = Document.DocumentElement.SelectNodes(xpath);
                if (grids != null)
                {
                    foreach (XmlNode grid in grids)
                    {
                        UpdateResourceIdsInGrid(grid, resourceIds2Namespace);
                    }
                }

                // edit
                classInfo = CJVObjectTemplateManager.Instance().GetClassInfo(JVClassType.ctEdit);
                xpath = string.Format("descendant::{0}[@{1}='{2}']", ResXML.OBJECT, ResXML.CLASS, classInfo.m_strNewClassName);
                XmlNodeList edits = Document.DocumentElement.SelectNodes(xpath);
                if (edits != null)
                {
                    foreach (XmlNode edit in edits)
                    {
                        // Plain and numeric edit fields share one handler because both carry the
                        // input-dialog resource ID in the same property sheet.
                        UpdateInputDialogResourceIdsInEdit(edit, resourceIds2Namespace);
                    }
                }

                // numeric edit
                classInfo = CJVObjectTemplateManager.Instance().GetClassInfo(JVClassType.ctEditNumber);
                xpath = string.Format("descendant::{0}[@{1}='{2}']", ResXML.OBJECT, ResXML.CLASS, classInfo.m_strNewClassName);
                edits = Document.DocumentElement.SelectNodes(xpath);
                if (edits != null)
                {
                    foreach (XmlNode edit in edits)
                    {
                        UpdateInputDialogResourceIdsInEdit(edit, resourceIds2Namespace);
                    }
                }
            }

            // Saves even when the document has no root element, in which case nothing above was
            // changed.
            SaveDocument();
        }

        /// <summary>
        /// Macro code is stored as Base64 of UTF-16 text; it is decoded, every GETRESOURCE("id")
        /// call with a known ID is rewritten, and the result is encoded and stored back.
        /// </summary>
        private void UpdateResourceIdInMacroCode(XmlNode macro, Dictionary<string, string> resourceIds2Namespace)
        {
            XmlNode macros = XmlUtils.GetPropertySheet(macro, ResXML.MACROS);
            if (macros == null)
            {
                // Macros without a macro property sheet, or without code, are left untouched.
                return;
            }

            string code = XmlUtils.GetPropertyValue(macros, ResXML.CODE);
            if (code != null)
            {
                var encoding = Encoding.Unicode;
                var text = encoding.GetString(System.Convert.FromBase64String(code));

                // Matches the GETRESOURCE name followed by ("...") and captures the text between
                // the quotes, so the quoted ID cannot contain a double quote.
                var cmp = new Regex(ResXML.GETRESOURCE + Regex.Escape("(\"") + "([^\"]*)" + Regex.Escape("\")"));
                var ev = new MatchEvaluator(match =>
                                                {
                                                    // The pattern has exactly one capture group, so
                                                    // Groups.Count is 2 for every match and the other
                                                    // branch only returns the match unchanged.
                                                    if (match.Groups.Count.Equals(2))
                                                    {
                                                        string replaceAs = match.Value;

                                                        // The captured ID is upper-cased before lookup and
                                                        // in the rewritten call; example:
                                                        // GETRESOURCE("logo") with "LOGO" mapped to "main"
                                                        // becomes GETRESOURCE("MAIN::LOGO").
                                                        string resId = match.Groups[1].Value.ToUpper();
                                                        if (resourceIds2Namespace.ContainsKey(resId))
                                                        {
                                                            replaceAs = string.Format("{0}(\"{1}::{2}\")", ResXML.GETRESOURCE,
                                                                                        resourceIds2Namespace[resId].ToUpper(),
                                                                                        resId);
                                                        }

                                                        // IDs not in the map keep their original text and
                                                        // case.
                                                        return replaceAs;
                                                    }

                                                    return match.Value;
                                                });

                // Re-encodes with the same UTF-16 encoding so the stored value stays in the format
                // it was read in.
                text = System.Convert.ToBase64String(encoding.GetBytes(cmp.Replace(text, ev)));
                XmlUtils.SetPropertyValue(macros, ResXML.CODE, text, false);
            }
        }

        /// <summary>
        /// Namespaces two places in a grid's property sheet: the text of each
        /// Data/Resources/Resource element and the resource-ID attribute of each
        /// Data/IDPItems/IDPItem element.
        /// </summary>
        private void UpdateResourceIdsInGrid(XmlNode grid, Dictionary<string, string> resourceIds2Namespace)
        {
            XmlNode ertGrid = XmlUtils.GetPropertySheet(grid, ResXML.ERTGRID);
            if (ertGrid == null)
            {
                return;
            }

            string xPath = string.Format("descendant::{0}/{1}/{2}", ResXML.DATA, ResXML.RESOURCES, ResXML.RESOURCE);
            XmlNodeList resources = ertGrid.SelectNodes(xPath);
            if (resources == null)
            {
                return;
            }

            // Replace outside resource IDs by an externally defined string
            foreach (XmlNode resource in resources)
            {
                // Resource texts are upper-cased before lookup and written back upper-cased as
                // "NAMESPACE::ID" when found; unknown ones keep their original text.
                string resourceId = resource.InnerText.ToUpper();
                if (resourceIds2Namespace.ContainsKey(resourceId))
                {
                    resource.InnerText = string.Format("{0}::{1}", resourceIds2Namespace[resourceId].ToUpper(), resourceId);
                }
            }

            // Replace outside resource IDs by an externally defined string
            xPath = string.Format("descendant::{0}/{1}/{2}", ResXML.DATA, ResXML.IDPITEMS, ResXML.IDPITEM);
            XmlNodeList idpItems = ertGrid.SelectNodes(xPath);
            if (idpItems == null)
            {
                // Returning here only skips the IDP items; the resource texts above are already
                // updated.
                return;
            }

            foreach (XmlNode idpItem in idpItems)
            {
                if (idpItem.Attributes == null)
                {
                    continue;
                }

                var resourceIdAttribute = idpItem.Attributes.GetNamedItem(ResXML.RESOURCEID) as XmlAttribute;

                if (resourceIdAttribute != null)
                {
                    // Attribute values are upper-cased for the lookup, the same way as the
                    // resource texts above.
                    string resourceId = resourceIdAttribute.Value.ToUpper();

                    if (!string.IsNullOrEmpty(resourceId) && resourceIds2Namespace.ContainsKey(resourceId))
                    {
                        resourceIdAttribute.Value = string.Format("{0}::{1}", resourceIds2Namespace[resourceId].ToUpper(),
                                                                  resourceId);
                    }
                }
            }
        }

        /// <summary>
        /// Prefixes the input-dialog resource ID of an edit field with its namespace; the ID is
        /// looked up as written, without case folding, and empty or unknown IDs stay unchanged.
        /// </summary>
        private void UpdateInputDialogResourceIdsInEdit(XmlNode edit, Dictionary<string, string> resourceIds2Namespace)
        {
            XmlNode editbox = XmlUtils.GetPropertySheet(edit, ResXML.EDITBOX);
            if (editbox == null)
            {
                return;
            }

            string resId = XmlUtils.GetPropertyValue(editbox, ResXML.INPUTDLGRESOURCEID);
            if (!string.IsNullOrEmpty(resId) && resourceIds2Namespace.ContainsKey(resId))
            {
                string resourceId = string.Format("{0}::{1}", resourceIds2Namespace[resId].ToUpper(), resId);
                XmlUtils.SetPropertyValue(editbox, ResXML.INPUTDLGRESOURCEID, resourceId, false);
            }
        }

        protected override void ResolveLinkedItems()
        {
            System.Windows.MessageBox.Show("The method or operation is not implemented.");
        }

        /// <summary>
        /// Hides the inherited Log with a public method so any code holding this converter can
        /// write to its log.
        /// </summary>
        public new void Log(JVMessagetype eMessagetype, string strMessage) { base.Log(eMessagetype, strMessage); }

        /// <summary>
        /// Returns the communication variables keyed by lower-cased name, read from every
        /// Service/Groups/Group/Tag entry of the given files; missing, unreadable or rootless files
        /// are logged and skipped.
        /// </summary>
        private Dictionary<string, VariableItem> CreateCommunicationVariables(IEnumerable<string> listCsFilePath)
        {
            var csvVarList = new Dictionary<string, VariableItem>();
            // go through the list of all loaded cs files
            foreach (string csFile in listCsFilePath)
            {
                if (!File.Exists(csFile))
                {
                    Log(JVMessagetype.Warning, string.Format(ResWarnMsg.CANNOT_FIND_CS_FILE, csFile));
                    continue;
                }

                var csDocument = new XmlDocument();
                try
                {
                    csDocument.Load(csFile);
                    if (csDocument.DocumentElement == null)
                    {
                        Log(JVMessagetype.Error, string.Format(ResErrMsg.INVALID_CS_FILE, csFile));
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    // A load failure only skips this file; the remaining files are still read.
                    Log(JVMessagetype.Exception, ex.ToString());
                    continue;
                }

                XmlNodeList serviceList = csDocument.DocumentElement.SelectNodes("//" + ResXML.SERVICE);
                if (serviceList == null)
                {
                    continue;
                }
                foreach (XmlNode service in serviceList)
                {
                    string serviceName = XmlUtils.GetXmlNodeAttribute(service, ResXML.NAME);
                    string serverLabel = XmlUtils.GetXmlNodeAttribute(service, ResXML.SERVERLABEL);
                    // Services whose enabled property does not convert to true are skipped with a
                    // warning, so none of their tags become variables.
                    bool   isEnabled   = JVConvert.toBool(XmlUtils.GetPropertyValue(service, ResXML.ENABLED));
                    if (!isEnabled)
                    {
                        Log(JVMessagetype.Warning,
                            string.Format(ResWarnMsg.SKIP_CONVERTING_DISABLED_COMMSERVICE, serviceName));
                        continue;
                    }

                    // An unknown server label yields Guid.Empty after an error is logged, and the
                    // service's tags are still converted with that GUID.
                    Guid hardwareGuid = GetHardwareGuidFromLabel(serverLabel);

                    XmlNodeList groupList = service.SelectNodes(ResXML.GROUPS + "/" + ResXML.GROUP);
                    if (groupList == null)
                    {
                        continue;
                    }
                    foreach (XmlNode group in groupList)
                    {
                        string groupName = XmlUtils.GetXmlNodeAttribute(group, ResXML.NAME);
                        // The group's update interval in milliseconds is passed to every tag
                        // variable in that group.
                        var updateIntervalInMs = JVConvert.toInt(XmlUtils.GetPropertyValue(group,
                                                                                           ResXML.UPDATE_INTERVAL_MS));

                        XmlNodeList tagList = group.SelectNodes(ResXML.TAG);
                        if (tagList == null)
                        {
                            continue;
                        }
                        foreach (object tagObj in tagList)
                        {
                            var tagNode = (XmlNode) tagObj;

                            var variableItem = new VariableItem(tagNode, hardwareGuid, updateIntervalInMs,
                                                                serviceName + "." + groupName);
                            // A tag with a construction error is logged but still added below.
                            if (!string.IsNullOrEmpty(variableItem.LastError))
                            {
                                Log(JVMessagetype.Error, variableItem.LastError);
                            }

                            // Names are compared case-insensitively across all files and services;
                            // the first tag with a name wins and later ones only produce a
                            // duplicate warning.
                            if (!csvVarList.ContainsKey(variableItem.Name.ToLower()))
                            {
                                csvVarList[variableItem.Name.ToLower()] = variableItem;
                            }
                            else
                            {
                                Log(JVMessagetype.Warning,
                                    string.Format(ResWarnMsg.DUPLICATE_TAG_NAME, variableItem.Name));
                            }
                        }
                    }
                }
            }
            return csvVarList;
        }

        /// <summary>
        /// Collects the object ID and name of every variable and variable-block object directly
        /// under the pool's objects element, and fills in missing properties on them as it goes, so
        /// it changes the document as well as reading it.
        /// </summary>
        private Dictionary<uint, string> CreateExistingVarList()
        {
            var jveVarList = new Dictionary<uint, string>();
            if (Document.DocumentElement == null)
            {
                return jveVarList;
            }

            string xPath = ResXML.OBJECTS + "/" + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" + 
                JVConvert.GetClassNameFromType(ObjectType.variable) + "']";

            XmlNodeList objectList = Document.DocumentElement.SelectNodes(xPath);
            if (objectList != null)
            {
                foreach (XmlNode @object in objectList)
                {
                    var    id   = JVConvert.ToUInt(XmlUtils.GetXmlNodeAttribute(@object, ResXML.JVSID));
                    string name = XmlUtils.GetXmlNodeAttribute(@object, ResXML.OBJECTNAME);
                    // For a repeated object ID the first name seen is kept.
                    if (!jveVarList.ContainsKey(id))
                    {
                        jveVarList.Add(id, name);
                    }

                    // Variables without a group child get an empty group property.
                    if (@object.SelectSingleNode(ResXML.GROUP) == null)
                    {
                        XmlUtils.SetPropertyValue(@object, ResXML.GROUP, "", false);
                    }

                    var numberVarItem = XmlUtils.GetPropertySheet(@object, ResXML.NUMBERVARIABLE);
                    // Number variables lacking a data-type property get one with value "1";
                    // variable blocks get only the group fix below.
                    if (numberVarItem != null &&
                            numberVarItem.SelectSingleNode(string.Format("{0}[@{1}='{2}']", ResXML.PROPERTY,
                                ResXML.NAME, ResXML.DATATYPE)) == null)
                    {
                            XmlUtils.SetPropertyValue(numberVarItem, ResXML.DATATYPE,
                                (1).ToString(CultureInfo.InvariantCulture), false);
                    }
                }
            }

            xPath = ResXML.OBJECTS + "/" + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" +
                JVConvert.GetClassNameFromType(ObjectType.variableBlock) + "']";
            objectList = Document.DocumentElement.SelectNodes(xPath);
            if (objectList != null)
            {
                foreach (XmlNode @object in objectList)
                {
                    var    id   = JVConvert.ToUInt(XmlUtils.GetXmlNodeAttribute(@object, ResXML.JVSID));
                    string name = XmlUtils.GetXmlNodeAttribute(@object, ResXML.OBJECTNAME);
                    if (!jveVarList.ContainsKey(id))
                    {
                        jveVarList.Add(id, name);
                    }

                    if (@object.SelectSingleNode(ResXML.GROUP) == null)
                    {
                        XmlUtils.SetPropertyValue(@object, ResXML.GROUP, "", false);
                    }
                }
            }
            return jveVarList;
        }

        /// <summary>
        /// Searches for the first ID not in listExistingVars, starting at the platform's start ID
        /// for this object type and running up to 65534, then wrapping to the range 256 up to start
        /// minus one.
        /// </summary>
        private bool GetNextVariableObjectId(Dictionary<uint, string> listExistingVars, ObjectType type, PlatformType ePlatform, out uint nId)
        {
            uint start = JVPlatformMgr.GetObjectStartID(ePlatform, type);

            // find next free id from start to 65535
            nId = start;
            while (nId < 65535u)
            {
                if (!listExistingVars.ContainsKey(nId))
                {
                    return true;
                }
                nId++;
            }

            // find next free id from 256 to start
            nId = 256;
            while (nId < start)
            {
                if (!listExistingVars.ContainsKey(nId))
                {
                    return true;
                }
                nId++;
            }

            Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_CREATE_OBJECTID_FOR_VARIABLE, JVConvert.GetClassNameFromType(type)));
            // 65535 is never handed out as a free ID; it is returned only together with false.
            nId = 65535u;
            return false;
        }

        /// <summary>
        /// Runs only for STX JVER platforms; other platforms leave the document unsaved and
        /// unchanged.
        /// </summary>
        internal void ConvertToCommunication2012(List<string> listCsFilePath, List<string> listJdeFiles, PlatformType ePlatform)
        {
            if (!PlatformIdentification.IsSTXJVERPlatform(ePlatform, false))
            {
                return;
            }

            // reinitialize the tag DB list
            TagDBManager.Instance.Init(listJdeFiles, ePlatform);

            // create the communication variables
            Dictionary<string, VariableItem> jvVariables = CreateCommunicationVariables(listCsFilePath);

            // get a list of existing variable ids and names
            Dictionary<uint, string> jveVarList = CreateExistingVarList();

            // Each new variable takes the next free ID and is added to jveVarList at once, so the
            // following variable cannot get the same ID; variables with no free ID are skipped
            // after the logged error.
            foreach (string varName in jvVariables.Keys)
            {
                var    jvVariable = jvVariables[varName];
                uint   nVarId;
                if (!GetNextVariableObjectId(jveVarList, jvVariable.Type, ePlatform, out nVarId))
                {
                    continue;
                }
                if (jveVarList.ContainsKey(nVarId))
                {
                    Log(JVMessagetype.Error,
                        string.Format(ResErrMsg.A_VARIABLE_WITH_OBJECTID_ALREADY_EXISTS, nVarId, varName));
                    continue;
                }
                jvVariable.ObjectID = nVarId;
                // Writes the variable object into the pool before its ID is recorded, so the
                // document and jveVarList stay in step.
                jvVariable.WriteToXML(Document, ePlatform);
                jveVarList.Add(jvVariable.ObjectID, varName);
            }

            // These converters run after all new variables exist and receive both the name-keyed
            // variables and the complete ID-to-name list.
            JVCommDynamicConverter.DoConvert(this, Document, jvVariables, jveVarList, ePlatform);
            JVCommEventConverter.DoConvert(this, Document, jvVariables, jveVarList, ePlatform);
            JVCommMacroConverter.DoConvert(this, Document, jvVariables, jveVarList, ePlatform);
            JVCommXYGraphConverter.DoConvert(this, Document, jvVariables, jveVarList, ePlatform);
            JVCommGridConverter.DoConvert(this, Document, jvVariables, jveVarList, ePlatform);

            // The alarm service step is skipped for incremental JVS conversions.
            if (InitialData.ConversionType != ConversionType.JVSIncrementally)
            {
                // Alarmservice conversion
                var converterInitialData = InitialData;
                // The alarm service file shares the converter's base name with the alarm service
                // extension, in the new working directory.
                converterInitialData.Name = Path.ChangeExtension(converterInitialData.Name, ResFile.EXT_JAS);
                try
                {
                    // An existing alarm service file is kept; a new one is created from the
                    // template only when none exists yet.
                    if (!File.Exists(Path.Combine(NewWorkingDirectory, converterInitialData.Name)) )
                    {
                        CreateAlarmserviceFile(Path.Combine(NewWorkingDirectory, converterInitialData.Name));
                    }
                    var jasConverter = new JVAlarmServiceConverter(converterInitialData, jvVariables, jveVarList, ePlatform);
                    jasConverter.ConvertToCommunication2012();
                }
                catch (Exception ex)
                {
                    // An alarm service failure is logged and does not stop the object pool from
                    // being saved below.
                    Log(JVMessagetype.Error, "Exception caught during alarm service conversion.");
                    Log(JVMessagetype.Exception, "Reason: " + ex.Message);
                }
            }

            SaveDocument();
        }

        /// <summary>
        /// Only STX JVER platforms are handled; for others the method returns without saving.
        /// </summary>
        internal void ConvertGrid2Vector(PlatformType ePlatform)
        {
            if (!PlatformIdentification.IsSTXJVERPlatform(ePlatform, false))
            {
                return;
            }

	        // Convert grid object
            JVGridControlConverter.DoConvert(this, Document, ePlatform);

            SaveDocument();
        }

        /// <summary>
        /// Writes the built-in alarm service template to the path, but only when the file is not
        /// write-protected; template or save errors are logged and not rethrown.
        /// </summary>
        private void CreateAlarmserviceFile(string sFilePath)
        {
            var jasDocument = new XmlDocument();
            try
            {
                jasDocument.LoadXml(ResXmlTemplates.AlarmserviceFileTemplate);
                if (!JetFileUtils.IsFileWriteProtected(sFilePath, true, false))
                {
                    jasDocument.Save(sFilePath);
                }
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_CREATE_NEW_ALARMSRERVICE_FILE, sFilePath));
                Log(JVMessagetype.Exception, "Reason: " + ex.Message);
            }
        }

        /// <summary>
        /// Each call goes through CreateHardwareMap, which reads the hardware file on the first
        /// call only; each unknown label logs an error and returns Guid.Empty.
        /// </summary>
        private Guid GetHardwareGuidFromLabel(string sLabel)
        {
            Guid hardwareGuid;
            Dictionary<string, Guid> hardwareMap = CreateHardwareMap();
            if (!hardwareMap.TryGetValue(sLabel, out hardwareGuid))
            {
                Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_FIND_HARDWARE, sLabel));
                return Guid.Empty;
            }
            return hardwareGuid;
        }

        private Dictionary<string, Guid> CreateHardwareMap()
        {
            if (_dictHardwareGuids != null)
            {
                return _dictHardwareGuids;
            }

            _dictHardwareGuids = new Dictionary<string, Guid>();
            // The hardware file takes the converter's name with the hardware extension and is read
            // from the old working directory.
            string sHwPath = Path.ChangeExtension(InitialData.Name, ResFile.EXT_JHW);
            sHwPath = Path.Combine(InitialData.OldWorkingDir, sHwPath);
            if (!File.Exists(sHwPath))
            {
                Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_FIND_HARDWARE_FILE, sHwPath));
                // The empty map is cached here, so a missing file is reported once and later
                // lookups simply find no hardware.
                return _dictHardwareGuids;
            }

            var hwDoc = new XmlDocument();
            try
            {
                hwDoc.Load(sHwPath);
                if (hwDoc.DocumentElement == null)
                {
                    return _dictHardwareGuids;
                }
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                return _dictHardwareGuids;
            }

            XmlNodeList hardwareList   = hwDoc.DocumentElement.SelectNodes(ResXML.HARDWARELIST + "/" + ResXML.HARDWARE);
            if (hardwareList == null)
            {
                return _dictHardwareGuids;
            }

            foreach (XmlNode hardware in hardwareList)
            {
                // Hardware entries with an empty type property or no name are not added; a
                // repeated name overwrites the earlier GUID.
                if (string.IsNullOrEmpty(XmlUtils.GetPropertyValue(hardware, ResXML.TYPE)))
                {
                    continue;
                }

                string sHwName = XmlUtils.GetXmlNodeAttribute(hardware, ResXML.NAME);
                if (string.IsNullOrEmpty(sHwName))
                {
                    continue;
                }

                var hwGuid = XmlUtils.GetXmlNodeAttribute(hardware, ResXML.GUID).toGuid();
                _dictHardwareGuids[sHwName] = hwGuid;
            }
            return _dictHardwareGuids;
        }

        /// <summary>
        /// Returns true without changes on non-vector platforms because there is nothing to
        /// convert, and false only when the document has no root element.
        /// </summary>
        internal bool ConvertAddAnimationParameterForCmd(PlatformType platform)
        {
            if (!PlatformIdentification.IsJVERSTXVectorPlatform(platform))
            {
                return true;
            }

            if (Document.DocumentElement == null)
            {
                return false;
            }

            var classInfo = CJVObjectTemplateManager.Instance().GetClassInfo(JVClassType.ctMacro);
            string xpath = string.Format("descendant::{0}[@{1}='{2}']", ResXML.OBJECT, ResXML.CLASS, classInfo.m_strNewClassName);
            XmlNodeList macros = Document.DocumentElement.SelectNodes(xpath);
            if (macros != null)
            {
                foreach (XmlNode macro in macros)
                {
                    // Each macro calling the navigate command gets the default animation
                    // parameter, but only when its code holds exactly one quoted string.
                    AddParameterForCmdInMacroCode(ResXML.NAVIGATE_COMMAND, ResXML.DEFAULTVALUE_ANIMATION_PARAMETER, macro, 1);
                }
            }

            SaveDocument();
            return true;
        }

        /// <summary>
        /// Returns one more than the highest fill-attribute object ID already in the pool, or the
        /// template manager's next ID if that is higher; example: next ID 500 with objects 500 and
        /// 510 yields 511.
        /// </summary>
        internal int GetNextAvailableFillStyleObjectId()
        {
            var templateManager = CJVObjectTemplateManager.Instance();
            int nextObjectId = System.Convert.ToInt32(templateManager.GetJVSNextObjectID(JVClassType.ctFillAttributes), CultureInfo.InvariantCulture);

            var classInfo = templateManager.GetClassInfo(JVClassType.ctFillAttributes);

            string xpath = string.Format("descendant::{0}[@{1}='{2}']",
                                                ResXML.OBJECT, ResXML.CLASS, classInfo.m_strNewClassName);

            XmlNodeList objects = Document.DocumentElement.SelectNodes(xpath);
            if (objects == null)
            {
                return nextObjectId;
            }
            foreach (XmlNode node in objects)
            {
                int id = System.Convert.ToInt32(node.Attributes.GetNamedItem(ResXML.JVSID).Value.ToString(), CultureInfo.InvariantCulture);
                if (id >= nextObjectId)
                {
                    nextObjectId = id + 1;
                }
            }

            return nextObjectId;
        }

        /// <summary>
        /// Adds one fill-attribute object per dictionary entry: the key is the color used as both
        /// back and fore color, the value becomes the object ID and the "FillAttributes_&lt;id&gt;"
        /// style name.
        /// </summary>
        internal void BackgroundColorInDatamaskConversion(Dictionary<int, int> colorToIdDictionary, CJVObjectTemplateManager objectTemplateManager)
        {
            var classInfo = objectTemplateManager.GetClassInfo(JVClassType.ctFillAttributes);

            var objectsNode = Document.SelectSingleNode(string.Format("/{0}/{1}", Document.DocumentElement.Name, ResXML.OBJECTS));

            foreach (KeyValuePair<int, int> item in colorToIdDictionary)
            {
                var objectNode = Document.CreateElement(ResXML.OBJECT);
                // Each new object is prepended, so the added objects end up before the existing
                // ones, in reverse of the dictionary's enumeration order.
                objectsNode.PrependChild(objectNode);

                XmlUtils.AddNodeAttribute(objectNode, ResXML.CLASS, classInfo.m_strNewClassName);
                XmlUtils.AddNodeAttribute(objectNode, ResXML.JVSID, item.Value.ToString());
                XmlUtils.AddNodeAttribute(objectNode, ResXML.OBJECTNAME, ResXML.FILLATTRIBUTES + "_" + item.Value.ToString());
                // The pinned flag is written as the upper-cased text of false.
                XmlUtils.AddNodeAttribute(objectNode, ResXML.PINNED, false.ToString().ToUpper());

                // The fill-style property sheet is built with fixed version and ID values; only
                // the colors differ between the created objects.
                var propertySheet = XmlUtils.CreateAndAppendPropertySheet(objectNode, ResXML.OBJECT);
                XmlUtils.AddNodeAttribute(propertySheet, ResXML.NAME, ResXML.FILLSTYLE);
                XmlUtils.AddNodeAttribute(propertySheet, ResXML.VERSION, "2");
                XmlUtils.AddNodeAttribute(propertySheet, ResXML.ID, "68716");

                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.HATCHSTYLE, "0", false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.FILLSTYLE, "0", false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.BACKCOLOR, item.Key.ToString(), false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.FORECOLOR, item.Key.ToString(), false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.TRANSPARENTBACKGROUND, "1", false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.FILLTRANSPARENT, "1", false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.FILLTYPE, "0", false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.FILLPATTERNOBJECTID, "-1", false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.GRADIENTDIRECTION, "0.000000", false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.RADIALREFPOINTISCENTER, "1", false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.DISTANCEINPERCENTFROMSTART, "0.000000", false);
                XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.COMMENT, string.Empty, true);
            }

            SaveDocument();
        }

        /// <summary>
        /// Decodes the Base64 UTF-16 macro code and, if the command is called and the code holds
        /// exactly oldParameterCount quoted strings, adds defaultValueForParameter as a further
        /// string argument of that call.
        /// </summary>
        private void AddParameterForCmdInMacroCode(string command, string defaultValueForParameter, XmlNode macroNode, int oldParameterCount)
        {
            XmlNode macros = XmlUtils.GetPropertySheet(macroNode, ResXML.MACROS);
            if (macros == null)
            {
                return;
            }

            string code = XmlUtils.GetPropertyValue(macros, ResXML.CODE);
            if (code == null)
            {
                return;
            }

            var encoding = Encoding.Unicode;
            var text = encoding.GetString(System.Convert.FromBase64String(code));
            // The greedy pattern matches from the command name and its opening parenthesis up to
            // the last closing parenthesis in the text; it is used only to check that the command
            // occurs and where its call starts.
            var cmp = new Regex(command + Regex.Escape("(") + ".*" + Regex.Escape(")"));
            if (!cmp.Match(text).Success)
            {
                return;
            }

            var parameters = new Regex("(\"[^\"]+\")");
            // The quoted-string count covers the whole macro text, not just the command call, so
            // code with any other quoted string is left unchanged.
            if (!parameters.Matches(text).Count.Equals(oldParameterCount))
            {
                return;
            }

            // The new argument is placed at the first closing parenthesis after the start of the
            // command match.
            var idx = text.IndexOf(")", cmp.Match(text).Index, StringComparison.Ordinal);
            text = text.Substring(0, idx) + ", \"" + defaultValueForParameter + text.Substring(idx - 1);
            text = System.Convert.ToBase64String(encoding.GetBytes(text));
            XmlUtils.SetPropertyValue(macros, ResXML.CODE, text, false);
        }
	}
}
