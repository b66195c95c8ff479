/*
 * Keeps a process-wide, lazily built cache of the communication-service templates found under the
 * comm-services folder. Each public member first calls EnsureTemplatesLoaded, which loads the XML
 * files and keys each template by the ID_TYPE value of its Service section. When ID_INTERFACE_TYP
 * is present, it also maps that interface ID to the same ID_TYPE. Lookups by interface ID pass
 * through this second table to the service name and then to the template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using static Solnolia.Jet32DotNet.Jet32;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.FileUtils;

namespace Solnolia.Common.JetViewSystem.Hardware
{
    /// <summary>Liste von CommServiceTemplates</summary>
    public class JVCommServiceTemplates
    {
        /// <summary>Sammlung mit vorlagen</summary>
        static private Dictionary<string, JVCommServiceTemplate> _dictServiceName2CSTemplate = null;

        /// <summary>Für effetkive Suche für die verosientene Konvertierung des JetView Hardware-Services</summary>
        private static Dictionary<JET32INTERFACEDotNet, string> _dictJet32InterfaceID2ServiceName;

        /// <summary>Returns the list of hardware-IDs for which we have CS-Templates</summary>
        public static List<JET32INTERFACEDotNet> InterfaceIDs 
        { 
            // Builds a new list on each call, so changing it leaves the cache untouched. It holds
            // only interfaces whose template was cached under an ID_TYPE.
            get
            {
                EnsureTemplatesLoaded();
                var list = new List<JET32INTERFACEDotNet>();
                foreach (var services in _dictJet32InterfaceID2ServiceName.Keys)
                {
                    list.Add(services);
                }
                return list;
            }
        }

        /// <summary>Ensures that all templates are loaded</summary>
        static private void EnsureTemplatesLoaded()
        {
            // The null check on the template table alone decides whether to scan; once both tables
            // exist, later calls skip the scan.
            if (_dictServiceName2CSTemplate != null)
                return;

            _dictServiceName2CSTemplate = new Dictionary<string, JVCommServiceTemplate>();
            _dictJet32InterfaceID2ServiceName = new Dictionary<JET32INTERFACEDotNet, string>();

            // enumerate template directories
            string csTemplatePath = JVSpecialFolder.CommServicesPath;
            DirectoryInfo dirTemplate = new DirectoryInfo(csTemplatePath);
            // Only immediate subfolders are searched, each for its own *.xml files. XML files
            // lying directly in the comm-services folder or nested deeper are not loaded.
            List<DirectoryInfo> directories = new List<DirectoryInfo>(dirTemplate.GetDirectories());
            foreach (var dir in directories)
            {
                // for each directory enumerate xml-files
                List<FileInfo> fileXmlList = new List<FileInfo>(dir.GetFiles("*.xml"));
                foreach (var fileXml in fileXmlList)
                {
                    // Any exception for a file is swallowed and that file is skipped; this covers
                    // a load failure and a duplicate ID_TYPE rejected by Add. The first template
                    // to claim an ID_TYPE therefore keeps it.
                    try
                    {
                        // Create/Add template
                        JVCommServiceTemplate commServiceTemplate = new JVCommServiceTemplate(fileXml.FullName);
                        commServiceTemplate.Load();

                        // Add to dictionary using the HardwareType 
                        Dictionary<string, JVHardwareProperty> dictHardwareProps = null;
                        JVHardwareProperty hardwareProp;
                        // Templates lacking a Service section or its ID_TYPE entry are not cached
                        // at all.
                        if (commServiceTemplate.TryGetCommServiceTemplates(JVCommServiceTemplate.eCSSubType.TypeService, out dictHardwareProps)
                            && dictHardwareProps.TryGetValue("ID_TYPE", out hardwareProp))
                        {
                            _dictServiceName2CSTemplate.Add(hardwareProp.Value, commServiceTemplate);

                            // Check for InterfaceTyp and set 'dictJet32InterfaceID2ServiceName' entry
                            JVHardwareProperty intfTypHW;
                            if (dictHardwareProps.TryGetValue("ID_INTERFACE_TYP", out intfTypHW))
                            {
                                var interfaceID = (JET32INTERFACEDotNet)(int)JVConvert.ToUInt(intfTypHW.Value);
                                // The indexer overwrites. If two cached templates declare the same
                                // interface ID, the one loaded later is returned for it.
                                _dictJet32InterfaceID2ServiceName[interfaceID] = hardwareProp.Value;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }


        /// <summary>Returns the CommService-Template for the given serviceName</summary>
        /// <param name="serviceName">service</param>
        /// <param name="serviceTemplate">Template</param>
        static public bool GetCommunicationServiceTemplate(string serviceName, out JVCommServiceTemplate serviceTemplate)
        {
            EnsureTemplatesLoaded();
            // The key must match ID_TYPE exactly, since the dictionary uses the default
            // case-sensitive string comparison.
            return _dictServiceName2CSTemplate.TryGetValue(serviceName, out serviceTemplate);
        }
        
        /// <summary>Returns the CommService-Template for the given interfaceID</summary>
        /// <param name="interfaceID">HWInterfaceID</param>
        /// <param name="serviceTemplate">Template</param>
        static public bool GetCommunicationServiceTemplate(JET32INTERFACEDotNet interfaceID, out JVCommServiceTemplate serviceTemplate)
        {
            //for intefaceIDs that are not supported by cs_templates return false
            EnsureTemplatesLoaded();
            string serviceName;
            // An interface ID with no cached template gives false and a null template without the
            // name lookup.
            if (!_dictJet32InterfaceID2ServiceName.TryGetValue(interfaceID, out serviceName))
            {
                serviceTemplate = null;
                return false;
            }

            return GetCommunicationServiceTemplate(serviceName, out serviceTemplate);
        }
    }
}
