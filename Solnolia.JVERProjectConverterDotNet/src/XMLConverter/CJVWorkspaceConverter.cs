using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.ObjectPoolCompressor;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.Utils;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal class CJVWorkspaceConverter : CJVBaseConverter
    {
        private List<string> _listNewProjects;
        private List<string> _listOldProjects;
        private XmlNodeList _nodeListProjects;
        private CJVConversionDataManager _conversionDataManager;
        private bool _alreadyConverted;

        internal bool RemoveTagDbArraySizeConversion()
        {
            // The project paths in the workspace are relative. The current directory is pointed at
            // the workspace folder so GetFullPath resolves them, and the finally block restores
            // it.
            string currentDirectory = System.IO.Directory.GetCurrentDirectory();
            bool blResult = true;

            try
            {
                string workspaceDirectory = System.IO.Path.GetDirectoryName(this.NewFullFileName);
                if (workspaceDirectory != null)
                    System.IO.Directory.SetCurrentDirectory(workspaceDirectory);

                foreach (XmlNode node in this.Document.GetElementsByTagName(ResXML.PROJECT))
                {
                    if (node.Attributes == null)
                        continue;

                    XmlAttribute pathAttribute = (XmlAttribute)node.Attributes.GetNamedItem(ResXML.PATH);
                    if (pathAttribute == null)
                        continue;

                    string relativeProjectPath = pathAttribute.Value;
                    if (string.IsNullOrEmpty(relativeProjectPath))
                        continue;

                    Log(JVMessagetype.Message, "Converting project: " + relativeProjectPath);

                    // Each project is resolved to its object-pool file. The sibling project file
                    // with the visu extension is loaded from the same base name further down.
                    var projectFilePath = System.IO.Path.GetFullPath(System.IO.Path.ChangeExtension(relativeProjectPath, ResFile.EXT_JOP));

                    var objectPoolXmlDoc = new System.Xml.XmlDocument();
                    objectPoolXmlDoc.Load(projectFilePath);
                    
                    var objectPoolRootNode = objectPoolXmlDoc.DocumentElement;
                    var conversionNodeCountObjectPool = 0;
                    
                    // The four passes share one counter. The object pool is saved only if that
                    // counter is non-zero.
                    RemoveTagDbArraySizeConversion_ConvertObjectPool_DynIOItems(objectPoolRootNode, ref conversionNodeCountObjectPool);
                    RemoveTagDbArraySizeConversion_ConvertObjectPool_OtherDynamics(objectPoolRootNode, ref conversionNodeCountObjectPool);
                    RemoveTagDbArraySizeConversion_ConvertObjectPool_Macros(objectPoolRootNode, ref conversionNodeCountObjectPool);
                    RemoveTagDbArraySizeConversion_ConvertObjectPool_DataMasks(objectPoolRootNode, ref conversionNodeCountObjectPool);


                    var variablesXmlDoc = new System.Xml.XmlDocument();

                    // - onDataChange events in MASK-files
                    var visuFilePath = System.IO.Path.ChangeExtension(projectFilePath, ResFile.EXT_JVP);
                    variablesXmlDoc.Load(visuFilePath);

                    var VisuRootNode = variablesXmlDoc.DocumentElement;
                    int conversionNodeCountOnDataChange = 0;
                    // Mask files and the alarm service file are saved by their own methods. The
                    // visu document is written back with the current product version.
                    RemoveTagDbArraySizeConversion_ConvertOnDataChangeEventsFromMaskFiles(VisuRootNode, ref conversionNodeCountOnDataChange);
                    SetProduktVersion(VisuRootNode);
                    Solnolia.Common.Contracts.Xml.XmlUtils.SaveFormatted(variablesXmlDoc, visuFilePath);

                    int conversionNodeCountAlarmService = 0;
                    RemoveTagDbArraySizeConversion_ConvertAlarmServiceFile(visuFilePath, ref conversionNodeCountAlarmService);

                    string logMessage = string.Empty;
                    string projectName = System.IO.Path.GetFileNameWithoutExtension(relativeProjectPath);

                    if (conversionNodeCountObjectPool <= 0 && conversionNodeCountOnDataChange <= 0 && conversionNodeCountAlarmService <= 0)
                    {
                        logMessage = $"Nothing to convert for project {projectName}";
                    }
                    else
                    {
                        string msgObjectPool = string.Empty, msgMask = string.Empty, msgAlarmService = string.Empty;

                        if (conversionNodeCountObjectPool == 1)
                            msgObjectPool = "one old array declaration in Dynamics, Macros und Masks";
                        else if (conversionNodeCountObjectPool > 1)
                            msgObjectPool = $"{conversionNodeCountObjectPool} old array declarations in Dynamics, Macros und Masks";

                        if (conversionNodeCountOnDataChange == 1)
                            msgMask = "one old array declaration in a OnDataChange Event";
                        else if (conversionNodeCountOnDataChange > 1)
                            msgMask = $"{conversionNodeCountOnDataChange} old array declarations in OnDataChange Events";

                        if (conversionNodeCountAlarmService == 1)
                            msgAlarmService = "one old array declaration in Alarm Service";
                        else if (conversionNodeCountAlarmService > 1)
                            msgAlarmService = $"{conversionNodeCountAlarmService} old array declarations in AlarmService";

                        if (msgObjectPool.Length > 0 && msgMask.Length > 0 && msgAlarmService.Length > 0)
                            logMessage = $"Updated {msgObjectPool}, {msgMask} and {msgAlarmService}";
                        else if (msgObjectPool.Length > 0 && msgMask.Length > 0)
                            logMessage = $"Updated {msgObjectPool} and {msgMask}";
                        else if (msgObjectPool.Length > 0 && msgAlarmService.Length > 0)
                            logMessage = $"Updated {msgObjectPool} and {msgAlarmService}";
                        else if (msgMask.Length > 0 && msgAlarmService.Length > 0)
                            logMessage = $"Updated {msgMask} and {msgAlarmService}";
                        else if (msgObjectPool.Length > 0)
                            logMessage = $"Updated {msgObjectPool}";
                        else if (msgMask.Length > 0)
                            logMessage = $"Updated {msgMask}";
                        else if (msgAlarmService.Length > 0)
                            logMessage = $"Updated {msgAlarmService}";
                        else
                            logMessage = "Updated some old variable declarations";
                    }

                    Log(JVMessagetype.Message, logMessage);

                    if (conversionNodeCountObjectPool > 0)
                        Solnolia.Common.Contracts.Xml.XmlUtils.SaveFormatted(objectPoolXmlDoc, projectFilePath);

                    if (conversionNodeCountObjectPool > 0 || conversionNodeCountOnDataChange > 0 || conversionNodeCountAlarmService > 0)
                        Log(JVMessagetype.Message, $"Conversion auf project {projectName} done");
                }
            }
            catch (Exception ex)
            {
                blResult = false;
                Log(JVMessagetype.Exception, ex.ToString());
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                System.IO.Directory.SetCurrentDirectory(currentDirectory);
                SaveDocument();
            }

            // Returns false when the conversion stopped on an exception, so Convert reports the failure.
            return blResult;
        }

        internal void RemoveTagDbArraySizeConversion_ConvertObjectPool_DynIOItems(XmlNode objectPoolRootNode, ref int convertionNodeCount)
        {
            XmlNodeList dynIOItemsChildNodes = objectPoolRootNode.SelectNodes("Objects/Object/PropertySheet/DynIOEx/DynIOItems/DynIOItem/Property");
            if (dynIOItemsChildNodes != null)
            {
                foreach (XmlNode nodeToConvert in dynIOItemsChildNodes)
                {
                    if (RemoveTagDbArraySizeConversion_ConvertSingleChildNode(nodeToConvert, innerTextIsBase64Encoded: false))
                        convertionNodeCount++;
                }
            }

            // Grid-control tag values are plain text and are rewritten directly, not through
            // ConvertSingleChildNode.
            XmlNodeList dynIOItemTags = objectPoolRootNode.SelectNodes("Objects/Object[@Class='CGridControl']/PropertySheet/Data/Dynamics/Dynamic/DynIOItems/DynIOItem/Property[@Name='Tag']/Value");
            if (dynIOItemTags != null)
            {
                foreach (XmlNode dynIOItemTag in dynIOItemTags)
                {
                    string originalText = dynIOItemTag.InnerText;
                    string modifiedText = replaceRawTextArraySizeWithEmptyBrackets(originalText);

                    if (originalText != modifiedText)
                    {
                        dynIOItemTag.InnerText = modifiedText;
                        convertionNodeCount++;
                    }
                }
            }
        }

        internal void RemoveTagDbArraySizeConversion_ConvertObjectPool_OtherDynamics(XmlNode objectPoolRootNode, ref int convertionNodeCount)
        {
            // "Move" appears twice, so those properties are scanned twice. The second pass finds
            // nothing left and adds nothing to the count.
            string[] dynamicPropertySheetNames = {
                "Bargraph",
                "ColorChange",
                "Visible",
                "Move",
                "Scale",
                "Move",
                "Rotate"
            };

            foreach (var dynamicName in dynamicPropertySheetNames)
            {
                string connectedProperties_XpathQuery = $"Objects/Object/PropertySheet[@Name='{dynamicName}']/Property";
                XmlNodeList nodesToConvert = objectPoolRootNode.SelectNodes(connectedProperties_XpathQuery);

                if (nodesToConvert != null)
                {
                    foreach (XmlNode nodeToConvert in nodesToConvert)
                    {
                        if (RemoveTagDbArraySizeConversion_ConvertSingleChildNode(nodeToConvert, innerTextIsBase64Encoded: false))
                            convertionNodeCount++;
                    }
                }
            }
        }

        internal void RemoveTagDbArraySizeConversion_ConvertObjectPool_Macros(XmlNode objectPoolRootNode, ref int conversionNodeCount)
        {
            XmlNodeList macros = objectPoolRootNode.SelectNodes("Objects/Object[@Class='CMacro']");
            if (macros != null)
            {
                foreach (XmlNode macro in macros)
                {
                    XmlNodeList scriptChildNodes = macro.SelectNodes("PropertySheet[@Name='Macros']/Property");
                    if (scriptChildNodes != null)
                    {
                        foreach (XmlNode nodeToConvert in scriptChildNodes)
                        {
                            if (RemoveTagDbArraySizeConversion_ConvertSingleChildNode(nodeToConvert, innerTextIsBase64Encoded: true))
                                conversionNodeCount++;
                        }
                    }
                }
            }
        }

        internal void RemoveTagDbArraySizeConversion_ConvertObjectPool_DataMasks(XmlNode objectPoolRootNode, ref int conversionNodeCount)
        {
            XmlNodeList dataMasks = objectPoolRootNode.SelectNodes("Objects/Object[@Class='CDataMask']");
            if (dataMasks != null)
            {
                foreach (XmlNode dataMask in dataMasks)
                {
                    XmlNodeList xmlSubEvents = dataMask.SelectNodes("Events/Event/SubEvents/Event");
                    removeTagDbArraySizeInSubEventsNodes(xmlSubEvents, ref conversionNodeCount);
                }
            }

            XmlNodeList workingsets = objectPoolRootNode.SelectNodes("Objects/Object[@Class='CWorkingSet']");
            if (workingsets != null)
            {
                foreach (XmlNode workingset in workingsets)
                {
                    XmlNodeList xmlSubEvents = workingset.SelectNodes("Events/Event/SubEvents/Event");
                    removeTagDbArraySizeInSubEventsNodes(xmlSubEvents, ref conversionNodeCount);
                }
            }
        }

        /// <summary>
        /// Converts the specified modelling artifact within DYN-, MAC-, JVI-files, based on its platform.
        /// </summary>
        /// <param name="nodeToConvert">Node to convert.</param>
        /// <param name="innerTextIsBase64Encoded">Macros are base64-encoded, other variables are not.</param>
        /// <returns>True if this node was changed, so the count of converted nodes in a file can be increased.</returns>
        private bool RemoveTagDbArraySizeConversion_ConvertSingleChildNode(XmlNode nodeToConvert, bool innerTextIsBase64Encoded)
        {
            bool wasNodeConverted = false;

            // A "LocalVars" property is plain text even inside a macro sheet.
            XmlNode name = nodeToConvert.Attributes?.GetNamedItem("Name");
            if (name != null && name.InnerText == "LocalVars")
                innerTextIsBase64Encoded = false;

            XmlNode valueChild = nodeToConvert.SelectSingleNode("Value");
            if (valueChild != null)
            {
                // The first child is usually the text node. When Value has no children, Value on
                // the element itself is null and the node is skipped.
                XmlNode childText = valueChild.FirstChild ?? valueChild;

                string text = childText.Value;
                if (!string.IsNullOrEmpty(text))
                {
                    if (innerTextIsBase64Encoded)
                    {
                        var encoding = Encoding.Unicode;
                        try
                        {
                            // Make readable for human. 
                            // May cause format exception in some cases, because of Big Endian, Little Endian,
                            // byte order mask, Encoding, ...
                            text = encoding.GetString(System.Convert.FromBase64String(text));
                        }
                        catch (FormatException formatException)
                        {
                            string message = $"An exception was thrown during converting the Array sizes in an TagDB-File: \nConverting base64 encoded string '{text}' \nLeaving unconverted content. \nFormat exception: {formatException.Message}, ";
                            Log(JVMessagetype.Warning, message);
                        }
                        catch (Exception ex)
                        {
                            var message = $"An exception was thrown during conversion \n Leaving unconverted content '{text}. \nException message: {ex.Message}";
                            Log(JVMessagetype.Warning, message);
                        }
                    }

                    var innerTextAfterConversion = replaceRawTextArraySizeWithEmptyBrackets(text);
                    if (text != innerTextAfterConversion)
                    {
                        if (innerTextIsBase64Encoded)
                            innerTextAfterConversion = System.Convert.ToBase64String(Encoding.Unicode.GetBytes(innerTextAfterConversion));

                        childText.Value = innerTextAfterConversion;
                        wasNodeConverted = true;
                    }
                }
            }
            return wasNodeConverted;
        }
        private static string replaceRawTextArraySizeWithEmptyBrackets(string innerText)
        {
            // Strips a numeric size from an indexer that directly follows a word character:
            // "Tag[10]" becomes "Tag[]", "a[3] + b[12]" becomes "a[] + b[]". A bracket after a
            // space or another bracket is left alone, so in "x [5]" and "m[2][4]" only "m[2]"
            // changes, giving "m[][4]".
            string regex = "(?<=\\w)\\[\\d+\\]";
            return Regex.Replace(innerText, regex, "[]");
        }

        internal void RemoveTagDbArraySizeConversion_ConvertOnDataChangeEventsFromMaskFiles(XmlNode rootNode, ref int conversionNodeCount)
        {
            var visualisationItemNode = rootNode.SelectSingleNode("Item[@NodeName='Visualisation']");
            if (visualisationItemNode == null)
                return;

            // Get all maskfiles / childnodes inside of visualisationItemNode
            var childNodesOFvisualisationItemNode = visualisationItemNode.ChildNodes;
            foreach (XmlNode childNodeOfVisualisationItemNode in childNodesOFvisualisationItemNode)
                RemoveTagDbArraySizeConversion_ConvertOnDataChangeEventsInMaskFile(childNodeOfVisualisationItemNode, ref conversionNodeCount);

        }

        private void RemoveTagDbArraySizeConversion_ConvertOnDataChangeEventsInMaskFile(XmlNode maybeMaskNode, ref int conversionNodeCount)
        {
            // Check if maybeMaskNode is a maskfile
            var projectFolder = System.IO.Path.GetDirectoryName(new Uri(maybeMaskNode.OwnerDocument.BaseURI).LocalPath);

            XmlNode maybePath = maybeMaskNode.Attributes?.GetNamedItem(ResXML.PATH);
            if (maybePath != null)
            {
                var maskFileName = maybePath.InnerText;
                var maskFileExtension = System.IO.Path.GetExtension(maskFileName);
                if (String.Compare(maskFileExtension, ResFile.EXT_JVI, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // Load mask file
                    var maskFilePath = System.IO.Path.Combine(projectFolder, maskFileName);
                    if (System.IO.File.Exists(maskFilePath))
                    {
                        bool forbiddenMaskFile = false;
                        var maskFileDocument = new XmlDocument();
                        try
                        {
                            maskFileDocument.Load(maskFilePath);

                        }
                        catch (Exception ex)
                        {
                            forbiddenMaskFile = true;
                            Log(JVMessagetype.Message, "Cannot convert mask, error during loading xml file: " + ex.Message);
                        }

                        if (!forbiddenMaskFile)
                        {
                            // The mask file is saved only when its own events changed the shared
                            // counter.
                            int conversionNodeCountBefore = conversionNodeCount;

                            XmlNodeList xpathResult = maskFileDocument.SelectNodes("JetView-Document/Events/Event/SubEvents/Event");
                            removeTagDbArraySizeInSubEventsNodes(xpathResult, ref conversionNodeCount);

                            if (conversionNodeCountBefore != conversionNodeCount)
                            {
                                // Save mask file
                                Solnolia.Common.Contracts.Xml.XmlUtils.SaveFormatted(maskFileDocument, maskFilePath);
                            }
                        }
                    }
                }
            }

            // Search in all Child-nodes of maybeMaskNode -> Recusion
            foreach (XmlNode node in maybeMaskNode.ChildNodes)
            {
                RemoveTagDbArraySizeConversion_ConvertOnDataChangeEventsInMaskFile(node, ref conversionNodeCount);
            }
        }


        private void removeTagDbArraySizeInSubEventsNodes(XmlNodeList xmlSubEvents, ref int conversionNodeCountSubEvents)
        {
            foreach (XmlNode xmlSubEvent in xmlSubEvents)
            {
                var conditionText = XmlUtils.GetPropertyValue(xmlSubEvent, ResXML.CONDITIONS);
                var newConditionText = replaceRawTextArraySizeWithEmptyBrackets(conditionText);

                if (newConditionText != conditionText)
                {
                    Solnolia.Common.Contracts.Xml.XmlUtils.SetPropertyValue(xmlSubEvent, ResXML.CONDITIONS, newConditionText, true);
                    ++conversionNodeCountSubEvents;
                }
            }
        }

        private void RemoveTagDbArraySizeConversion_ConvertAlarmServiceFile(string projectFilePath, ref int conversionNodeCountAlarmService)
        {
            // The incoming count is reset to zero, so the caller's value only reflects this file.
            conversionNodeCountAlarmService = 0;

            // Check if ALS-file is available
            var alarmServiceFilePath = System.IO.Path.ChangeExtension(projectFilePath, ResFile.EXT_JAS);
            if (!System.IO.File.Exists(alarmServiceFilePath))
                return;

            // Open ALS-file
            var alarmServiceXmlDoc = new System.Xml.XmlDocument();
            try
            {
                alarmServiceXmlDoc.Load(alarmServiceFilePath);
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Message, "Cannot convert alarmservice, error during loading xml file: " + ex.Message);
                return;
            }

            var triggers = alarmServiceXmlDoc.SelectNodes("EventHandling/EventService/Root/Category/Directory/Event");
            foreach (XmlNode trigger in triggers)
            {
                var events = trigger.SelectNodes("Trigger");
                foreach (XmlNode evnt in events)
                {
                    var triggerValue = evnt.SelectSingleNode("TriggerValue/Variable");
                    var sourceValue = evnt.SelectSingleNode("SourceValue/Variable");
                    var resetValue = evnt.SelectSingleNode("ResetValue/Variable");
                    convertTriggerVariable(triggerValue, ref conversionNodeCountAlarmService);
                    convertTriggerVariable(sourceValue, ref conversionNodeCountAlarmService);
                    convertTriggerVariable(resetValue, ref conversionNodeCountAlarmService);
                }
            }

            // Save file
            if (conversionNodeCountAlarmService > 0)
            {
                Solnolia.Common.Contracts.Xml.XmlUtils.SaveFormatted(alarmServiceXmlDoc, alarmServiceFilePath);
            }
        }

        private static void convertTriggerVariable(XmlNode nodeToConvert, ref int conversionNodeCountAlarmService)
        {
            if (nodeToConvert != null)
            {
                string symbolExpression = XmlUtils.GetXmlNodeAttribute(nodeToConvert, ResXML.VALUE);
                string convertedSymbolExpression = replaceRawTextArraySizeWithEmptyBrackets(symbolExpression);

                if (convertedSymbolExpression != symbolExpression)
                {
                    Solnolia.Common.Contracts.Xml.XmlUtils.SetXmlNodeAttribute(nodeToConvert, ResXML.VALUE, convertedSymbolExpression);
                }

                // Variable declaration with array size: in the source-, reset- and trigger-value of event elements
                string variableName = XmlUtils.GetXmlNodeAttribute(nodeToConvert, ResXML.NAME);
                string convertedVariableName = replaceRawTextArraySizeWithEmptyBrackets(variableName);

                if (convertedVariableName != variableName)
                {
                    XmlUtils.SetXmlNodeAttribute(nodeToConvert, ResXML.NAME, convertedVariableName);
                }

                // A variable whose value and name both change counts once.
                if (convertedSymbolExpression != symbolExpression || convertedVariableName != variableName)
                {
                    conversionNodeCountAlarmService++;
                }
            }
        }




        internal CJVWorkspaceConverter(SJVConverterInitialData initialData)
            : base(initialData, JVConversionItem.Workspace) 
        {
            Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_PRODUCTVERSION, base.InitialData.JVSProductVersion));
            Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.InitialData.ConversionType));

            _listNewProjects = new List<string>();
            _listOldProjects = new List<string>();
            _conversionDataManager = CJVConversionDataManager.Instance();
        }

        internal CJVWorkspaceConverter(SJVConverterInitialRenamingData intialRenamingData)
            : base(intialRenamingData)
        { }

        internal override bool Convert()
        {
            return Convert(false);
        }

        internal bool ConvertSingleProject()
        {
            return Convert(true);
        }

        private bool Convert(bool bIsSingleProjekt)
        {
            var blResult = false;
            Log(JVMessagetype.Start);

            //Check if Iso conversion has to be done
            if (base.InitialData.ConversionType.HasFlag(ConversionType.Project))
            {
                base.ConversionType = ConversionType.Project;
                Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                //Project conversion
                if(bIsSingleProjekt)
                    blResult = SingleNoneOOProjectToOOProjectConversion();
                else
					blResult = NoneOOProjectsToOOProjectsConversion();
            }
            else
            {
                blResult = true;

                if (base.InitialData.ConversionType.HasFlag(ConversionType.Deployment))
                {
                    base.ConversionType = ConversionType.Deployment;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //Deployment conversion
                    blResult &= DeploymentConversion(bIsSingleProjekt);
                }

                if (base.InitialData.ConversionType.HasFlag(ConversionType.ISODevice))
                {
                    base.ConversionType = ConversionType.ISODevice;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //ISO Device conversion
                    blResult &= ISODeviceConversion(bIsSingleProjekt);
                }

                if (base.InitialData.ConversionType.HasFlag(ConversionType.ISOPolygonAndLinePointsConversion))
                {
                    base.ConversionType = ConversionType.ISOPolygonAndLinePointsConversion;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //ISO check and modify Polygon and LinePointss
                    blResult &= ISOPolygonAndLinePointsConversion(bIsSingleProjekt);
                }
                if (base.InitialData.ConversionType.HasFlag(ConversionType.MInMProjectChilds))
                {
                    base.ConversionType = ConversionType.MInMProjectChilds;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //Alarmservice und Trendservice in der JVS sind nicht direkt
                    //unter dem Projekt sondern im Ordner Visualisation angehängt.
                    blResult &= MoveProjectChildsToVisuFolderConversion(bIsSingleProjekt);
                }
                if (base.InitialData.ConversionType.HasFlag(ConversionType.NeedForConversionOfResourceFormat2012))
                {
                    base.ConversionType = ConversionType.NeedForConversionOfResourceFormat2012;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //Ressourcen von Stringtable expilit freigeben
                    blResult &= ResourceFormat2012Conversion(bIsSingleProjekt);
                }

                if (base.InitialData.ConversionType.HasFlag(ConversionType.NeedForConversionOfCommunication2012))
                {
                    base.ConversionType = ConversionType.NeedForConversionOfCommunication2012;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //Veränderung der Tag-Adressangaben, hardcoded -> werden immer verändert !
                    blResult &= Communication2012Conversion(bIsSingleProjekt);
                }
                
                if (base.InitialData.ConversionType.HasFlag(ConversionType.NeedForConversionOfNewGrid))
                {
                    base.ConversionType = ConversionType.NeedForConversionOfNewGrid;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //Veränderung der Tag-Adressangaben, hardcoded -> werden immer verändert !
                    blResult &= Communication2012Conversion(bIsSingleProjekt);
                }

                if (base.InitialData.ConversionType.HasFlag(ConversionType.GridStx2CmdStxConversion))
                {
                    base.ConversionType = ConversionType.GridStx2CmdStxConversion;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //Veränderung der Grid-Stx-Feature-Names in Cmd-Grid-Stx-Feature-Names
                    blResult &= StandardConversion(bIsSingleProjekt);
                }

                if (base.InitialData.ConversionType.HasFlag(ConversionType.GridStx2StxVectorConversion))
                {
                    base.ConversionType = ConversionType.GridStx2StxVectorConversion;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //Veränderung der Grid-Stx-Feature-Names in StxVector-Grid-Stx-Feature-Names
                    blResult &= GridStx2StxVectorConversion(bIsSingleProjekt);
                }

                if (base.InitialData.ConversionType.HasFlag(ConversionType.AddNeededWorkingsetConversion))
                {
                    base.ConversionType = ConversionType.AddNeededWorkingsetConversion;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //Hinzufügen eines dynamischen Selektors für CmdStx-Dynamic-Inputs 
                    //und beiden Animationsparametern
                    blResult &= AddNeededWorkingsetConversion(bIsSingleProjekt);
                }

                if (base.InitialData.ConversionType.HasFlag(ConversionType.AddAnimationParameterForCmdConversion))
                {
                    base.ConversionType = ConversionType.AddAnimationParameterForCmdConversion;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //Hinzufügen des zweiten (Text-)Animationsparameters für CmdGridStx
                    blResult &= AddAnimationParameterForCmd(bIsSingleProjekt);
                }

                if (base.InitialData.ConversionType.HasFlag(ConversionType.ReplaceStringsConversion))
                {
                    base.ConversionType = ConversionType.ReplaceStringsConversion;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //string in string.tbl durch strings aus NET-Resource ersetzen               
                    blResult &= StandardConversion(bIsSingleProjekt);
                }
                if (base.InitialData.ConversionType.HasFlag(ConversionType.NoIssueConversion))
                {
                    base.ConversionType = ConversionType.NoIssueConversion;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    //Keine bekannten Probleme im Projekt              
                    blResult &= StandardConversion(bIsSingleProjekt);
                }
                if (base.InitialData.ConversionType.HasFlag(ConversionType.RemoveTagDbArraySizeConversion))
                {
                    base.ConversionType = ConversionType.RemoveTagDbArraySizeConversion;
                    Log(JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, base.ConversionType));

                    // Für alle Projekte im Workspace. Ignoriert Einstellung von bIsSingleProjekt
                    blResult &= RemoveTagDbArraySizeConversion();
                }
            }
            Log(JVMessagetype.Stop);
            return blResult;
        }

        /// <summary>
        /// Converts the old workspace and all its projects and their resources to 
        /// the new Object oriented Jetview 5.2.4 file format.
        /// </summary>
        /// <returns>Returns true if the expected workspace was created, otherwise false.</returns>
        private bool NoneOOProjectsToOOProjectsConversion()
        {
            bool blResult = false;
            int nConversionStep = 0;
            try
            {
                //Collect all nodes of project
                ResolveLinkedItems();

                //Is active project supported anyway!
                if(!_listNewProjects.Contains(ActiveProject))
                    ActiveProject = string.Empty;

                //Convert all main projects first
                blResult = ConvertProjects(++nConversionStep);
                if (blResult.Equals(true))
                {
                    //Convert all resource files (Old and new file format)
                    ConvertResources();

                    //Now finish the main project conversion
                    blResult = ConvertProjects(++nConversionStep);
                    if (blResult.Equals(true))
                    {
                        //Remove unsupported projects e.g. JVL from workspace
                        RemoveUnsupportedProjects();

                        //Remove all obsolete files from workspace working directory
                        //and jetview run time format files from workspace objectpool
                        RemoveObsoleteFiles(true);

                        CJVResourceConverter.RemoveFirstLevelCyclicDependencies(Document, InitialData);
                    }
                }

            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                //Create the new workspace file
                SaveDocument();
            }

            return blResult;
        }

        /// <summary>
        /// Converts the old values for Deployment from old workspace and all its projects 
        /// to the new Object oriented Jetview 5.2.4 file format.
        /// </summary>
        /// <param name="bIsSingleProject">true, if only one project should be converted.</param>
        /// <returns>Returns false in case of error.</returns>
        private bool DeploymentConversion(bool bIsSingleProject)
        {
            return (StandardConversion(bIsSingleProject));
        }

        /// <summary>
        /// Converts  the properties which are used for ISO check from the old 
        /// workspace projects to the new for new JV520 format.
        /// </summary>
        /// <param name="bIsSingleProject">true, if only one project should be converted.</param>
        /// <returns>Returns false in case of error.</returns>
        private bool ISODeviceConversion(bool bIsSingleProject)
        {
            return (StandardConversion(bIsSingleProject));
           
        }

        /// <summary>
        /// Converts the old values for ISO PolygonPoints and LinePoints to the 
        /// new Object oriented Jetview 5.2.4 file format.
        /// </summary>
        /// <param name="bIsSingleProject">true, if only one project should be converted.</param>
        /// <returns>Returns false in case of error.</returns>
        private bool ISOPolygonAndLinePointsConversion(bool bIsSingleProject)
        {
            return (StandardConversion(bIsSingleProject));
        }

        /// <summary>
        /// Converts the JVA, JVT and JVM files from old workspace and 
        /// all its projects to the new Object oriented Jetview 5.2.4 file format.
        /// </summary>
        /// <param name="bIsSingleProject">true, if only one project should be converted.</param>
        /// <returns>Returns false in case of error.</returns>
        private bool MoveProjectChildsToVisuFolderConversion(bool bIsSingleProject)
        {
            return (StandardConversion(bIsSingleProject));
        }

        /// <summary>
        /// Converts the old Jetview resource file formats from old workspace and 
        /// all its projects to the new Object oriented Jetview 5.2.4 file format.
        /// </summary>
        /// <param name="bIsSingleProject">true, if only one project should be converted.</param>
        /// <returns>Returns false in case of error.</returns>
        private bool ResourceFormat2012Conversion(bool bIsSingleProject)
        {
            return (StandardConversion(bIsSingleProject));
        }

        /// <summary>
        /// Converts the old Communication from old workspace and 
        /// all its projects to the new Object oriented Jetview 5.2.4 file format.
        /// </summary>
        /// <param name="bIsSingleProject">true, if only one project should be converted.</param>
        /// <returns>Returns false in case of error.</returns>
        private bool Communication2012Conversion(bool bIsSingleProject)
        {
            return StandardConversion(bIsSingleProject);
        }

        /// <summary>
        /// Converts linkages to stx vektors  from old workspace and 
        /// all its projects to the new Object oriented Jetview 5.2.4 file format.
        /// </summary>
        /// <param name="bIsSingleProject">true, if only one project should be converted.</param>
        /// <returns>Returns false in case of error.</returns>
        private bool GridStx2StxVectorConversion(bool bIsSingleProject)
        {
            return StandardConversion(bIsSingleProject);
        }

        /// <summary>
        /// Ensures that the neccessary Workingsets are added to a JetView Project
        /// </summary>
        /// <param name="bIsSingleProjekt">Indicates if any other than this file is to be converted</param>
        /// <returns>true on success</returns>
        private bool AddNeededWorkingsetConversion(bool bIsSingleProjekt)
        {
            return StandardConversion(bIsSingleProjekt);
        }

        /// <summary>
        /// Sets up the Second animation parameter for the new CmdGridStx
        /// </summary>
        /// <param name="bIsSingleProjekt">Indicates if any other than this file is to be converted</param>
        /// <returns>Returns false in case of error</returns>
        private bool AddAnimationParameterForCmd(bool bIsSingleProjekt)
        {
            return StandardConversion(bIsSingleProjekt);
        }

        /// <summary>
        /// Sets up the new display parameter name
        /// </summary>
        /// <param name="bIsSingleProjekt">Indicates if any other than this file is to be converted</param>
        /// <returns>true on success</returns>
        private bool AddDisplayParameterForCmd(bool bIsSingleProjekt)
        {
            return StandardConversion(bIsSingleProjekt);
        }


        /// <summary>
        /// Standard-Conversion for one or moreprojects in corresponding workspaces
        /// </summary>
        /// <param name="bIsSingleProject">Indicates if a single project should be converted only</param>
        /// <returns>true on success</returns>
        private bool StandardConversion(bool bIsSingleProject)
        {
            bool blResult = false;
            int nConversionStep = 0;
            try
            {
                //Projekt converion
                //Nur in neue Arrays packen, da im alten ListOldProjekts fehlt und somit die Projekte nicht konvertiert werden.
                if (bIsSingleProject)
                {
                    // Both lists are replaced by this converter's own project. ResolveLinkedItems
                    // is not run, so the workspace paths stay as they are.
                    if ((_listNewProjects != null) && (_listOldProjects != null))
                    {
                        _listNewProjects.Clear();
                        _listOldProjects.Clear();
                        _listNewProjects.Add(this.NewFullFileName);
                        _listOldProjects.Add(this.OldFullFileName);

                        blResult = ConvertProjects(++nConversionStep);
                    }
                }
                else
                {
                    //In ResolveLinkedItems werden auch die Projekte gesucht und in die ListenArrays gepackt
                    //Suche alle Projekte in der alten Workspace-Datei
                    ResolveLinkedItems();

                    //Gehe alle Projekte nach den bei diesem Schritt nötigen  Änderungen ab
                    blResult = ConvertProjects(++nConversionStep);
                }
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // A single-project run does not save the workspace document.
                if (!bIsSingleProject)
                {
                    //Create the new resource file
                    SaveDocument();
                }
            }

            return blResult;
        }

        /// <summary>
        /// Converts the old single workspace and its projects and their resources to 
        /// the Object oriented Jetview 5.2.4 file format.
        /// </summary>
        /// <returns>Returns true if the expected project and workspace were created, otherwise false.</returns>
        private bool SingleNoneOOProjectToOOProjectConversion()
        {
            bool blResult = false;
            int nConversionStep = 0;
            try
            {
                //Only a single project should be converted
                //Put the new and old path in the lists
                if ((_listNewProjects != null) && (_listOldProjects != null))
                {
                    _listNewProjects.Clear();
                    _listOldProjects.Clear();
                    _listNewProjects.Add(this.NewFullFileName);
                    _listOldProjects.Add(this.OldFullFileName);

                    //Convert project
                    blResult = ConvertProjects(++nConversionStep);
                    if (blResult.Equals(true))
                    {
                        //Convert the project resource data
                        ConvertResources();

                        //Now finish the conversion for the single project
                        blResult = ConvertProjects(++nConversionStep);
                        if (blResult.Equals(true))
                        {
                            //Remove all obsolute files from working directory
                            //But do not remove files from objectpool
                            RemoveObsoleteFiles(false);

                            CJVResourceConverter.RemoveFirstLevelCyclicDependencies(Document, InitialData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            // In single-project mode the workspace document is never saved.
            return blResult;
        }

        #region ResolveLinkedItems
        protected override void ResolveLinkedItems()
        {
            //Put new and old project files in the listeners
            if ((_listNewProjects != null) && (_listOldProjects != null))
            {
                //Clear the list first
                _listNewProjects.Clear();
                _listOldProjects.Clear();

                try
                {
                    //Get all nodes of project in the workspace
                    _nodeListProjects = Document.GetElementsByTagName(ResXML.PROJECT);

                    foreach (XmlNode nodeProject in _nodeListProjects)
                    {
                        // get path value of node
                        XmlAttribute xmlAttribute = (XmlAttribute)nodeProject.Attributes.GetNamedItem(ResXML.PATH);

                        if (xmlAttribute != null)
                        {
                            //Build new path and make copy of project directory in the new project directory
                            string strNewProject = ResolvePathAndCopyPath(xmlAttribute.Value);
                            if (strNewProject != null)
                            {
                                //Put new project path in the lists
                                _listNewProjects.Add(strNewProject);
                                _listOldProjects.Add(xmlAttribute.Value);

                                //Set new path in the workspace file
                                xmlAttribute.Value = strNewProject;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log(JVMessagetype.Exception, ex.ToString());
                    Trace.WriteLine(ex.ToString());
                }
            }

        }
        #endregion


        internal bool RenameWorkspace(ref string newFullFileName)
        {
            if (!File.Exists(InitialRenamingData.OldFullFileName))
                return false;

            //Rename the old none oo workspace file name
            if (!JetFileUtils.RenameFile(InitialRenamingData.OldFullFileName, InitialRenamingData.NewFileName, ref newFullFileName))
                return false;

            //Now remove the old winxp jvw file and data
            var oldPath = Path.ChangeExtension(InitialRenamingData.OldFullFileName, ResFile.EXT_JVO);
            try
            {
                // Failing to delete the old runtime file is ignored, so the rename still succeeds.
                if(oldPath != null)
                    File.Delete(oldPath);
            }
            catch (Exception)
            { }

            if (InitialRenamingData.RenameDirectory == false)
                return true;

            //Rename the complete directory.
            string newPath = string.Empty;

            if (!JetFileUtils.RenameDirectory(InitialRenamingData.OldFullFileName, InitialRenamingData.NewFileName, ref newPath))
                return false;

            // When the directory is renamed too, the returned file name is moved under the new
            // directory.
            newFullFileName = Path.Combine(newPath, Path.GetFileName(newFullFileName));
            return true;
        }

        /// <summary>
        /// Converts all JetView project files.
        /// </summary>
        /// <returns>Returns true if the expected project file was created, otherwise false.</returns>
        private bool ConvertProjects(int nConversionStep)
        {
            //Only used with one conversion step
            JVObjectPoolCompressor objectPoolCompressor = null;

            //Create compression object only for step 2 and all cases
            if (nConversionStep.Equals(2))
                objectPoolCompressor = new JVObjectPoolCompressor();

            var dictOldToRemove = new Dictionary<string, string>();
            for (int i = 0; i < _listNewProjects.Count; i++)
            {
                string strNewProject = _listNewProjects[i];
                string strOldProject = _listOldProjects[i];

                // convert each project seperately, if it was not succesfully converted then add to removal-list 
                if (!ConvertProject(strNewProject, strOldProject, nConversionStep) && !_alreadyConverted)
                    dictOldToRemove.Add(strNewProject, strOldProject);

                //Create a compressed objectpool of the new converted project
                if (nConversionStep.Equals(2) && (objectPoolCompressor != null))
                {
                    var objectPoolFile = Path.Combine(NewWorkspaceDirectory, strNewProject);
                    objectPoolFile = Path.ChangeExtension(objectPoolFile, ResFile.EXT_JOP);
                    objectPoolCompressor.CompressObjectPool(objectPoolFile);
                }
            }

            // remove all forbidden projects
            var enumerator = dictOldToRemove.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Entries are removed by value. When two projects share the same old or new path,
                // the first matching entry goes, which may not be the one at the index that
                // failed.
                _listNewProjects.Remove(enumerator.Current.Key);
                _listOldProjects.Remove(enumerator.Current.Value);
            }

            // A list with no projects left counts as failure. NoneOOProjectsToOOProjectsConversion
            // then skips resource conversion and the second step.
            return _listOldProjects.Count > 0;
        }

        /// <summary>
        /// Converts a single JetView project file.
        /// </summary>
        /// <param name="strNewProject">The new target project path.</param>
        /// <param name="strOldProject">The old source project path.</param>
        /// <returns>Returns true if the expected project file was created, otherwise false.</returns>
        private bool ConvertProject(string strNewProject, string strOldProject, int nConversionStep)
        {
            //Set InitialData for the project
            SJVConverterInitialData initialData = InitialData;

            // Compile all (Old)data required to create the (New)Project file
            initialData.NewWorkingDir = Path.GetDirectoryName(Path.Combine(NewWorkingDirectory, strNewProject));
            initialData.OldWorkingDir = Path.GetDirectoryName(Path.Combine(OldWorkingDirectory, strOldProject));
            initialData.Name = Path.GetFileName(strNewProject);
            initialData.ConversionStep = nConversionStep;

            //For Jvs 5.2.4 and after we check if project was alredy converted
            bool bIsConversionNeeded = InitialData.ProjectConverterDotNet.IsConversionNeeded(Path.Combine(initialData.OldWorkingDir, initialData.Name), out var oldCT);
            // These step types run on every project regardless of the recorded conversion state.
            if (ConversionType != ConversionType.GridStx2StxVectorConversion
				&& ConversionType != ConversionType.ReplaceStringsConversion
				&& ConversionType != ConversionType.NoIssueConversion
				&& ConversionType != ConversionType.NeedForConversionOfNewGrid
				&& ConversionType != ConversionType.AddNeededWorkingsetConversion)
            {
                // The project is skipped when it needs no conversion at all or when the recorded
                // conversion flags don't include the current step. The step types listed above
                // bypass this check and always run.
                if (bIsConversionNeeded.Equals(false) || oldCT.HasFlag(ConversionType) == false)
                {
                    string strMsg = string.Format(ResMsg.PROJECT_WAS_ALREADY_CONVERTED, initialData.Name);
                    Log(JVMessagetype.Message, strMsg);
                    // ConvertProjects reads this flag right after the call to keep skipped
                    // projects out of the removal list. It therefore has to be set before every
                    // return from this method.
                    _alreadyConverted = true;
                    return false;
                }
            }
            _alreadyConverted = false;

            // Create Project object
            CJVProjectConverter converterProject = new CJVProjectConverter(initialData) {ConversionType = this.ConversionType};

            if (converterProject.Convert().Equals(true) &&        //Converter succeded
                converterProject.IsProjectPlatformSupported.Equals(true))
            {
                return true;
            }            
            return false;
        }

        /// <summary>
        /// Converts the registrated resource files.
        /// </summary>
        private void ConvertResources()
        {
            try
            {
                //Get all registrated resource counterpart 
                foreach (var strNewResourceFile in _conversionDataManager.NewResourceFiles)
                {
                    string strOldResourceFile = _conversionDataManager.GetOldResourceFile(strNewResourceFile);

                    //Set initial data
                    SJVConverterInitialData initialData = this.InitialData;
                    initialData.NewWorkingDir = Path.GetDirectoryName(strNewResourceFile);
                    initialData.OldWorkingDir = Path.GetDirectoryName(strOldResourceFile);
                    initialData.Name = Path.GetFileName(strNewResourceFile);

                    // We currently do not check if this method is needed, because it is only called after NoneOOProjectsToOOProjectsConversion, which is only called if Projects were converted
                    // Create Resource object
                    CJVResourceConverter converterResource = new CJVResourceConverter(initialData);
                    converterResource.Convert();
                }
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Removes unsupported projects from the new workspace file.
        /// </summary>
        private void RemoveUnsupportedProjects()
        {
            List<XmlNode> removeNodeList = new List<XmlNode>();

            //Now check which projects nodes will be deleted. Put these in a remove listener
            foreach (XmlNode projectNode in _nodeListProjects)
            {
                // get path value of node
                XmlAttribute xmlAttribute = (XmlAttribute)projectNode.Attributes.GetNamedItem(ResXML.PATH);

                // Every node whose path is not in the surviving new-project list is removed. That
                // includes projects skipped as already converted, if they were dropped from the
                // list.
                if ((xmlAttribute != null) && (!_listNewProjects.Contains(xmlAttribute.Value)))
                    removeNodeList.Add(projectNode);
            }

            //Remove all unsupported projects from the new workspace file
            for (int i = 0; i < removeNodeList.Count; i++)
            {
                // RemoveChild assumes project nodes are direct children of the root element.
                // GetElementsByTagName also returns deeper ones.
                Document.DocumentElement.RemoveChild(removeNodeList[i]);
                string strProject = removeNodeList[i].Attributes.GetNamedItem(ResXML.PATH).Value;
                Log(JVMessagetype.Message, string.Format(ResMsg.REMOVE_UNSUPPORTED_PROJECTS, strProject));
            }
        }

        /// <summary>
        /// Removees obsolete files from the old workspace file
        /// </summary>
        /// <param name="bAllowExcludes">if set resulting directory removes are done recursive</param>
        private void RemoveObsoleteFiles(bool bAllowExcludes)
        {
            Log(JVMessagetype.Message, ResMsg.REMOVE_OBSOLETE_FILES);

            // remove all files from NewWorkingDirectory 
            List<string> excludeFiles = new List<string>();

            if (bAllowExcludes)
            {// don't remove the new file..
                // Only in workspace-wide mode is the new workspace file kept. In single-project
                // mode every workspace-format file under the working directory is deleted.
                excludeFiles.Add(NewFileName);
            }

            RemoveFiles(NewWorkingDirectory, "*" + ResFile.EXT_JVW, excludeFiles, SearchOption.AllDirectories);

            // remove all jetview-runtime files from objectpool
            excludeFiles.Clear();

            RemoveFiles(NewWorkspaceDirectory, "*" + ResFile.EXT_JVO, excludeFiles, SearchOption.AllDirectories);
        }

        /// <summary>
        /// Resolves a single RelativePath and make copy in new directory.        
        /// </summary>
        /// <param name="strRelativePath">The old RelativePath.</param>
        /// <returns>Returns the new RelativePath or null on error.</returns>
        private string ResolvePathAndCopyPath(string strRelativePath)
        {
            // build the absolut project path and check if the path designates to a outside directory
            // is the project inside the workspace ?
            string strAbsolutePath = Path.Combine(OldWorkingDirectory, strRelativePath);
            strAbsolutePath = Path.GetFullPath(strAbsolutePath);

            if (!strAbsolutePath.Contains(OldWorkingDirectory))
            {
                // temporary for outside projects
                string strProjektPath = Path.GetDirectoryName(strAbsolutePath);
                DirectoryInfo projektDirectoryInfo = new DirectoryInfo(strProjektPath);

                // create a copy of the outside directory in the new working directory
                Log(JVConversionItem.Utility, JVMessagetype.Start);
                CJVFileUtils.CreateWorkingCopy(strProjektPath, Path.Combine(NewWorkingDirectory, projektDirectoryInfo.Name), true);
                Log(JVConversionItem.Utility, JVMessagetype.Stop);

                FileInfo projektFileName = new FileInfo(strAbsolutePath);

                strRelativePath = string.Format(@".\{0}\{1}", projektDirectoryInfo.Name, projektFileName.Name);
            }

            // return the new block path
            return (strRelativePath);
        }
        #region Properties
        /// <summary>
        /// Gets and sets the name of the start project.
        /// </summary>
        private string ActiveProject
        {
            get
            {
                try
                {
                    //Get current project or value in JetView 4 workspace file
                    return ((XmlAttribute)Document.DocumentElement.Attributes.GetNamedItem(ResXML.ACTIVEPROJECT)).Value;
                }
                catch (Exception ex)
                {
                    Log(JVMessagetype.Exception, ex.ToString());
                    Trace.WriteLine(ex.ToString());
                }

                return string.Empty;
            }
            set
            {
                try
                {
                    //Update start project name
                    ((XmlAttribute)Document.DocumentElement.Attributes.GetNamedItem(ResXML.ACTIVEPROJECT)).Value = value;
                }
                catch (Exception ex)
                {
                    Log(JVMessagetype.Exception, ex.ToString());
                    Trace.WriteLine(ex.ToString());
                }
            }
        }
        #endregion
    }
}
