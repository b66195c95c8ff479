/*
 * Constants for turning user wildcards into regex syntax. The three quantifiers map to lazy
 * any-character patterns. CharactersToReplaceString is an alternation that matches any one regex
 * metacharacter or whitespace character; KeywordExpression uses it to find characters to rewrite
 * or escape.
 */
using System.Text.RegularExpressions;

namespace Solnolia.Common.Components.Keywords
{
    internal static class SupportedQuantifiers
    {
        internal const string SupportedQuantifiersString = @"(\?|\*|\+)";
        public const string ZeroOrOne = "?";
        public const string ZeroOrOneReplaceWith = ".?";
        public const string ZeroOrN = "*";
        /// <summary>
        /// Lazy patterns match as little as possible; since only IsMatch is used, "a*" accepts any
        /// keyword that contains "a".
        /// </summary>
        public const string ZeroOrNReplaceWith = ".*?";
        public const string OneOrN = "+";
        public const string OneOrNReplaceWith = ".+?";

        /// <summary>
        /// Each alternative is passed through Regex.Escape, so the pattern contains literals such
        /// as "\*" and "\." that match one metacharacter each.
        /// </summary>
        public static readonly string CharactersToReplaceString =
            "(" + Regex.Escape(@"\") + // Need to be in first position! Otherwise wrong aliasing
            "|" + Regex.Escape("*") +
            "|" + Regex.Escape("+") +
            "|" + Regex.Escape("?") +
            "|" + Regex.Escape("|") +
            "|" + Regex.Escape("{") +
            "|" + Regex.Escape("[") +
            "|" + Regex.Escape("(") +
            "|" + Regex.Escape(")") +
            "|" + Regex.Escape("^") +
            "|" + Regex.Escape("$") +
            "|" + Regex.Escape(".") +
            "|" + Regex.Escape("#") +
            @"|\s)";
    }
}
