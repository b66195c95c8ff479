/*
 * Natural-order string comparison: text segments are compared with the given StringComparison and
 * runs of digits by numeric value, so "Item9" sorts before "Item10". The loop walks both strings
 * in step, one text-plus-number segment per pass. A null string sorts first.
 */
using System;
using System.Text.RegularExpressions;

namespace Solnolia.Common.Components.Comparer
{
  public static class NumericStringComparer
  {
    #region Fields
    private static readonly Regex GetNextNumberRegex = new Regex(@"\d+", RegexOptions.Singleline | RegexOptions.CultureInvariant);
    #endregion

    public static int Compare(string firstString, string secondString, StringComparison stringComparison)
    {
      if (firstString == null)
      {
        return (-1);
      }

      if (secondString == null)
      {
        return (1);
      }

      // This equality test is ordinal whatever stringComparison says, so strings that differ only
      // in case still go through the loop.
      if (firstString == secondString)
      {
        return (0);
      }

      int firstIndex = 0;
      int secondIndex = 0;

      for (; ; )
      {
        Match firstMatch = GetNextNumberRegex.Match(firstString, firstIndex);
        if (!firstMatch.Success)
        {
          // When either string has no more digits, the remainders are compared; the length
          // argument is the longer full length, which string.Compare cuts back to what is left of
          // each string.
          return (string.Compare(firstString, firstIndex, secondString, secondIndex,
                                 firstString.Length > secondString.Length ? firstString.Length : secondString.Length,
                                 stringComparison));
        }

        int firstFoundIndex = firstMatch.Index;

        Match secondMatch = GetNextNumberRegex.Match(secondString, secondIndex);
        if (!secondMatch.Success)
        {
          return (string.Compare(firstString, firstIndex, secondString, secondIndex,
                                 firstString.Length > secondString.Length ? firstString.Length : secondString.Length,
                                 stringComparison));
        }

        int secondFoundIndex = secondMatch.Index;

        int firstTextLength = firstFoundIndex - firstIndex;
        int secondTextLength = secondFoundIndex - secondIndex;

        int compareResult = string.Compare(firstString, firstIndex, secondString, secondIndex,
                                           firstTextLength > secondTextLength ? firstTextLength : secondTextLength,
                                           stringComparison);
        if (compareResult != 0)
        {
          return (compareResult);
        }

        // Numbers compare by value, so leading zeros are ignored: "a01" and "a1" compare equal.
        compareResult = Convert.ToInt64(firstMatch.Value).CompareTo(Convert.ToInt64(secondMatch.Value));
        if (compareResult != 0)
        {
          return (compareResult);
        }

        firstIndex = firstFoundIndex + firstMatch.Length;
        secondIndex = secondFoundIndex + secondMatch.Length;
      }
    }
  }
}
