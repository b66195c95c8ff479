/*
 * Describes one variable's data source for the Linux side and writes it as a DataSource XML
 * element. The constructor sets defaults, then either lets the variable's data source fill the
 * fields or, when there is none, names a local node after the variable ID. Save writes only the
 * optional values that differ from those defaults.
 */
using System.Globalization;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables.Linux
{
    public class LinuxDataSource : ILinuxDataSource
    {
        private readonly IVariableDataSource m_VariableDataSource;

        public int VariableObjectId { get; set; }
        public IVariableDataSource VariableDataSource => m_VariableDataSource;
        public bool IsValid { get; set; }

        public DataSourceLocation ComType { get; set; }
        public string NodeId { get; set; }
        public int UpdateInterval { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public string Description { get; set; }

        public LinuxDataSource(int variableObjectId, IVariableDataSource variableDataSource)
        {
            m_VariableDataSource = variableDataSource;
            VariableObjectId = variableObjectId;

            // From variable datasource:
            ComType = DataSourceLocation.Local;
            NodeId = "";
            Description = "";
            UpdateInterval = 0;
            // MinValue and MaxValue mean no limit; Save leaves out Min and Max while they hold
            // these values.
            Min = double.MinValue;
            Max = double.MaxValue;

            // Valid only for a positive variable ID; the data source below can still clear this.
            IsValid = VariableObjectId > 0;
            if (m_VariableDataSource != null)
            {
                // A null result from InitLinuxDataSource marks this source invalid and ends the
                // constructor.
                if (m_VariableDataSource.InitLinuxDataSource(this) == null)
                {
                    IsValid = false;
                    return;
                }
            }
            else
            {
                // Example: variable ID 7 gives NodeId JetLocalData_7 and the description "Connect
                // to variable with ID 7".
                NodeId = "JetLocalData_" + VariableObjectId.ToString();
                Description = "Connect to variable with ID " + VariableObjectId.ToString();
            }
        }

        public bool Save(XmlNode nodeDataSources)
        {
            // Without a node that belongs to a document, nothing is written and false is returned.
            if (nodeDataSources == null || nodeDataSources.OwnerDocument == null)
            {
                return false;
            }

            var elem = nodeDataSources.OwnerDocument.CreateElement("DataSource");
            nodeDataSources.AppendChild(elem);

            XmlUtils.AddNodeAttribute(elem, "idVariable", VariableObjectId.ToString());
            XmlUtils.CreateAndAppendProperty(elem, "NodeId", NodeId, true);
            // An interval of zero or less counts as unset and is not written.
            if (UpdateInterval > 0)
            {
                XmlUtils.CreateAndAppendProperty(elem, "UpdateInterval", UpdateInterval.ToString(), false);
            }

            if (Min > double.MinValue)
            {
                // At most eight decimals, trailing zeros dropped: 2.5 gives "2.5", 1.0 gives "1".
                // The invariant culture keeps the decimal separator a dot on every machine.
                string szMin = string.Format(CultureInfo.InvariantCulture, "{0:0.########}", Min);
                XmlUtils.CreateAndAppendProperty(elem, "Min", szMin, false);
            }
            // Written only when a limit below double.MaxValue was set.
            if (Max < double.MaxValue)
            {
                string szMax = string.Format(CultureInfo.InvariantCulture, "{0:0.########}", Max);
                XmlUtils.CreateAndAppendProperty(elem, "Max", szMax, false);
            }

            return true;
        }
    }
}
