/*
 * Computes an edit distance between two strings and uses it to filter a word list by similarity.
 * SearchWithLevenshteinDistance turns each distance into a score relative to the longer string and
 * keeps the words whose score exceeds the threshold, in their original order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolia.Common.Components.Search
{
    public static class FuzzySearch
    {
        /// <summary>
        /// http://www.dotnetperls.com/levenshtein
        /// https://en.wikipedia.org/wiki/Levenshtein_distance
        /// </summary>
        public static int LevenshteinDistance(string src, string dest)
        {
            // Cell d[i, j] holds the distance between the first i characters of src and the first
            // j of dest. Row and column 0 hold the cost of deleting or inserting everything. A
            // null argument throws here.
            int[,] d = new int[src.Length + 1, dest.Length + 1];
            int i, j, cost;
            char[] str1 = src.ToCharArray();
            char[] str2 = dest.ToCharArray();
      
            for (i = 0; i <= str1.Length; i++)
            {
                d[i, 0] = i;
            }
            for (j = 0; j <= str2.Length; j++)
            {
                d[0, j] = j;
            }
            for (i = 1; i <= str1.Length; i++)
            {
                for (j = 1; j <= str2.Length; j++)
                {
      
                    if (str1[i - 1] == str2[j - 1])
                        cost = 0;
                    else
                        cost = 1;
      
                    d[i, j] =
                        System.Math.Min(d[i - 1, j] + 1,             // Deletion
                               System.Math.Min(d[i, j - 1] + 1,      // Insertion
                               d[i - 1, j - 1] + cost));             // Substitution
      
                    // This step lets a swap of two adjacent characters count as one edit: for "ab"
                    // against "ba" the three basic moves give 2, but d[0,0] + 1 gives 1.
                    if ((i > 1) && (j > 1) && (str1[i - 1] ==
                        str2[j - 2]) && (str1[i - 2] == str2[j - 1]))
                    {
                        d[i, j] = System.Math.Min(d[i, j], d[i - 2, j - 2] + cost);
                    }
                }
            }
            return d[str1.Length, str2.Length];
        }

        public static List<string> SearchWithLevenshteinDistance(string word, List<string> wordList, double fuzzyness)
        {

            // Example: "color" against "colour" has distance 1 and longer length 6, so the score
            // is 1 - 1/6, about 0.83. Two empty strings give 0/0, which is NaN and never passes
            // the strict > test. Duplicates in wordList are kept.
            List<string> result = wordList
                    // calculate levenshein distance for all words
                    .Select(s => new
                     {
                        s,
                        levenshteinDistance = LevenshteinDistance(word, s)
                    })
                    .Select(c => new
                    {
                        c,
                        length = Math.Max(c.s.Length, word.Length)
                    })
                    .Select(cc => new
                    {
                        cc,
                        score = 1 - (double)cc.c.levenshteinDistance / cc.length
                    })
                    // filter certain distance
                    .Where(ccf => ccf.score > fuzzyness)
                    .Select(ccs => ccs.cc.c.s).ToList();
            
	                return result;
        }
    }
}
