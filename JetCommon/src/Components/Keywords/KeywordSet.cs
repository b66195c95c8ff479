/*
 * A search filter built from a keyword string. A KeywordParser is created only for non-blank
 * input. Parsing happens lazily through Empty, which every member consults. When Empty is true,
 * IsMatch and Matches accept every component. Equality and hashing use the raw keyword text. The
 * matching helpers test components against the parsed expression while holding each component's
 * Gate lock. The OnComponentsX methods raise their events with only the matching components.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Solnolia.Common.Components.Keywords
{
    public class KeywordSet : IKeywordSet
    {
        /// <summary>
        /// One TraceSource shared by all instances; each parser writes its syntax errors to it.
        /// </summary>
        readonly static TraceSource Tracer = new TraceSource("KeywordSet");

        public KeywordSet(string keyword)
        {
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                KeywordParser = new KeywordParser { Tracer = Tracer, Text = new StringBuilder(keyword) };
            }
        }

        /// <summary> 
        /// I keywordparse heta Private og Internal. Hvis den er åpen, må vi ha thread safe her.
        /// </summary>
        KeywordParser KeywordParser { get; set; }

        /// <summary>
        /// Returns the text as entered, not normalized, so sets built from "a  b" and "a b" are not
        /// equal.
        /// </summary>
        public string Keyword { get { return !Empty ? KeywordParser.Text.ToString() : string.Empty; } }

        /// <summary>
        /// Each read calls Parse; once Expression is set, Parse returns at once.
        /// </summary>
        public bool Empty { get { return KeywordParser == null || !KeywordParser.Parse(); } }

        public override string ToString()
        {
            return !Empty ? "KeywordSet: " + GetKeywordString() : base.ToString();
        }

        /// <summary>
        /// For example, "foo or bar" renders as AND "foo" OR "bar".
        /// </summary>
        public string GetKeywordString()
        {
            if (Empty) return string.Empty;
            if (KeywordParser.Expression.InnerExpressions.Count < 1)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            foreach (var expression in KeywordParser.Expression.InnerExpressions)
            {
                sb.Append(expression);
                sb.Append(" ");
            }
            // Drops the trailing space; the count check above ensures at least one entry was
            // appended.
            --sb.Length;
            return sb.ToString();
        }

        #region IEquatable<IKeywordSet> Members

        public bool Equals(IKeywordSet other)
        {
            if (other == null)
            {
                return false;
            }

            // Compares the Keyword strings. Every empty set, whether built from null or blank
            // text, has Keyword string.Empty, so all empty sets are equal.
            return ReferenceEquals(this, other) || Equals(other.Keyword, Keyword);
        }

        #endregion

        #region Object Overridden Methods

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is IKeywordSet && Equals((IKeywordSet) obj);
        }

        public override int GetHashCode()
        {
            // Keyword is never null, because it returns either the builder's text or string.Empty.
            return Keyword == null ? 0 : Keyword.GetHashCode();
        }

        #endregion

        #region Matching

        /// <summary>
        /// A non-empty set filters all descendants; an empty set returns
        /// root.GetEnumerableChildren() unfiltered.
        /// </summary>
        public IEnumerable<TComponent> GetMatchedDescendants<TComponent>(IComposite<TComponent> root) where TComponent : class, IComponent
        {
            return !Empty ? root.GetEnumerableDescendants().Where(IsMatch) : root.GetEnumerableChildren();
        }

        public bool IsMatch<TComponent>(TComponent component) where TComponent : class, IComponent
        {
            if (Empty) return true;
            if (component == null) return false;
            // The match runs while holding component.Gate, so it is serialized with any other code
            // that locks the same object.
            lock (component.Gate) return KeywordParser.Expression.Match(component);
        }

        public IEnumerable<TComponent> Matches<TComponent>(IEnumerable<TComponent> components) where TComponent : class, IComponent
        {
            return !Empty ? components.Where(IsMatch) : components;
        }

        #endregion

        #region Events

        public event Action<KeywordSet, IEnumerable<IComponent>> ComponentsRenamed;
        public event Action<KeywordSet, IEnumerable<IComponent>> ComponentsChanged;
        public event Action<KeywordSet, IEnumerable<IComponent>> ComponentsAdded;
        public event Action<KeywordSet, IEnumerable<IComponent>> ComponentsRemoved;

        /// <summary>
        /// Nothing is raised when there is no handler or no list. A non-empty set passes a lazy
        /// Where sequence that re-runs IsMatch every time it is enumerated.
        /// </summary>
        void SendEvent<TComponent>(Action<KeywordSet, IEnumerable<IComponent>> action, IEnumerable<TComponent> components) where TComponent : class, IComponent
        {
            if (components == null || action == null) return;
            action(this, Matches(components));
        }

        public void OnComponentsRenamed<TComponent>(IEnumerable<TComponent> components) where TComponent : class, IComponent
        {
            SendEvent(ComponentsRenamed, components);
        }

        public void OnComponentsRemoved<TComponent>(IEnumerable<TComponent> components) where TComponent : class, IComponent
        {
            SendEvent(ComponentsRemoved, components);
        }

        public void OnComponentsChanged<TComponent>(IEnumerable<TComponent> components) where TComponent : class, IComponent
        {
            SendEvent(ComponentsChanged, components);
        }

        public void OnComponentsAdded<TComponent>(IEnumerable<TComponent> components) where TComponent : class, IComponent
        {
            SendEvent(ComponentsAdded, components);
        }

        #endregion
    }
}
