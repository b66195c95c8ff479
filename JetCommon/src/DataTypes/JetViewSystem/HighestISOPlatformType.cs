/*
 * Single-member enum holding the value 15 under the name Platform.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("A84FD0A7-E1AB-4829-A61B-B65D841A093F")]
public enum HighestISOPlatformType
{
  Platform = 15
}
