/*
 * A substring match value paired with one of four kinds, created only through the four static
 * factories. Match dispatches on the kind and calls exactly one of its four callbacks with the
 * stored value.
 */
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public class SubstringPattern
    {
        /// <summary>
        /// The enum and the constructor are private, so the factories are the only way to set a
        /// kind.
        /// </summary>
        private enum PatternKind
        {
            StartsWith,
            Contains,
            EndsWith,
            /// <summary>
            /// A kind of its own, not a flag, so it cannot be combined with StartsWith, Contains or
            /// EndsWith in one pattern.
            /// </summary>
            IgnoreCase
        }

        private SubstringPattern(PatternKind kind, string value)
        {
            Kind = kind;
            Value = value;
        }

        private PatternKind Kind { get; }
        public string Value { get; }

        public static SubstringPattern StartingWith(string value)
        {
            return new SubstringPattern(PatternKind.StartsWith, value);
        }

        public static SubstringPattern Containing(string value)
        {
            return new SubstringPattern(PatternKind.Contains, value);
        }

        public static SubstringPattern EndingWith(string value)
        {
            return new SubstringPattern(PatternKind.EndsWith, value);
        }

        public static SubstringPattern IgnoreCase(string value)
        {
            return new SubstringPattern(PatternKind.IgnoreCase, value);
        }

        /// <summary>
        /// Callers must supply a handler for every kind; only the one matching Kind is invoked, and
        /// the others are never called.
        /// </summary>
        public T Match<T>(Func<string, T> onStartingWith, Func<string, T> onContaining, Func<string, T> onEndingWith, Func<string, T> onIgnoreCase)
        {
            switch (Kind)
            {
                case PatternKind.StartsWith:
                    return onStartingWith(Value);
                case PatternKind.Contains:
                    return onContaining(Value);
                case PatternKind.EndsWith:
                    return onEndingWith(Value);
                case PatternKind.IgnoreCase:
                    return onIgnoreCase(Value);
                // Unreachable through the factories, since each of them passes one of the four
                // handled kinds.
                default:
                    throw new NotImplementedException("Forgot to implement this kind of substring pattern.");
            }
        }
    }
}
