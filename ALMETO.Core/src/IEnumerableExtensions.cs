/*
 * Extension methods that add counting, searching, positional access, averaging and sampling to
 * sequences, several of them for the non-generic IEnumerable that LINQ does not cover. Most walk
 * an enumerator from the start on each call, so cost grows with the position asked for and the
 * source is enumerated again every time. IndexOfElement and Contains compare by calling Equals on
 * each item. The map helpers only return a map or row as its typed sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALMETO.Core
{
    public static class IEnumerableExtensions
    {
        public static int Length(this System.Collections.IEnumerable source)
        {
            // Counted by full enumeration; a null source gives 0 instead of throwing.
            int count = 0;
            if (source != null)
            {
                foreach (object item in source)
                {
                    count++;
                }
            }
            return count;
        }

        public static bool IsEmpty(this System.Collections.IEnumerable source)
        {
            // Only asks for the first item; unlike Length, a null source throws here.
            return !source.GetEnumerator().MoveNext();
        }

        public static T OnlyOneOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            // Returns the one matching item; with no match or with two or more it returns
            // default(T), stopping at the second match. With x > 2, {1, 3} gives 3 and {3, 4}
            // gives default.
            bool found = false;
            T result = default(T);
            foreach (T item in source)
            {
                if (predicate(item))
                {
                    if (found)
                    {
                        return default(T);
                    }
                    result = item;
                    found = true;
                }
            }
            return result;
        }

        public static decimal Mean<T>(this IEnumerable<T> source, Func<T, decimal> predicate)
        {
            decimal sum = 0m;
            int count = 0;
            foreach (T item in source)
            {
                sum += predicate(item);
                count++;
            }
            // An empty source leaves count at 0, so the decimal division throws
            // DivideByZeroException.
            return sum / count;
        }

        public static double Mean<T>(this IEnumerable<T> source, Func<T, double> predicate)
        {
            double sum = 0;
            int count = 0;
            foreach (T item in source)
            {
                sum += predicate(item);
                count++;
            }
            // An empty source makes this 0/0, which for double yields NaN rather than an
            // exception.
            return sum / count;
        }

        public static int IndexOfElement<T>(this IEnumerable<T> source, T element)
        {
            int index = 0;
            foreach (T item in source)
            {
                // Equals is called on the item, so a null item throws; the first match wins, so
                // {a, b, a} searched for a gives 0.
                if (item.Equals(element))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public static int IndexOfElement(this System.Collections.IEnumerable source, object element)
        {
            int index = 0;
            foreach (object item in source)
            {
                if (item.Equals(element))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public static bool Contains(this System.Collections.IEnumerable source, object element)
        {
            return (IndexOfElement(source, element) != -1);
        }

        public static object ElementAt(this System.Collections.IEnumerable source, int index)
        {
            System.Collections.IEnumerator enumerator = source.GetEnumerator();
            // Starting i at -1 makes MoveNext run index + 1 times, ending on position index: index
            // 2 moves three times.
            for (int i = -1; i < index; i++)
            {
                if (!enumerator.MoveNext())
                {
                    throw new IndexOutOfRangeException();
                }
            }
            return enumerator.Current;
        }

        public static object ElementAtOrLast(this System.Collections.IEnumerable source, int index)
        {
            System.Collections.IEnumerator enumerator = source.GetEnumerator();
            object last = null;
            for (int i = -1; i < index; i++)
            {
                if (!enumerator.MoveNext())
                {
                    // When the source runs out early, the last item seen is returned: index 5 on
                    // {a, b} gives b, and an empty source gives null.
                    return last;
                }
                last = enumerator.Current;
            }
            return last;
        }

        public static object ElementAtOrDefault(this System.Collections.IEnumerable source, int index)
        {
            System.Collections.IEnumerator enumerator = source.GetEnumerator();
            for (int i = -1; i < index; i++)
            {
                if (!enumerator.MoveNext())
                {
                    return null;
                }
            }
            // A negative index skips the loop with no MoveNext, so Current is never read and null
            // is returned.
            return index < 0 ? null : enumerator.Current;
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        public static IEnumerable<T> Amostrate<T>(this IEnumerable<T> source, int interval)
        {
            return source.Amostrate(interval, 0);
        }

        public static IEnumerable<T> Amostrate<T>(this IEnumerable<T> source, int interval, int firstIndex)
        {
            int index = 0;
            // Skips firstIndex items, then yields every interval-th remaining item beginning with
            // the first: interval 3 and firstIndex 1 over 0..7 give 1, 4, 7. Being an iterator, an
            // interval of 0 throws DivideByZeroException only once enumeration starts.
            foreach (T item in source.Skip(firstIndex))
            {
                if ((index++ % interval) == 0)
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Index of the lower element of the pair nearest value, in a list sorted by key: the last
        /// element whose key is at most value, or 0 when value lies below the first key.
        /// </summary>
        public static int IndexOfNearestElement<T>(this IList<T> source, decimal value, Func<T, decimal> selector)
        {
            int index = 0;
            // Every element is checked with no early exit, so the result is the last index whose
            // key is at most value; an empty list gives 0.
            for (int i = 0; i < source.Count; i++)
            {
                if (selector(source[i]) <= value)
                {
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// The rows of a map, typed; a map enumerates both typed and untyped rows, so a plain
        /// foreach over it is ambiguous.
        /// </summary>
        public static IEnumerable<IMapaLinhaItem<TData, TCarga, TLinha>> AsGenericEnumerable<TData, TCarga, TLinha>(this IMapa<TData, TCarga, TLinha> source)
        {
            // The map is returned as is, with no copy, so a foreach over the result uses the typed
            // interface's enumerator.
            return source;
        }

        /// <summary>
        /// The cells of a row, typed.
        /// </summary>
        public static IEnumerable<IMapaItem<TData, TCarga, TLinha>> AsGenericEnumerable<TData, TCarga, TLinha>(this IMapaLinhaItem<TData, TCarga, TLinha> source)
        {
            return source;
        }

        public static IEnumerable<T> Concat<T>(this IEnumerable<T> source, params T[] elements)
        {
            // The params array becomes the second sequence, appended lazily: new[] { 1 }.Concat(2,
            // 3) yields 1, 2, 3.
            return Enumerable.Concat(source, elements);
        }
    }
}
