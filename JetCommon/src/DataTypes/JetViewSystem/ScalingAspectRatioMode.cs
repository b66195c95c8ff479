/*
 * Lists the aspect-ratio scaling modes and exposes them to COM under a fixed GUID. Each member
 * carries a Description that repeats its own name.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

/// <summary>
/// NoScaling is -1, so a zero-initialised value means IgnoreAspectRatio.
/// </summary>
[ComVisible(true)]
[Guid("3541DD0D-B639-4A04-9BDE-20157F976675")]
public enum ScalingAspectRatioMode
{
  [Description("NoScaling")]
  NoScaling = -1,

  [Description("IgnoreAspectRatio")]
  IgnoreAspectRatio = 0,

  [Description("KeepAspectRatio")]
  KeepAspectRatio = 1,

  [Description("KeepAspectRatioByExpanding")]
  KeepAspectRatioByExpanding = 2,
  /// <summary>
  /// AspectRatio is an alias that equals KeepAspectRatio, 1.
  /// </summary>
  AspectRatio = KeepAspectRatio
};
