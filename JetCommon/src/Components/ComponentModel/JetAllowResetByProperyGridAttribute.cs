namespace Solnolia.Common.Components.ComponentModel
{
  using System ;

  /// <summary>
  /// Attribute flagging whether a property may be reset by the property grid
  /// </summary>
  public class JetAllowResetByProperyGridAttribute : Attribute
  {
    /// <summary>
    /// Allows Resetting
    /// </summary>
    /// <param name="allow">Attribute flag</param>
    public JetAllowResetByProperyGridAttribute ( bool allow ) { AllowReset = allow ; }

    /// <summary>
    /// Gets or sets a value that indicates whether Resetting is allowed.
    /// </summary>
    public bool AllowReset { get ; set ; }
  }
}
