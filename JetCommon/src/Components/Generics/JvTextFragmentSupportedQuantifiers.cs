namespace Solnolia.Common.Components.Generics;

/// <summary>
/// Specifies supported quantifiers for a text fragment
/// Ex:
/// "Hello + World ?" will turn to "Hello.+?World.?"
/// </summary>
public struct JvTextFragmentSupportedQuantifiers
{
  /// <summary>
  /// Represent a question mark in C#
  /// </summary>
  public const string ZeroOrOne = "?";

  /// <summary>
  /// Represent a ".?" in C#
  /// </summary>
  public const string ZeroOrOneReplaceWith = ".?";

  /// <summary>
  /// Represent a star in C#
  /// </summary>
  public const string ZeroOrN = "*";

  /// <summary>
  /// Represent a ".*?" in C#
  /// </summary>
  public const string ZeroOrNReplaceWith = ".*?";

  /// <summary>
  /// Represent a plus sign in C#
  /// </summary>
  public const string OneOrN = "+";

  /// <summary>
  /// Represent a ".+?" in C#
  /// </summary>
  public const string OneOrNReplaceWith = ".+?";
}
