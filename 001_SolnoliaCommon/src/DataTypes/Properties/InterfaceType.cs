namespace Solnolia.Common.DataTypes.Properties;

/// <summary>
/// eSerial is 0 and the rest follow in declaration order.
/// </summary>
public enum InterfaceType
{
  eSerial = 0,
  eJetWay,
  ePCPPLC,
  eJetIP,
  eJetSTX,
  eJetIPSOAP,
  eJetSTXSOAP
};
