/*
 * Creates the objects used for Linux communication: one communication layer per
 * DataSourceLocation, cached and returned again on later requests, and a fresh endpoint or data
 * source on every call. It also hands out data source IDs from a counter that starts at 1 and
 * rises by one per call within each factory instance.
 */
using System.Collections.Generic;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVERCompilerDotNet.Contracts;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables.Linux
{
    public class LinuxCommunicationFactory : ILinuxCommunicationFactory
    {
        private int m_NextDataSourceId;

        private readonly IProjectMgr m_iProjectMgr;
        private readonly Dictionary<DataSourceLocation, ILinuxCommunicationLayer> m_mapCommunicationLayer;

        public LinuxCommunicationFactory(IProjectMgr iProjectMgr)
        {
            m_iProjectMgr = iProjectMgr;
            m_mapCommunicationLayer = new Dictionary<DataSourceLocation, ILinuxCommunicationLayer>();

            // Starts at 1, so 0 is never handed out.
            m_NextDataSourceId = 1;
        }

        public ILinuxCommunicationLayer GetOrCreateCommunicationLayer(DataSourceLocation type)
        {
            ILinuxCommunicationLayer comLayer;
            if (m_mapCommunicationLayer.TryGetValue(type, out comLayer))
            {
                return comLayer;
            }
            // The layer receives this factory so it can create its own endpoints through it.
            comLayer = new LinuxCommunicationLayer(type, m_iProjectMgr, this);
            m_mapCommunicationLayer[type] = comLayer;

            return comLayer;
        }

        public ILinuxEndpoint CreateEndpoint()
        {
            return new LinuxEndpoint();
        }

        public ILinuxDataSource CreateDataSource(int variableObjectId, IVariableDataSource variableDataSource = null)
        {
            return new LinuxDataSource(variableObjectId, variableDataSource);
        }

        public int CreateDataSourceId()
        {
            // Returns the current value before incrementing it: the first call gives 1, the second
            // gives 2.
            return m_NextDataSourceId++;
        }
    }
}
