/*
 * One variable's data source on a Linux endpoint: variable object id, validity, type, node id,
 * update interval, Min/Max range and description, plus the IVariableDataSource behind it; Save
 * writes it into an XML node.
 */
using Solnolia.Common.Contracts.Enum;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Contracts
{
    public interface ILinuxDataSource
    {
        int VariableObjectId { get; set; }

        bool IsValid { get; set; }

        DataSourceLocation ComType { get; set; }

        string NodeId { get; set; }

        int UpdateInterval { get; set; }

        double Min { get; set; }

        double Max { get; set; }

        string Description { get; set; }

        IVariableDataSource VariableDataSource { get; }

        bool Save(XmlNode node);
    }
}
