// Stand-in for the DevExpress UI library (XtraGrid): filter criteria strings such as
// "[Type] = 'Image'" or "Referenced=false", joined by And / Or, evaluated against a row.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Decides whether a row fits a filter string by splitting it on Or and then on And, so And
    /// binds tighter; each clause loses only its outer parentheses and is never grouped. A clause
    /// is either Contains, StartsWith or EndsWith, or a field compared with a quoted, #-delimited
    /// or bare literal; anything else throws FormatException. A null value equals only the literal
    /// null and otherwise sorts lower. Booleans and numbers compare by value, and other values
    /// compare as text, ignoring case. DevExpress itself parses the full criteria language.
    /// </summary>
    internal static class Criteria
    {
        private static readonly Regex Clause = new Regex(
            @"^\s*(?<not>Not\s+)?\[?(?<field>[\w.]+)\]?\s*(?<op>=|==|<>|!=|>=|<=|>|<)\s*(?<value>'(?:[^']|'')*'|#[^#]*#|[^\s]+)\s*$",
            RegexOptions.IgnoreCase);

        private static readonly Regex Function = new Regex(
            @"^\s*(?<fn>Contains|StartsWith|EndsWith)\(\s*\[?(?<field>[\w.]+)\]?\s*,\s*'(?<value>(?:[^']|'')*)'\s*\)\s*$",
            RegexOptions.IgnoreCase);

        /// <summary>True when the row whose members <paramref name="getValue"/> reads fits <paramref name="criteria"/>.</summary>
        public static bool Fits(string criteria, Func<string, object> getValue)
        {
            if (string.IsNullOrWhiteSpace(criteria))
                return true;
            foreach (var alternative in Regex.Split(criteria, @"\s+Or\s+", RegexOptions.IgnoreCase))
            {
                bool all = true;
                foreach (var part in Regex.Split(alternative, @"\s+And\s+", RegexOptions.IgnoreCase))
                    if (!FitsClause(part.Trim().TrimStart('(').TrimEnd(')'), getValue))
                    {
                        all = false;
                        break;
                    }
                if (all)
                    return true;
            }
            return false;
        }

        private static bool FitsClause(string clause, Func<string, object> getValue)
        {
            var function = Function.Match(clause);
            if (function.Success)
            {
                var text = Convert.ToString(getValue(function.Groups["field"].Value), CultureInfo.InvariantCulture) ?? "";
                var value = function.Groups["value"].Value.Replace("''", "'");
                switch (function.Groups["fn"].Value.ToLowerInvariant())
                {
                    case "contains": return text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
                    case "startswith": return text.StartsWith(value, StringComparison.OrdinalIgnoreCase);
                    default: return text.EndsWith(value, StringComparison.OrdinalIgnoreCase);
                }
            }
            var match = Clause.Match(clause);
            if (!match.Success)
                throw new FormatException("Unsupported filter criteria: " + clause);
            var actual = getValue(match.Groups["field"].Value);
            var literal = match.Groups["value"].Value;
            if (literal.StartsWith("'"))
                literal = literal.Substring(1, literal.Length - 2).Replace("''", "'");
            else if (literal.StartsWith("#"))
                literal = literal.Trim('#');
            int comparison = Compare(actual, literal);
            bool result;
            switch (match.Groups["op"].Value)
            {
                case "=":
                case "==": result = comparison == 0; break;
                case "<>":
                case "!=": result = comparison != 0; break;
                case ">": result = comparison > 0; break;
                case "<": result = comparison < 0; break;
                case ">=": result = comparison >= 0; break;
                default: result = comparison <= 0; break;
            }
            return match.Groups["not"].Success ? !result : result;
        }

        private static int Compare(object actual, string literal)
        {
            if (actual == null || actual == DBNull.Value)
                return string.Equals(literal, "null", StringComparison.OrdinalIgnoreCase) ? 0 : -1;
            if (actual is bool b && bool.TryParse(literal, out var lb))
                return b.CompareTo(lb);
            if (actual is IConvertible && !(actual is string) && double.TryParse(literal, NumberStyles.Any, CultureInfo.InvariantCulture, out var number))
                return Convert.ToDouble(actual, CultureInfo.InvariantCulture).CompareTo(number);
            return string.Compare(Convert.ToString(actual, CultureInfo.InvariantCulture), literal, StringComparison.OrdinalIgnoreCase);
        }
    }
}
