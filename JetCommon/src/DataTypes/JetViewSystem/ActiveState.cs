/*
 * COM-visible true, false and Auto states; Unknown is -1, so a zero default reads as False.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("1BBECC3B-176B-4C60-BAF4-D95056D36189")]
public enum ActiveState
{

        Unknown = -1,
        False   = 0,
        True    = 1,
        Auto    = 2
}
