/*
 * Groups the project's variables of one DataSourceLocation into endpoints keyed by connection
 * string, then writes them as XML and writes a JSON file of initial values for local data.
 * GenerateEndpoints fills both the endpoint map and the cache of local values. Save runs it first,
 * and CreateLocalDataValueFile reads only the endpoints and cached values already present.
 * Variables with a data source get their endpoint from that source; all others share one local
 * endpoint named after the project's local data file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Newtonsoft.Json;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables.Linux
{
    public class LinuxCommunicationLayer : ILinuxCommunicationLayer
    {
        private readonly IProjectMgr m_iProjectMgr;
        private readonly ILinuxCommunicationFactory m_iLinuxComFactory;

        private readonly Dictionary<string, ILinuxEndpoint> m_mapEndpoints;

        /// <summary>
        /// Initial values of local data, keyed by NodeId; a later variable with the same NodeId
        /// overwrites the earlier value.
        /// </summary>
        private readonly Dictionary<string, string> m_mapInitLocalDataValues;

        public DataSourceLocation ComType { get; set; }

        public LinuxCommunicationLayer(DataSourceLocation type, IProjectMgr iProjectMgr, ILinuxCommunicationFactory iLinuxComFactory)
        {
            ComType = type;
            m_iProjectMgr = iProjectMgr;
            m_iLinuxComFactory = iLinuxComFactory;
            m_mapEndpoints = new Dictionary<string, ILinuxEndpoint>();
            m_mapInitLocalDataValues = new Dictionary<string, string>();
        }

        public void AddEndpoint(ILinuxEndpoint iEndpoint)
        {
            // The first endpoint for a connection string wins; endpoints with a different ComType
            // are ignored.
            if (m_mapEndpoints.ContainsKey(iEndpoint.ConnectionString))
            {
                return;
            }
            if (iEndpoint.ComType != ComType)
            {
                return;
            }
            m_mapEndpoints[iEndpoint.ConnectionString] = iEndpoint;
        }

        public IEnumerable<ILinuxEndpoint> Endpoints => m_mapEndpoints.Values;

        public void GenerateEndpoints()
        {
            foreach (var variable in m_iProjectMgr.Variables)
            {
                if (variable.ComType != ComType)
                {
                    continue;
                }
                ILinuxEndpoint endPoint = null;
                var variableDataSource = variable.GetVariableDataSource();
                if (variableDataSource != null)
                {
                    if (!String.IsNullOrEmpty(variableDataSource.LinuxConnectionString))
                    {
                        // An existing endpoint for the connection string is reused; otherwise the
                        // variable's data source sets up a new one before it is added.
                        if (!m_mapEndpoints.ContainsKey(variableDataSource.LinuxConnectionString))
                        {
                            endPoint = m_iLinuxComFactory.CreateEndpoint();
                            variableDataSource.InitLinuxEndpoint(endPoint);
                            AddEndpoint(endPoint);
                        }
                        else
                        {
                            endPoint = m_mapEndpoints[variableDataSource.LinuxConnectionString];
                        }
                    }
                }
                else
                {
                    // Example: a local data file at .../proj/values.json gives
                    // local:[ProjectPath]values.json.
                    var szConnString = "local:[ProjectPath]" + Path.GetFileName(m_iProjectMgr.LinuxCommunicationLocalDataFile);
                    if (!m_mapEndpoints.ContainsKey(szConnString))
                    {
                        endPoint = m_iLinuxComFactory.CreateEndpoint();
                        endPoint.ConnectionString = szConnString;
                        endPoint.ComType = DataSourceLocation.Local;
                        AddEndpoint(endPoint);
                    }
                    else
                    {
                        endPoint = m_mapEndpoints[szConnString];
                    }

                    // Cache all local data directly.
                    if (endPoint.ComType == DataSourceLocation.Local && variable != null && variable.VarLinuxDataSource != null)
                    {
                        // The value is read now so that CreateLocalDataValueFile can write it
                        // later without going back to the variables.
                        m_mapInitLocalDataValues[variable.VarLinuxDataSource.NodeId] = variable.GetLocalDataValue();
                    }
                }

                if (endPoint != null)
                {
                   // Repeated runs do not duplicate data sources, because AddDataSource skips ones
                   // already present.
                   endPoint.AddDataSource(variable.VarLinuxDataSource);
                }
            }
        }

        public bool Save(XmlNode nodeComLayers)
        {
            // Endpoints are generated on every save and before the node check, so the cache is
            // filled even when false is returned.
            GenerateEndpoints();

            if (nodeComLayers == null || nodeComLayers.OwnerDocument == null)
            {
                return false;
            }
            var doc = nodeComLayers.OwnerDocument;
            var elem = doc.CreateElement("CommunicationLayer");
            nodeComLayers.AppendChild(elem);
            // The type attribute holds the integer value of ComType.
            XmlUtils.AddNodeAttribute(elem, "type", ((int)ComType).ToString());

            var elemEndpoints = doc.CreateElement("Endpoints");
            elem.AppendChild(elemEndpoints);
            foreach (var endpoint in m_mapEndpoints.Values)
            {
                endpoint.Save(elemEndpoints);
            }

            return true;
        }

        /// <summary>
        /// Explicit interface implementation, so it can be called only through an
        /// ILinuxCommunicationLayer reference.
        /// </summary>
        bool ILinuxCommunicationLayer.CreateLocalDataValueFile(string sFilePath)
        {
            if (String.IsNullOrEmpty(sFilePath))
            {
                return false;
            }
            // An empty path returns false without touching the disk; otherwise any existing file
            // is deleted first.
            if (File.Exists(sFilePath))
            {
                File.Delete(sFilePath);
            }

            var listDataValues = new List<LocalDataValue>();

            // Get init data value of local data.
            foreach (var endpoint in m_mapEndpoints.Values)
            {
                foreach (var dataSource in endpoint.DataSources)
                {
                    string szDataValue;
                    // A data source with no cached value, or a null one, gets an empty string, so
                    // each data source of each endpoint yields exactly one entry.
                    if (!m_mapInitLocalDataValues.TryGetValue(dataSource.NodeId, out szDataValue) || szDataValue == null)
                    {
                        szDataValue = "";
                    }
                    listDataValues.Add(new LocalDataValue { NodeId = dataSource.NodeId, Value = szDataValue });
                }
            }

            // Written as an indented JSON array of NodeId/Value objects; with Encoding.UTF8,
            // File.WriteAllText also emits a byte order mark.
            string szJson = JsonConvert.SerializeObject(listDataValues, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText(sFilePath, szJson, System.Text.Encoding.UTF8);
            return true;
        }
    }
}
