/*
 * Orders names so that an original sorts before its copies: "Pump", then "Copy_of_Pump", then
 * "Copy (2)_of_Pump" before "Copy (10)_of_Pump". Evaluate sorts each string into a kind with three
 * regexes and pulls out its base name. Compare orders first by base name through
 * NumericStringComparer, then by kind, then by counter. Null and empty strings sort last.
 */
using System;
using System.Text.RegularExpressions;

namespace Solnolia.Common.Components.Comparer
{
  public static class CopyOfStringComparer
  {

    #region Construction

    private const int SecondBeforeFirst = 1;
    private const int FirstBeforeSecond = -1;

    /// <summary>
    /// Matches any string with at least one character, so only the empty string reaches
    /// CompareState.None; none of the regexes is anchored, so a copy prefix is also found in the
    /// middle of a string.
    /// </summary>
    private static readonly Regex RegexName = new Regex(@"\s*(?<Name>.+)\s*", RegexOptions.Singleline | RegexOptions.CultureInvariant);
    private static readonly Regex RegexFirstCopyOf = new Regex(@"\s*Copy_of_(?<Name>.+)\s*", RegexOptions.Singleline | RegexOptions.CultureInvariant);
    private static readonly Regex RegexOtherCopyOf = new Regex(@"\s*Copy\s*\(\s*(?<Counter>\d+)\s*\)_of_(?<Name>.+)\s*", RegexOptions.Singleline | RegexOptions.CultureInvariant);

    #endregion

    public static int Compare(string firstString, string secondString, StringComparison stringComparison)
    {
      if (firstString == null)
      {
        return (SecondBeforeFirst);
      }

      if (secondString == null)
      {
        return (FirstBeforeSecond);
      }

      if (string.Equals(firstString, secondString, stringComparison))
      {
        return (0);
      }

      Match firstMatch = null;
      Match secondMatch = null;

      // Evaluate sets each match to the one that decided the state, and the Name and Counter
      // groups below are read from it.
      CompareState stateOfFirstString = Evaluate(ref firstString, ref firstMatch);
      CompareState stateOfSecondString = Evaluate(ref secondString, ref secondMatch);

      if (stateOfFirstString == CompareState.None)
      {
        return (SecondBeforeFirst);
      }

      if (stateOfSecondString == CompareState.None)
      {
        return (FirstBeforeSecond);
      }

      if (!firstMatch.Success && !secondMatch.Success)
      {
        return (NumericStringComparer.Compare(firstString, secondString, stringComparison));
      }

      int result;
      result = NumericStringComparer.Compare(firstMatch.Groups["Name"].Value, secondMatch.Groups["Name"].Value, stringComparison);
      if (result != 0)
      {
        return (result);
      }

      // Enum order is Name < FirstCopy < OtherCopy: for "Copy_of_Pump" against "Pump" the base
      // names tie, FirstCopy (1) beats Name (0), the result is 1 and the original comes first.
      result = stateOfFirstString.CompareTo(stateOfSecondString);
      if (result != 0)
      {
        return (result);
      }

      if (stateOfFirstString != CompareState.OtherCopy)
      {
        return (NumericStringComparer.Compare(firstString, secondString, stringComparison));
      }

      // Counters compare as numbers, so Copy (2) comes before Copy (10); a counter that
      // int.TryParse rejects, such as one above int.MaxValue, gives -1 and that string sorts after
      // the other.
      int firstCounter = GetCopyOfCounter(firstMatch);
      int secondtCounter = GetCopyOfCounter(secondMatch);

      if (firstCounter < 0)
      {
        return (SecondBeforeFirst);
      }
      if (secondtCounter < 0)
      {
        return (FirstBeforeSecond);
      }

      return (firstCounter.CompareTo(secondtCounter));
    }

    static CompareState Evaluate(ref string text, ref Match match)
    {
      match = RegexFirstCopyOf.Match(text);
      if (match.Success)
      {
        return (CompareState.FirstCopy);
      }

      match = RegexOtherCopyOf.Match(text);
      if (match.Success)
      {
        return (CompareState.OtherCopy);
      }

      match = RegexName.Match(text);
      if (match.Success)
      {
        return (CompareState.Name);
      }

      return (CompareState.None);
    }

    static int GetCopyOfCounter(Match match)
    {
      Group group = match.Groups["Counter"];
      if (!group.Success)
      {
        return (-1);
      }

      int counter;
      if (int.TryParse(group.Value, out counter))
      {
        return (counter);
      }

      return (-1);
    }

    enum CompareState
    {
      Name,
      FirstCopy,
      OtherCopy,
      None
    }

  }
}
