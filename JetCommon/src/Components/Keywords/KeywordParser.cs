/*
 * A recursive-descent parser that turns search text such as foo and (bar or "x y") into an
 * ExpressionGroup tree. ParseExpression scans lowercased characters and sends each one to bracket,
 * operator or keyword handling. A pending operator travels in a ref variable and is attached to
 * the next keyword or bracket group, with And as the default. Syntax errors are raised as
 * KeywordParserException, which Parse turns into a trace entry, an empty group and a false result.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Solnolia.Common.Components.Keywords
{
    sealed class KeywordParser
    {
        #region private Definitions

        /// <summary>
        /// Marks syntax errors; only this type is caught in Parse, so other exceptions pass through
        /// to the caller.
        /// </summary>
        class KeywordParserException : Exception
        {
            public KeywordParserException(string message)
                : base(message)
            {
            }
        }

        const string AndOperator = "AND";
        /// <summary>
        /// The first letters are lowercase because AtIndex lowercases each character before the
        /// switch compares it.
        /// </summary>
        const char AndOp = 'a';
        const string OrOperator = "OR";
        const char OrOp = 'o';
        const string NotOperator = "NOT";
        const char NotOp = 'n';

        const char StartBrackets = '(';
        const char EndBrackets = ')';
        /// <summary>
        /// Either quote character may enclose a keyword that contains spaces, brackets or operator
        /// words.
        /// </summary>
        const char KeywordDelimA = '\'';
        const char KeywordDelimB = '"';

        #endregion

        /// <summary>
        /// Parse and ParseInnerExpression write to Tracer without a null check, so it is assigned
        /// before parsing; KeywordSet does this in its constructor.
        /// </summary>
        internal TraceSource Tracer { private get; set; }
        internal StringBuilder Text { get; set; }
        internal ExpressionGroup Expression { get; private set; }

        /// <summary>
        /// A parsed result is kept in Expression, and later calls return true at once. Null or
        /// blank Text also returns true but leaves Expression null.
        /// </summary>
        internal bool Parse()
        {
            if (Expression != null)
            {
                return true;
            }

            if (Text == null)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(Text.ToString()))
            {
                return true;
            }

            var index = 0;
            try
            {
                // index is passed by ref so that the catch block can report the position where
                // parsing stopped.
                Expression = ParseExpression(ref index);
                return true;
            }
            catch (KeywordParserException kwpe)
            {
                Tracer.TraceEvent(TraceEventType.Error, 0, "Cannot evaluate Keywords:" + Text + Environment.NewLine
                    + "at Position: " + index + Environment.NewLine
                    + kwpe);

                Expression = new ExpressionGroup();
                return false;
            }
        }

        #region private Functions

        /// <summary>
        /// Collects items into a new group until a ')' (consumed and returned on) or the end of the
        /// text. Nested brackets recurse through ParseInnerExpression, which calls back into this
        /// method.
        /// </summary>
        private ExpressionGroup ParseExpression(ref int index)
        {
            Operator operatorBeforeTheBracket = Operator.None;
            // The And here is replaced by ParseInnerExpression when this group becomes a bracketed
            // child.
            var new_Expression = new ExpressionGroup
            {
                Operator = Operator.And
            };
            while (index < Text.Length)
            {
                var actChar = AtIndex(index);

                switch (actChar)
                {
                    case StartBrackets:
                        {
                            ParseInnerExpression(new_Expression, ref index, ref operatorBeforeTheBracket);
                            break;
                        }
                    case EndBrackets:
                        {
                            ++index;
                            return new_Expression;
                        }
                    case AndOp:
                    case OrOp:
                    case NotOp:
                        {
                            // An 'a', 'o' or 'n' that does not form an operator word falls through
                            // and starts a keyword. For example, "note" and "apple" are keywords.
                            if (ParseOperator(ref index, ref operatorBeforeTheBracket))
                            {
                                break;
                            }
                            goto default;
                        }
                    default:
                        {
                            // Whitespace and control characters separate items and are skipped.
                            if (IsIgnoreableChar(actChar))
                            {
                                ++index;
                                break;
                            }
                            ParseKeyword(new_Expression, ref index, ref operatorBeforeTheBracket);
                            break;
                        }
                }
            }
            return new_Expression;
        }

        /// <summary>
        /// A '(' as the last character throws. Empty brackets "()" are only traced and dropped.
        /// Because that path returns before the reset, a pending operator carries on to the next
        /// item; for example, in "a or () b", b gets Or.
        /// </summary>
        private void ParseInnerExpression(ExpressionGroup outerExpression, ref int index,
            ref Operator operatorBeforeTheBracket)
        {
            var startIndex = index;
            if (IsOutOfRange(index + 1))
            {
                throw new KeywordParserException("Found Startbracket at Position: " + index + Environment.NewLine
                    + "But No Endbracket!");
            }

            ++index;
            var innerExpression = ParseExpression(ref index);

            if (innerExpression == null)
            {
                throw new KeywordParserException("Cannot evaluate bracket at Position: " + startIndex);
            }
            if (innerExpression.InnerExpressions.Count < 1)
            {
                Tracer.TraceInformation("Empty sub expression at Position: " + startIndex);
                return;
            }
            else
            {
                // The operator before the bracket becomes the group's operator. For example, "a
                // not (b or c)" gives a NOT group holding [AND b, OR c].
                innerExpression.Operator = (operatorBeforeTheBracket == Operator.None) ? Operator.And : operatorBeforeTheBracket;
                outerExpression.InnerExpressions.Add(innerExpression);
            }
            operatorBeforeTheBracket = Operator.None;
        }

        /// <summary>
        /// Two operators in a row are allowed only as "and not", which leaves Not pending. So "a
        /// and not b" parses, while "a or not b" and "a and and b" throw.
        /// </summary>
        bool ParseOperator(ref int index, ref Operator lastOperator)
        {
            int operatorStringLength;
            var newOperator = GetOperator(index, out operatorStringLength);

            if (newOperator == Operator.None)
                return false;

            if ((lastOperator == Operator.None) ||
                (lastOperator == Operator.And && newOperator == Operator.Not))
            {
                lastOperator = newOperator;
                index += operatorStringLength;
                return true;
            }
            throw new KeywordParserException("Found 2 operators without keywords at Position: " + index);
        }

        /// <summary>
        /// An empty quoted keyword such as "" throws. Otherwise the keyword takes the pending
        /// operator, or And, and the pending operator is cleared.
        /// </summary>
        private void ParseKeyword(ExpressionGroup expression, ref int index, ref Operator lastOperator)
        {
            var sKeyword = ReadKeyword(ref index);
            if (string.IsNullOrEmpty(sKeyword))
            {
                throw new KeywordParserException("Found empty Keyword at Position: " + index);
            }
            expression.InnerExpressions.Add(new KeywordExpression
            {
                Keyword = sKeyword,
                Operator = (lastOperator == Operator.None) ? Operator.And : lastOperator
            });
            lastOperator = Operator.None;
        }

        /// <summary>
        /// True for any position outside 0..Length-1.
        /// </summary>
        private bool IsOutOfRange(int textPos) { return textPos > (Text.Length - 1) || textPos < 0; }

        /// <summary>
        /// Lowercasing makes operator and delimiter checks case-insensitive; keyword text is still
        /// taken from Text with its case intact.
        /// </summary>
        private char AtIndex(int textPos) { return Char.ToLower(Text[textPos]); }

        static private bool IsIgnoreableChar(char c)
        {
            return Char.IsControl(c) || Char.IsWhiteSpace(c);
        }

        static private bool IsDefaultKeywordDelimiter(char c)
        {
            return c == EndBrackets || c == StartBrackets || IsIgnoreableChar(c);
        }

        /// <summary>
        /// An operator word must be followed by at least one more character: whitespace, a control
        /// character, '(' or a quote. For example, a trailing "and" at the very end of the text is
        /// read as a keyword instead.
        /// </summary>
        private Operator GetOperator(int index, out int operatorStringLength)
        {
            Operator foundOperator;
            operatorStringLength = 0;
            var operatorString = GetOperatorString(AtIndex(index));
            if (operatorString != null)
            {
                operatorStringLength = operatorString.Length;
                if (IsOutOfRange(index + operatorStringLength))
                {
                    return Operator.None;
                }

                // GetOperatorString only supplies the length. The slice of text is then compared
                // with the Operator member names, ignoring case.
                foundOperator = GetOperatorFromString(Text.ToString(index, operatorStringLength));
                if (foundOperator == Operator.None)
                {
                    return Operator.None;
                }

                var actChar = AtIndex(index + operatorStringLength);
                if (!IsIgnoreableChar(actChar) 
                    && actChar != StartBrackets
                    && actChar != KeywordDelimA
                    && actChar != KeywordDelimB)
                {
                    return Operator.None;
                }
            }
            else
            {
                return Operator.None;
            }
            return foundOperator;
        }

        static private string GetOperatorString(char actChar)
        {
            switch (actChar)
            {
                case AndOp:
                    return AndOperator;
                case OrOp:
                    return OrOperator;
                case NotOp:
                    return NotOperator;
                default:
                    return null;
            }
        }

        static private Operator GetOperatorFromString(string operatorString)
        {
            if (operatorString.Equals(Operator.And.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return Operator.And;
            }
            if (operatorString.Equals(Operator.Or.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return Operator.Or;
            }
            if (operatorString.Equals(Operator.Not.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return Operator.Not;
            }
            return Operator.None;
        }

        /// <summary>
        /// Returns the test that ends the keyword. For a leading quote, the test stops only at that
        /// same quote and delimiterLength is 1; a quote as the last character throws. Otherwise the
        /// keyword ends at whitespace, a control character or a bracket, so quotes inside unquoted
        /// text are kept.
        /// </summary>
        private Predicate<char> GetDelimiterFilter(int index, out int delimiterLength)
        {
            delimiterLength = 0;
            var actChar = AtIndex(index);
            if (actChar == KeywordDelimA || actChar == KeywordDelimB)
            {
                if (IsOutOfRange(index + 1))
                {
                    throw new KeywordParserException("Found start delimiter(" + actChar + ") at Position: " + index + ". But no end-delimiter!");
                }
                delimiterLength = 1;
                return c => c == actChar;
            }
            return IsDefaultKeywordDelimiter;
        }

        /// <summary>
        /// For a quoted keyword, index is left just past the closing quote.
        /// </summary>
        private string ReadKeyword(ref int index)
        {
            if (IsOutOfRange(index))
            {
                throw new KeywordParserException("Empty Keyword at Position: " + index);
            }
            var delimterLength = 0;
            var delimiterfilter = GetDelimiterFilter(index, out delimterLength);

            // lstart skips the opening quote, so the returned text excludes both quotes.
            var lstart = index + delimterLength;
            for (var i = lstart; i < Text.Length; ++i)
            {
                if (delimiterfilter(AtIndex(i)))
                {
                    // With no quote, delimiterLength is 0 and index stays on the delimiter. For
                    // example, "a)" stops at ')' so that ParseExpression can close the group.
                    index = i + delimterLength;
                    return Text.ToString(lstart, i - lstart);
                }
            }
            // A quoted keyword without a closing quote throws; an unquoted one runs to the end of
            // the text.
            if (delimterLength > 0)
            {
                throw new KeywordParserException("Found start delimiter(" + AtIndex(lstart) + ") at Position: " + lstart + ". But no end-delimiter!");
            }

            index = Text.Length;
            return Text.ToString(lstart, Text.Length - lstart);
        }

        #endregion
    }
}
