/*
 * Scalar value types with fixed numbers, and array variants formed as Array (0x1000) plus the
 * scalar's number.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("2A1A182A-9BF2-4B12-86A7-9A93605AAEE9")]
public enum JetOpcUaType
{
  Unknown,
  // Base Data Types
  Boolean,
  SByte,
  Byte,
  Int16,
  UInt16,
  Int32,
  UInt32,
  Int64,
  UInt64,
  Float,
  Double,
  String,
  Number = 26,
  Integer,
  UInteger,
  ByteString = 15,
  // Array Types
  Array = 0x1000,
  ArrayBoolean = Array + Boolean,
  ArraySByte,
  ArrayByte,
  ArrayInt16,
  ArrayUInt16,
  ArrayInt32,
  ArrayUInt32,
  ArrayInt64,
  ArrayUInt64,
  ArrayFloat,
  ArrayDouble,
  ArrayString,
  ArrayNumber = Array + Number,
  ArrayInteger,
  ArrayUInteger,
  ArrayByteString = Array + ByteString
};
