/*
 * Generic event argument classes that carry one or two typed values, set by the constructor and
 * still writable afterwards.
 */
using System;

namespace ElbeRix.Flow.Connector.UI.PropertyGrid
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
