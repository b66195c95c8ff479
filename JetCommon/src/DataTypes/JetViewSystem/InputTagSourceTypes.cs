/*
 * COM-visible tag source kinds with values 0 to 5; the alias names reuse them, so Register equals
 * Integer at 3 and RealVariable equals Float at 5.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("E2D8071A-584E-4D1A-92FA-9E6ABB63A363")]
[FlagsAttribute]
public enum InputTagSourceTypes
{
  Input   = 0x0,
  Output  = 0x1,
  Boolean = 0x2,
  Integer = 0x3,
  String  = 0x4,
  Float   = 0x5,
  DigitalIn    = Input,
  DigitalOut   = Output,
  Flag         = Boolean,
  Register     = Integer,
  RealVariable = Float
}
