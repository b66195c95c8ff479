/*
 * Ports numbered 1 to 4, so each value is the port number; the JC_ names alias them and the
 * default 0 has no member.
 */
using Solnolia.Common.Contracts.Enum;
using System.ComponentModel;

namespace Solnolia.Common.DataTypes.Properties;

public enum COMPortType
{
  [Description("COM 1")]
  [EnumDescription("COM 1")]
  eCOM1 = 1,

  [Description("COM 2")]
  [EnumDescription("COM 2")]
  eCOM2,

  [Description("COM 3")]
  [EnumDescription("COM 3")]
  eCOM3,

  [Description("COM 4")]
  [EnumDescription("COM 4")]
  eCOM4,
  JC_COM1 = eCOM1,
  JC_COM2 = eCOM2,
  JC_COM3 = eCOM3,
  JC_COM4 = eCOM4
};
