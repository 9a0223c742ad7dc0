/*
 * Adds None as the negation of LINQ Any, with and without a predicate, so an empty sequence yields
 * true.
 */
using System;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace System
{
    public static class IEnumerableExtensions
    {
        public static bool None<TSource>(this IEnumerable<TSource> source)
        {
            return !source.Any();
        }

        public static bool None<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return !source.Any(predicate);
        }
    }
}
