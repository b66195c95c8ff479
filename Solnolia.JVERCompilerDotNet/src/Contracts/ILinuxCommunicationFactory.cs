/*
 * Creates the Linux communication objects: one layer per DataSourceLocation (get or create),
 * endpoints, data sources bound to a variable object id, and new data source ids.
 */
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVERCompilerDotNet.Contracts
{
    public interface ILinuxCommunicationFactory
    {
        ILinuxCommunicationLayer GetOrCreateCommunicationLayer(DataSourceLocation type);

        ILinuxEndpoint CreateEndpoint();

        ILinuxDataSource CreateDataSource(int variableObjectId, IVariableDataSource variableDataSource);

        int CreateDataSourceId();
    }
}
