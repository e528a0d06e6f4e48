/*
 * Either types that hold one value from a fixed set of two, three or four types and give it back
 * only through Match. Each constructor or implicit conversion wraps the value in a private case
 * object (First, Second, Third or Fourth) and stores it in the readonly _actual field. Match
 * forwards every callback to that object, and it calls only the callback for its own position.
 * Because _actual is set once, the chosen case never changes. For example, Either<int, string> e =
 * 5; e.Match(i => i + 1, s => s.Length) returns 6.
 */
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Framework.Util {
    [SuppressMessage("ReSharper", "UnusedTypeParameter")]
    public class Either<T1, T2> : IEither<T1, T2> {

        /// <summary>
        /// The case object picked in the constructor; its type alone decides which Match callback
        /// runs.
        /// </summary>
        private readonly IEither<T1, T2> _actual;

        public Either(T1 item) {
            // The two-type form rejects null for either side, so Match never passes null to a
            // callback.
            if (item == null) {
                throw new System.ArgumentNullException(nameof(item));
            }
            _actual = new First(item);
        }
        public Either(T2 item) {
            if (item == null) {
                throw new System.ArgumentNullException(nameof(item));
            }
            _actual = new Second(item);
        }

        /// <summary>
        /// The C# compiler picks the conversion from the argument's static type, so an int becomes
        /// a First case and a string a Second.
        /// </summary>
        public static implicit operator Either<T1, T2>(T1 t1) => new(t1);
        public static implicit operator Either<T1, T2>(T2 t2) => new(t2);

        public TResult Match<TResult>(
            System.Func<T1, TResult> onFirst,
            System.Func<T2, TResult> onSecond) {
            // Delegates to the stored case, so exactly one of the two callbacks runs and its
            // result is returned.
            return _actual.Match(onFirst, onSecond);
        }

        /// <summary>
        /// Shared holder for the wrapped value, reused by each case class through inheritance.
        /// </summary>
        private class Case<T> {

            public T Item;

            public Case(T item) {
                Item = item;
            }

        }

        /// <summary>
        /// Marks a value that came in as T1, and answers Match with onFirst.
        /// </summary>
        private class First : Case<T1>, IEither<T1, T2> {

            public First(T1 item) : base(item) {}

            public TResult Match<TResult>(
                System.Func<T1, TResult> onFirst,
                System.Func<T2, TResult> onSecond) {
                // onSecond is ignored here, as the value is known to be a T1.
                return onFirst(Item);
            }

        }

        /// <summary>
        /// Marks a value that came in as T2, and answers Match with onSecond.
        /// </summary>
        private class Second : Case<T2>, IEither<T1, T2> {

            public Second(T2 item) : base(item) { }

            public TResult Match<TResult>(
                System.Func<T1, TResult> onFirst,
                System.Func<T2, TResult> onSecond) {
                return onSecond(Item);
            }

        }

    }

    [SuppressMessage("ReSharper", "UnusedTypeParameter")]
    public class Either<T1, T2, T3> : IEither<T1, T2, T3> {

        private readonly IEither<T1, T2, T3> _actual;

        /// <summary>
        /// Unlike the two-type constructors, these run no null check, so a null value is stored and
        /// later handed to its callback.
        /// </summary>
        public Either(T1 t1) {
            _actual = new First(t1);
        }
        public Either(T2 t2) {
            _actual = new Second(t2);
        }
        public Either(T3 t3) {
            _actual = new Third(t3);
        }

        /// <summary>
        /// Each conversion calls the constructor overload for the value's static type, so the case
        /// follows the declared type, not the runtime value.
        /// </summary>
        public static implicit operator Either<T1, T2, T3>(T1 t1) => new(t1);
        public static implicit operator Either<T1, T2, T3>(T2 t2) => new(t2);
        public static implicit operator Either<T1, T2, T3>(T3 t3) => new(t3);

        public TResult Match<TResult>(
            System.Func<T1, TResult> onFirst,
            System.Func<T2, TResult> onSecond,
            System.Func<T3, TResult> onThird) {
            // Exactly one of the three callbacks runs, chosen by the case type built at
            // construction.
            return _actual.Match(onFirst, onSecond, onThird);
        }

        /// <summary>
        /// Holds the wrapped value for the three-type cases.
        /// </summary>
        private class Case<T> {

            public T Item;

            public Case(T item) {
                Item = item;
            }

        }

        private class First : Case<T1>, IEither<T1, T2, T3> {

            public First(T1 item) : base(item) { }

            public TResult Match<TResult>(
                System.Func<T1, TResult> onFirst,
                System.Func<T2, TResult> onSecond,
                System.Func<T3, TResult> onThird) {
                // Only onFirst runs for a value stored as T1.
                return onFirst(Item);
            }

        }

        private class Second : Case<T2>, IEither<T1, T2, T3> {

            public Second(T2 item) : base(item) { }

            public TResult Match<TResult>(
                System.Func<T1, TResult> onFirst,
                System.Func<T2, TResult> onSecond,
                System.Func<T3, TResult> onThird) {
                // Only onSecond runs for a value stored as T2.
                return onSecond(Item);
            }

        }

        private class Third : Case<T3>, IEither<T1, T2, T3> {

            public Third(T3 item) : base(item) { }

            public TResult Match<TResult>(
                System.Func<T1, TResult> onFirst,
                System.Func<T2, TResult> onSecond,
                System.Func<T3, TResult> onThird) {
                // Only onThird runs for a value stored as T3.
                return onThird(Item);
            }

        }

    }

    [SuppressMessage("ReSharper", "UnusedTypeParameter")]
    public class Either<T1, T2, T3, T4> : IEither<T1, T2, T3, T4> {

        private readonly IEither<T1, T2, T3, T4> _actual;

        /// <summary>
        /// As in the three-type form, no null check runs, so null is stored and passed to its
        /// callback.
        /// </summary>
        public Either(T1 t1) {
            _actual = new First(t1);
        }
        public Either(T2 t2) {
            _actual = new Second(t2);
        }
        public Either(T3 t3) {
            _actual = new Third(t3);
        }
        public Either(T4 t4) {
            _actual = new Fourth(t4);
        }

        /// <summary>
        /// Four conversions, one per type parameter, each forwarding to the matching constructor.
        /// </summary>
        public static implicit operator Either<T1, T2, T3, T4>(T1 t1) => new(t1);
        public static implicit operator Either<T1, T2, T3, T4>(T2 t2) => new(t2);
        public static implicit operator Either<T1, T2, T3, T4>(T3 t3) => new(t3);
        public static implicit operator Either<T1, T2, T3, T4>(T4 t4) => new(t4);

        public TResult Match<TResult>(
            System.Func<T1, TResult> onFirst,
            System.Func<T2, TResult> onSecond,
            System.Func<T3, TResult> onThird,
            System.Func<T4, TResult> onFourth) {
            // Exactly one of the four callbacks runs; the other three are accepted but never
            // invoked.
            return _actual.Match(onFirst, onSecond, onThird, onFourth);
        }

        /// <summary>
        /// Holds the wrapped value for the four-type cases.
        /// </summary>
        private class Case<T> {

            public T Item;

            public Case(T item) {
                Item = item;
            }

        }

        private class First : Case<T1>, IEither<T1, T2, T3, T4> {

            public First(T1 item) : base(item) { }

            public TResult Match<TResult>(
                System.Func<T1, TResult> onFirst,
                System.Func<T2, TResult> onSecond,
                System.Func<T3, TResult> onThird,
                System.Func<T4, TResult> onFourth) {
                // A value stored as T1 always reaches onFirst.
                return onFirst(Item);
            }

        }

        private class Second : Case<T2>, IEither<T1, T2, T3, T4> {

            public Second(T2 item) : base(item) { }

            public TResult Match<TResult>(
                System.Func<T1, TResult> onFirst,
                System.Func<T2, TResult> onSecond,
                System.Func<T3, TResult> onThird,
                System.Func<T4, TResult> onFourth) {
                // A value stored as T2 always reaches onSecond.
                return onSecond(Item);
            }

        }

        private class Third : Case<T3>, IEither<T1, T2, T3, T4> {

            public Third(T3 item) : base(item) { }

            public TResult Match<TResult>(
                System.Func<T1, TResult> onFirst,
                System.Func<T2, TResult> onSecond,
                System.Func<T3, TResult> onThird,
                System.Func<T4, TResult> onFourth) {
                // A value stored as T3 always reaches onThird.
                return onThird(Item);
            }

        }

        private class Fourth : Case<T4>, IEither<T1, T2, T3, T4> {

            public Fourth(T4 item) : base(item) { }

            public TResult Match<TResult>(
                System.Func<T1, TResult> onFirst,
                System.Func<T2, TResult> onSecond,
                System.Func<T3, TResult> onThird,
                System.Func<T4, TResult> onFourth) {
                // A value stored as T4 always reaches onFourth.
                return onFourth(Item);
            }

        }

    }
}
