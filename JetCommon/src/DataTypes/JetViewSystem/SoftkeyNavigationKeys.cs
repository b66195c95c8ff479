/*
 * Counts None, One and Two equal their values; Auto sits apart at 0xff, which is 255.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("39581F06-5F17-4AB9-BC14-FEA9BC496C9B")]
public enum SoftkeyNavigationKeys
{
  None = 0,
  One = 1,
  Two = 2,
  Auto = 0xff,
};
