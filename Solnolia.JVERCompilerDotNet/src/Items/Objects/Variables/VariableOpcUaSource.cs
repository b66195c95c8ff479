/*
 * Describes a variable whose value comes from an OPC UA node. Create reads the property sheet,
 * resolves the hardware endpoint, turns the endpoint, node id and data type into string RIDs, and
 * registers the parent with VarOpcUaSourceMgr. Problems are recorded in Error rather than thrown,
 * and IsValid reports whether Error is None. The result is then either written as an OpcUaItem
 * record by Save or copied into Linux endpoint and data source objects.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVWorkspaceModel;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables
{
    /// <summary>
    /// Provides the information of a variable that reads its value from OPC UA
    /// </summary>
    public class VariableOpcUaSource : ISerialize, IVariableDataSource
    {
        /// <summary>
        /// Only one error is kept, and Create may overwrite an earlier one, as described there.
        /// </summary>
        public enum ErrorInfo
        {
            None,
            InvalidOpcUaNodeId,
            InvalidOpcUaEndpoint,
            ArrayTypeExpected
        }

        /// <summary>
        /// Cache behind LinuxConnectionString; it stays null until that property is first read.
        /// </summary>
        public string m_LinuxConnectionString = null;

        public DataSourceLocation ComType => DataSourceLocation.OpcUa;
        public ErrorInfo Error { get; private set; }
        public string EndpointUrl { get; set; }
        public string NodeId { get; set; }
        public string DataType { get; set; }
        public int EndpointUrlRID { get; set; }
        public int NodeIdRID { get; set; }
        public int DataTypeRID { get; set; }
        public int UpdateInterval { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public bool UseAbsoluteRLAddress { get; set; }

        public bool IsValid
        {
            get { return Error == ErrorInfo.None; }
            set { }
        }

        public int RID { get; set; }


        /// <summary>
        /// Min and Max start at the extreme double values, which Save treats as unset; the RIDs
        /// start at -1.
        /// </summary>
        public VariableOpcUaSource()
        {
            Error = ErrorInfo.None;
            RID = -1;
            UpdateInterval = 0;
            Min = double.MinValue;
            Max = double.MaxValue;
            EndpointUrl = "";
            NodeId = "";
            DataType = "";
            EndpointUrl = "";
            this.EndpointUrlRID = -1;
            this.UseAbsoluteRLAddress = false;
        }

        // <PropertySheet Name="VariableOpcUaSource">
        //   <Property DISPID="OpcUaScopeName">Process</Property>
        //   <Property DISPID="OpcUaNodeId">gvl.NumVars.nVar64_S</Property>
        //   <Property DISPID="OpcUaDataType">SINT</Property>
        //   <Property DISPID="UpdateInterval">1000</Property>
        //   <Property DISPID="Min">0.000000</Property>
        //   <Property DISPID="Max">10.000000</Property>
        //   <Property DISPID="HardwareGuid">d36732e5-4a31-4bf6-9459-f4a93d8542e0</Property>
        //   <Property DISPID="OpcUaDataTypeRID">10079</Property>
        //   <Property DISPID="OpcUaServerUrlRID">10080</Property>
        //   <Property DISPID="OpcUaNodeIdRID">10081</Property> 
        // </PropertySheet>

        public void Create(VariableBase parent, XmlNode nodePropertySheet)
        {
            // An explicit HardwareGuid takes precedence; the scope name is tried only when that
            // GUID converts to Guid.Empty.
            var hardwareGuid = JVConvert.toGuid(XmlUtils.GetXmlProperty(nodePropertySheet, "", "HardwareGuid"));
            if (hardwareGuid == Guid.Empty)
            {
                // For compatibility mode with JVER Server we must use the OPC UA Scope Name to find the variables hardware guid
                var scopeName = XmlUtils.GetXmlProperty(nodePropertySheet, "", "OpcUaScopeName");
                if (!string.IsNullOrEmpty(scopeName))
                {
                    hardwareGuid = Model.Instance.GetHardwareGuidFromOpcUaScopeName(scopeName);
                }

                if (hardwareGuid == Guid.Empty)
                {
                    Error = ErrorInfo.InvalidOpcUaEndpoint;
                }
            }

            // The lookup runs even when the GUID stayed empty; Error already records that case.
            EndpointUrl = Model.Instance.GetHardwareOpcUaEndpointUrl(hardwareGuid);
            EndpointUrlRID = StringMgr.GetRID(EndpointUrl, 0);

            NodeId = XmlUtils.GetXmlProperty(nodePropertySheet, "", "OpcUaNodeId");
            if (string.IsNullOrEmpty(NodeId))
            {
                // This overwrites an endpoint error set above, so a sheet missing both reports
                // InvalidOpcUaNodeId.
                Error = ErrorInfo.InvalidOpcUaNodeId;
            }
            NodeIdRID = StringMgr.GetRID(NodeId, 0);

            DataType = XmlUtils.GetXmlProperty(nodePropertySheet, "", "OpcUaDataType");
            DataTypeRID = StringMgr.GetRID(DataType, 0);

            UpdateInterval = XmlUtils.GetXmlPropertyAsInt(nodePropertySheet, "", "UpdateInterval");

            // Min and Max are replaced only when the sheet has non-empty text; otherwise the unset
            // defaults remain.
            if (!string.IsNullOrEmpty(XmlUtils.GetXmlProperty(nodePropertySheet, "", "Min")))
            {
                Min = XmlUtils.GetXmlPropertyAsDouble(nodePropertySheet, "", "Min");
            }

            if (!string.IsNullOrEmpty(XmlUtils.GetXmlProperty(nodePropertySheet, "", "Max")))
            {
                Max = XmlUtils.GetXmlPropertyAsDouble(nodePropertySheet, "", "Max");
            }

            // An array parent needs a bracketed data type. This check runs only when no error was
            // recorded, so it never hides an earlier one.
            if (parent is ArrayVariable && DataType.IndexOf("[", StringComparison.OrdinalIgnoreCase) < 0 && Error == ErrorInfo.None)
            {
                Error = ErrorInfo.ArrayTypeExpected;
            }

            switch (Error)
            {
                case ErrorInfo.InvalidOpcUaNodeId:
                    break;

                case ErrorInfo.InvalidOpcUaEndpoint:
                    break;

                case ErrorInfo.ArrayTypeExpected:
                    break;
            }

            // Registration goes through the parent. VarOpcUaSourceMgr.Add returns -1 when the
            // parent is null or has no OPC UA source, and the existing RID when that parent is
            // already registered. Otherwise it returns the next ID counting up from 200000.
            RID = VarOpcUaSourceMgr.Add(parent);
        }
        
        /// <summary>
        /// Built once as "Endpoint:" followed by EndpointUrl, then cached. The prefix makes the
        /// cache non-empty, so later changes to EndpointUrl are not picked up.
        /// </summary>
        public string LinuxConnectionString
        {
            get
            {
                if (!string.IsNullOrEmpty(m_LinuxConnectionString))
                {
                    return m_LinuxConnectionString;
                }
                m_LinuxConnectionString = "Endpoint:" + EndpointUrl;
                return m_LinuxConnectionString;
            }
        }

        public ILinuxEndpoint InitLinuxEndpoint(ILinuxEndpoint iEndpoint)
        {
            iEndpoint.ComType = DataSourceLocation.OpcUa;
            iEndpoint.ConnectionString = LinuxConnectionString;
            return iEndpoint;
        }

        /// <summary>
        /// A null argument yields null; otherwise the fields are copied and the data source is
        /// marked valid.
        /// </summary>
        public ILinuxDataSource InitLinuxDataSource(ILinuxDataSource iDataSource)
        {
            if (iDataSource == null)
            {
                return null;
            }

            iDataSource.ComType = DataSourceLocation.OpcUa;
            iDataSource.UpdateInterval = UpdateInterval;
            iDataSource.NodeId = NodeId;
            iDataSource.Description = "Connect to OPC UA Node with NodeId " + NodeId;
            iDataSource.Min = Min;
            iDataSource.Max = Max;
            iDataSource.IsValid = true;  
            return iDataSource;
        }

        public void Save(CompilerStreamWriter writer)
        {
            // Record layout after the header: the interval, Min and Max as float bit patterns,
            // then the endpoint, node id and data type RIDs.
            var varDataSourceObjectWriter = new ObjectWriter(writer, ItemType.OpcUaItem, RID, 1);
 
            writer.Write(UpdateInterval);
            var min = new IntFloatUnion();
            min.floatValue = JVConvert.MIN_FLOAT;
            // A Min still within 1 of double.MinValue counts as unset, and JVConvert.MIN_FLOAT is
            // written instead. A sheet Min of 0 writes the bits of 0f.
            if (Math.Abs(Min - double.MinValue) > 1d)
            {
                min.floatValue = (float)JVConvert.toDouble(Min);
            }
            writer.Write(min.intValue);

            var max = new IntFloatUnion();
            max.floatValue = JVConvert.MAX_FLOAT;
            // Applies the same test to Max against double.MaxValue, falling back to
            // JVConvert.MAX_FLOAT.
            if (Math.Abs(Max - double.MaxValue) > 1d)
            {
                max.floatValue = (float)JVConvert.toDouble(Max);
            }           
            writer.Write(max.intValue);
            writer.Write(EndpointUrlRID);
            writer.Write(NodeIdRID);
            writer.Write(DataTypeRID);

            varDataSourceObjectWriter.Close();
        }
    }
}
