/*
 * COM-visible access kinds; Unknown is 0, so an unset value reads as Unknown.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("21931352-7B6F-45E2-AC74-1AE7DF02E648")]
public enum Jet32STXAccessTypes
{
  Unknown   = 0,
  REGISTER  = 1,
  RESIDENT  = 2
}
