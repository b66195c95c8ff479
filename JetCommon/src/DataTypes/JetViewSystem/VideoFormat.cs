/*
 * Two video standards: NTSC is 0 and the default, PAL is 1.
 */
namespace Solnolia.Common.DataTypes.JetViewSystem;

public enum VideoFormat
{
  NTSC,
  PAL
}
