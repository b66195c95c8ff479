using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.DataTypes.Properties;

public enum LEDWriteAccessType
{
  /// <summary>
  /// eController is 0 and is the default. The note below the members describes the LED write-access
  /// parameters these choices select.
  /// </summary>
  [EnumDescription("Controller")]
  eController = 0,

  [EnumDescription("Visualisation")]
  eVisualisation,

  [EnumDescription("Both")]
  eBoth,
  Network = eController,
  Application = eVisualisation,
  AppAndNetwork = eBoth,
  [EnumDescription("No")]
  JC_LED_WRITE_NO
  /*These parameters create a LOGIN-LED and an own LED for a currently
  visible INS-MASK. bWriteAccessController must be set, only then the
  instruction SetIdentificationLED(Value) can illuminate the LEDs. The
  LEDs can NOT harm any GUI-Controls*/
};
