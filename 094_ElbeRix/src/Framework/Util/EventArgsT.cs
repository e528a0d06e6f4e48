/*
 * Event arguments that carry one or two typed values, each stored as a settable property.
 */
using System;

namespace ElbeRix.Framework.Util
{
    public class EventArgsT<T> : EventArgs
    {
        public T Value { get; set; }
        public EventArgsT(T value)
        {
            Value = value;
        }
    }

    public class EventArgsT<T, T2> : EventArgs
    {
        public T Value { get; set; }
        public T2 Value2 { get; set; }

        public EventArgsT(T value, T2 value2)
        {
            Value = value;
            Value2 = value2;
        }
    }
}
