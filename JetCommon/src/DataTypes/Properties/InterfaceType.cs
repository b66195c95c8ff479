/*
 * Interface kinds numbered 0 to 6; after the aliases, LOCAL_INTERFACE is set to 7, so
 * WEBVIP_INTERFACE is 11.
 */
namespace Solnolia.Common.DataTypes.Properties;

public enum InterfaceType
{
  eSerial = 0,
  eJetWay,
  ePCPPLC,
  eJetIP,
  eJetSTX,
  eJetIPSOAP,
  eJetSTXSOAP,
  COM = eSerial,
  RS232_INTERFACE = eSerial,
  PLC_INTERFACE = ePCPPLC,
  IP = eJetIP,
  JetSTX = eJetSTX,
  LOCAL_INTERFACE = 7,
  RS485_INTERFACE,
  TCP_INTERFACE,
  UDP_INTERFACE,
  WEBVIP_INTERFACE
};
