using System;
using System.Collections.Generic;

namespace DotNet4Replacement
{
    /// <summary>
    /// Делегаты и расширения, заменяющие для кода установщика те, что появились в .NET 4.
    /// </summary>
    public delegate void Action();
    public delegate void Action<T1, T2>(T1 arg1, T2 arg2);
    public delegate void Action<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);

    public static class Linq
    {
        public static IEnumerable<T> Take<T>(this IEnumerable<T> source, int count) { return System.Linq.Enumerable.Take(source, count); }
        public static T Last<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.Last(source); }
        public static T First<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.First(source); }
        public static T[] ToArray<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.ToArray(source); }
        public static List<T> ToList<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.ToList(source); }
        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, int, bool> predicate) { return System.Linq.Enumerable.Where(source, predicate); }
        public static bool Any<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.Any(source); }
        public static bool Contains<T>(IEnumerable<T> source, T value) { return System.Linq.Enumerable.Contains(source, value); }
        public static int Sum<T>(IEnumerable<T> source, Func<T, int> selector) { return System.Linq.Enumerable.Sum(source, selector); }
        public static IEnumerable<T> Except<T>(this IEnumerable<T> first, IEnumerable<T> second) { return System.Linq.Enumerable.Except(first, second); }

        public static double MyLimitValue(this double value, double limit) { return value > limit ? limit : value; }
        public static bool IsNullOrEmpty(this string value) { return string.IsNullOrEmpty(value); }
    }
}
