/*
 * Static factories that wrap a value as Some or None behind IMaybe. The choice comes from a
 * boolean, a null check, a string emptiness check or a nullable struct's HasValue.
 */
using System;

namespace ElbeRix.Framework.Util
{
    public static class Actually
    {
        public static IMaybe<T> Yes<T>(T value) => new Some<T>(value);
        public static IMaybe<T> No<T>() => new None<T>();

        /// <summary>
        /// The then delegate runs only when condition is true, so the value is never computed for
        /// the None case.
        /// </summary>
        public static IMaybe<T> If<T>(bool condition, Func<T> then) =>
            condition ? new Some<T>(then()) : new None<T>();

        public static PartialMaybe If(bool condition) => new PartialMaybe(condition);
        public static PartialMaybe IfNotNullOrEmpty(string s) => new PartialMaybe(!string.IsNullOrEmpty(s));

        public static IMaybe<T> IfNotNull<T>(T item) => item != null ? new Some<T>(item) : new None<T>();

        public static IMaybe<T> FromNullable<T>(T? nullable) where T : struct =>
            nullable.HasValue ? new Some<T>(nullable.Value) : new None<T>();
    }
}
