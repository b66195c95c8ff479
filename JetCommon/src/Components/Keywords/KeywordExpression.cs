/*
 * A single keyword test inside an expression tree. Setting Keyword also compiles a
 * case-insensitive regex: "?", "*" and "+" become wildcards, and other regex metacharacters and
 * whitespace are escaped. Match succeeds when the keyword is blank, when the component's own
 * ContainsKeyword accepts it, or when the regex matches any of the component's user or default
 * keywords.
 */
using System;
using System.Text.RegularExpressions;

namespace Solnolia.Common.Components.Keywords
{
    class KeywordExpression : IExpression
    {
        /// <summary>
        /// Shared by all instances; it finds each character that ExtendKeywordForRegularExpressions
        /// must rewrite or escape.
        /// </summary>
        readonly private static Regex RegexSearchForCharactersToReplace = 
            new Regex(SupportedQuantifiers.CharactersToReplaceString, RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private string _keyword;

        public override string ToString()
        {
            return Operator.ToString().ToUpper() + " \"" + Keyword + "\"";
        }

        #region Implementation of IExpression

        public Operator Operator { get; set; }

        public string Keyword
        {
            private get { return _keyword; }
            set
            {
                _keyword = value;
                // A blank value does not rebuild KeywordMatch, so on a new instance it stays null
                // and MatchRegularExpression returns false.
                if (!string.IsNullOrWhiteSpace(_keyword))
                {
                    KeywordMatch = new Regex(ExtendKeywordForRegularExpressions(), RegexOptions.Singleline | RegexOptions.IgnoreCase);
                }
            }
        }

        private Regex KeywordMatch { get; set; }

        public bool Match(IComponent component)
        {
            return string.IsNullOrWhiteSpace(Keyword) || component.ContainsKeyword(Keyword) || MatchRegularExpression(component);
        }

        private string ExtendKeywordForRegularExpressions()
        {
            // For example, "a*b.c" becomes "a.*?b\.c". No anchors are added, so the pattern
            // matches anywhere inside a keyword.
            return RegexSearchForCharactersToReplace.IsMatch(Keyword) ? RegexSearchForCharactersToReplace.Replace(Keyword, ReplaceCharacters) : Keyword;
        }

        /// <summary>
        /// Every match is one character. The three quantifiers become lazy any-character patterns,
        /// and everything else, including whitespace, is escaped to match literally.
        /// </summary>
        static private string ReplaceCharacters(Match m)
        {
            switch (m.Value)
            {
                case SupportedQuantifiers.OneOrN:
                    return SupportedQuantifiers.OneOrNReplaceWith;
                case SupportedQuantifiers.ZeroOrN:
                    return SupportedQuantifiers.ZeroOrNReplaceWith;
                case SupportedQuantifiers.ZeroOrOne:
                    return SupportedQuantifiers.ZeroOrOneReplaceWith;
                default:
                    return Regex.Escape(m.Value);
            }
        }

        private bool MatchRegularExpression(IComponent component)
        {
            if (KeywordMatch == null)
            {
                return false;
            }

            // User keywords are tried before default keywords, and the first hit ends the search.
            foreach (var userKeyword in component.UserKeywords)
            {
                if (KeywordMatch.IsMatch(userKeyword))
                {
                    return true;
                }
            }

            foreach (var userKeyword in component.DefaultKeywords)
            {
                if (KeywordMatch.IsMatch(userKeyword))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
