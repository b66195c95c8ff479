/*
 * A connection of one type and connection string that collects data sources and saves itself into
 * an XML node.
 */
using Solnolia.Common.Contracts.Enum;
using System.Collections.Generic;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Contracts
{
    public interface ILinuxEndpoint
    {
        DataSourceLocation ComType { get; set; }

        string ConnectionString { get; set; }

        IEnumerable<ILinuxDataSource> DataSources { get; }

        void AddDataSource(ILinuxDataSource dataSource);

        bool Save(XmlNode node);
    }
}
