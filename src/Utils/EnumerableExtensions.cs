using System;
using System.Collections.Generic;
using System.Linq;

namespace Utils
{
    /// <summary>
    /// Average, min and max that give a chosen value for an empty sequence instead of throwing.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static Double AverageOrDefault<T>(this IEnumerable<T> source, Func<T, Double> selector, Double defaultValue)
        {
            return source.Select(selector).DefaultIfEmpty(defaultValue).Average();
        }

        public static Double MinOrDefault<T>(this IEnumerable<T> source, Func<T, Double> selector, Double defaultValue)
        {
            return source.Select(selector).DefaultIfEmpty(defaultValue).Min();
        }

        public static Double MaxOrDefault<T>(this IEnumerable<T> source, Func<T, Double> selector, Double defaultValue)
        {
            return source.Select(selector).DefaultIfEmpty(defaultValue).Max();
        }
    }
}
