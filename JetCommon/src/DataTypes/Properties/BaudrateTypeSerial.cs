/*
 * Serial baud rates stored as their literal numbers; the JC_ names alias them, and no member is 0,
 * so the default is unnamed.
 */
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.DataTypes.Properties;

public enum BaudrateTypeSerial
{
  [EnumDescription("9600")]
  e9600 = 9600,

  [EnumDescription("19200")]
  e19200 = 19200,

  [EnumDescription("38400")]
  e38400 = 38400,

  [EnumDescription("115200")]
  e115200 = 115200,
  JC_BAUDRATE_SER_9600 = e9600,
  JC_BAUDRATE_SER_19200 = e19200,
  JC_BAUDRATE_SER_38400 = e38400,
  JC_BAUDRATE_SER_115200 = e115200
};
