using System;

namespace ElbeRix.Framework.Util
{
    /// <summary>
    /// The condition of <see cref="Actually.If(bool)"/>, waiting for the value that
    /// <see cref="Then{T}"/> wraps when the condition holds.
    /// </summary>
    public class PartialMaybe
    {
        private readonly bool _condition;

        public PartialMaybe(bool condition)
        {
            _condition = condition;
        }

        /// <summary>
        /// then is invoked only when the condition is true.
        /// </summary>
        public IMaybe<T> Then<T>(Func<T> then) => Actually.If(_condition, then);
    }
}
