namespace Solnolia.Common.Components.Generics;

/// <summary>
/// Determines where search function move between "matches" collection
/// </summary>
public enum SearchNextMatchDirection
{
  /// <summary>
  /// Use it when you want to run the search
  /// </summary>
  None,

  /// <summary>
  /// Moves between "matches" collection in ascending order
  /// When you reach the end of "matches" collection search function stop
  /// </summary>
  Ascending,

  /// <summary>
  /// Moves between "matches" collection in descending order
  /// When you reach the beginning of "matches" collection search function stop
  /// </summary>
  Descending,

  /// <summary>
  /// Does the same thing as Ascending expect it will search from the beginning on reaching the end of "matches" collection
  /// </summary>
  AscendingRepeat,

  /// <summary>
  /// Does the same thing as Descending expect it will search from the end on reaching the beginning of "matches" collection
  /// </summary>
  DescendingRepeat
}
