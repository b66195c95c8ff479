/*
 * A variable's data source settings, read to set up Linux endpoints and data sources; each Init
 * method receives an endpoint or data source and returns one.
 */
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVERCompilerDotNet.Contracts
{
    public interface IVariableDataSource
    {
        DataSourceLocation ComType { get; }

        string NodeId { get; set; }

        int UpdateInterval { get; }

        double Min { get; }

        double Max { get; }

        bool UseAbsoluteRLAddress { get; }

        string LinuxConnectionString { get; }

        ILinuxEndpoint InitLinuxEndpoint(ILinuxEndpoint iEndpoint);

        ILinuxDataSource InitLinuxDataSource(ILinuxDataSource iDataSource);
    }
}
