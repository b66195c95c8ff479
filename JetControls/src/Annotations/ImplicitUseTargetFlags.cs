using System;

namespace Solnolia.Controls.Annotations
{
  /// <summary>
  /// Specify what is considered to be used implicitly when marked with [UsedImplicitly]
  /// </summary>
  [Flags]
  public enum ImplicitUseTargetFlags
  {
    /// <summary>
    /// Equal to Itself, which is 1.
    /// </summary>
    Default = Itself,
    Itself = 1,
    /// <summary>
    /// Members of entity marked with attribute are considered used
    /// </summary>
    Members = 2,
    /// <summary>
    /// Entity marked with attribute and all its members considered used
    /// </summary>
    WithMembers = Itself | Members
  }
}
