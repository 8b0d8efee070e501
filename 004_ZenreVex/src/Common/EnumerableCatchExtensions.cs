/*
 * The wrapper runs lazily, guarding each step of the source only as the caller enumerates.
 * Exceptions thrown in the caller's own loop body are not caught, since they arise outside the
 * try.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.Common
{
    public static class EnumerableCatchExtensions
    {
        /// <summary>
        /// The items until the sequence throws; the exception is logged and ends the sequence.
        /// </summary>
        public static IEnumerable<T> EnumerateCatch<T>(this IEnumerable<T> source, SessionAdvanced log)
        {
            using (IEnumerator<T> enumerator = source.GetEnumerator())
            {
                while (true)
                {
                    T current;
                    try
                    {
                        if (!enumerator.MoveNext())
                            yield break;
                        current = enumerator.Current;
                    }
                    catch (Exception e)
                    {
                        log.LogExceptionUnique("EnumerateCatch", e);
                        yield break;
                    }

                    // C# forbids yield return inside a try that has a catch, so the item is held
                    // in current and yielded after it; the using still disposes the enumerator
                    // when the caller stops early.
                    yield return current;
                }
            }
        }
    }
}
