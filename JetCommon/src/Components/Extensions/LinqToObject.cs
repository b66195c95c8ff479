/*
 * Adds LINQ-style helpers for filtering out items, running side effects over a sequence, passing
 * an extra context value into callbacks and testing that no item matches. The Skip overloads take
 * a predicate or a value and keep only what does not match; the Do overloads pass each item to an
 * action as it flows through and yield it unchanged. Do, Skip and the context Select are lazy like
 * Where and Select, so their callbacks run only when the result is enumerated, once per
 * enumeration; Execute forces that enumeration, with or without a further action per item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace Solnolia.Common.Components.Extensions
{

    public static class LinqToObject {

        /// <summary>
        /// Converts the specified obj onto the an enumerable typed as IEnumerable&lt;TSource&gt; where TSource is typeof(obj)
        /// </summary>
        /// <param name="obj"></param>
        /// <typeparam name="TSource">The type to infer the return type of the function by extracting typeof(TSouce)</typeparam>
        /// <returns> an enumerable onto the single instance of obj</returns>
        // ReSharper disable once InconsistentNaming
        public static IEnumerable<TSource> ToEnumerable<TSource>(this TSource obj) {
            // A null obj still yields a one-item sequence holding null, not an empty sequence.
            return new [] { obj };
        }
        public static IEnumerable<TSource> SkipDefault<TSource>(this IEnumerable<TSource> source) {
            // Drops each item for which Equality.IsDefault returns true; the overload taking
            // defaultTest hands that test on to the same check.
            return source.Skip(new Predicate<TSource>(Contracts.Extensions.Equality.IsDefault<TSource>));
        }

        // ReSharper disable once UnusedMember.Global
        public static IEnumerable<TSource> SkipDefault<TSource>(this IEnumerable<TSource> source, Predicate<TSource> defaultTest) {
            return source.Skip(new Predicate<TSource>(item => Contracts.Extensions.Equality.IsDefault(item, defaultTest)));
        }

        public static IEnumerable<TSource> Skip<TSource>(this IEnumerable<TSource> source, Predicate<TSource> predicate) {
            return source.Where(item => !predicate(item));
        }
        public static IEnumerable<TSource> Skip<TSource>(this IEnumerable<TSource> source, Func<TSource, int, bool> predicate) {
            // The index is each item's position in source, skipped items included, so skipping odd
            // indexes of a, b, c keeps a and c.
            return source.Where((item, index) => !predicate(item, index));
        }

        public static IEnumerable<TSource> Skip<TSource>(this IEnumerable<TSource> source, TSource skipItem) {
            // Removes every item equal to skipItem under the type's default equality, so all
            // duplicates go, and a null skipItem removes the nulls.
            return source.Where(item => !EqualityComparer<TSource>.Default.Equals(item, skipItem));
        }
        public static IEnumerable<TSource> Do<TSource>(this IEnumerable<TSource> source, Action<TSource> action) {
            // The action runs inside Select, so nothing happens until the result is enumerated,
            // and it runs again on every further enumeration.
            return source.Select(item => {
                action(item);
                return item;
            });
        }

        public static IEnumerable<TSource> Do<TSource>(this IEnumerable<TSource> source, Action<TSource, int> action) {
            return source.Select((item, index) => {
                action(item, index);
                return item;
            });
        }
        /// <summary>
        /// The same context value is handed to every action call together with the item.
        /// </summary>
        public static IEnumerable<TSource> Do<TContext, TSource>(this IEnumerable<TSource> source, TContext context, Action<TContext, TSource> action) {
            return source.Select(item => {
                action(context, item);
                return item;
            });
        }

        public static IEnumerable<TSource> Do<TContext, TSource>(this IEnumerable<TSource> source, TContext context, Action<TContext, TSource, int> action) {
            return source.Select((item, index) => {
                action(context, item, index);
                return item;
            });
        }

        public static IEnumerable<TResult> Select<TContext, TSource, TResult>(this IEnumerable<TSource> source, TContext context, Func<TContext, TSource, TResult> func) {
            return source.Select(item => func(context, item));
        }
        public static IEnumerable<TResult> Select<TContext, TSource, TResult>(this IEnumerable<TSource> source, TContext context, Func<TContext, TSource, int, TResult> func) {
            return source.Select((item, index) => func(context, item, index));
        }

        /// <summary>
        /// Drains the sequence only for its side effects, such as the actions queued by Do; the
        /// items themselves are discarded.
        /// </summary>
        public static void Execute<TSource>(this IEnumerable<TSource> source) {
            var enumerator = source.GetEnumerator();
            // ReSharper disable once EmptyEmbeddedStatement
            while (enumerator.MoveNext()) ; // execute the enumeration.. do nothing
        }
    
        public static void Execute<TSource>(this IEnumerable<TSource> source, Action<TSource> action) {
            foreach (var item in source) { action(item); }
        }

        public static void Execute<TContext, TSource>(this IEnumerable<TSource> source, TContext context, Action<TContext, TSource> action) {
            foreach (var item in source) { action(context, item); }
        }

        public static bool None<TSource>(this IEnumerable<TSource> source) {
            return !source.Any();
        }
        #region new extensions


        public static bool None<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) {
            // True for an empty sequence; All stops at the first item the predicate accepts.
            return source.All(item => !predicate(item));
        }

        public static bool All<TSource>(this IEnumerable<TSource> source, Func<TSource, int, bool> predicate) {
            // An empty sequence gives true; otherwise the result is true only if no item, checked
            // together with its index, fails the predicate.
            return source.Where((sourceItem, index) => !predicate(sourceItem, index)).None();
        }

        public static bool All<TContext, TSource>(this IEnumerable<TSource> source, TContext context, Func<TContext, TSource, bool> predicate) {
            return source.All(item => predicate(context, item));
        }
        #endregion new extensions


    }
}
