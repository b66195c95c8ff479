/*
 * Holds the endpoints of one communication type and saves them, either into an XML node or as a
 * local data value file at a given path.
 */
using Solnolia.Common.Contracts.Enum;
using System.Collections.Generic;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Contracts
{
    public interface ILinuxCommunicationLayer
    {
        DataSourceLocation ComType { get; set; }

        void AddEndpoint(ILinuxEndpoint iEndpoint);

        IEnumerable<ILinuxEndpoint> Endpoints { get; }

        bool Save(XmlNode nodeComLayers);

        bool CreateLocalDataValueFile(string sFilePath);
    }
}
