/*
 * Holds one connection string and the data sources reached through it, and writes them as an
 * Endpoint XML element holding a ConnectionString property and a DataSources list.
 */
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables.Linux
{
    public class LinuxEndpoint : ILinuxEndpoint
    {
        private readonly List<ILinuxDataSource> m_DataSources;

        /// <summary>
        /// Not serialized.
        /// </summary>
        public DataSourceLocation ComType { get; set; }
        public string ConnectionString { get; set; }

        public IEnumerable<ILinuxDataSource> DataSources => m_DataSources;

        public LinuxEndpoint()
        {
            m_DataSources = new List<ILinuxDataSource>();
        }

        /// <summary>
        /// Null and already-added data sources are skipped, so repeated endpoint generation adds
        /// each one only once; insertion order is kept for Save.
        /// </summary>
        public void AddDataSource(ILinuxDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }
            if (m_DataSources.Contains(dataSource))
            {
                return;
            }
            m_DataSources.Add(dataSource);
        }

        public bool Save(XmlNode nodeEndpoints)
        {
            // Without a node that belongs to a document, nothing is written and false is returned.
            if (nodeEndpoints == null || nodeEndpoints.OwnerDocument == null)
            {
                return false;
            }

            var doc = nodeEndpoints.OwnerDocument;
            var elem = doc.CreateElement("Endpoint");
            nodeEndpoints.AppendChild(elem);

            XmlUtils.CreateAndAppendProperty(elem, "ConnectionString", ConnectionString, true);

            var elemDataSources = doc.CreateElement("DataSources");
            elem.AppendChild(elemDataSources);
            // Each data source appends its own element; a failing one does not stop the others or
            // change the result.
            foreach (var dataSource in DataSources)
            {
                dataSource.Save(elemDataSources);
            }

            return true;
        }
    }
}
