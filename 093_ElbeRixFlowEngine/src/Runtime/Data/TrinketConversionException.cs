/*
 * Signals a failed trinket conversion and keeps the source value and the requested type for
 * handlers. The message lowercases type names and strips "trinket", so converting a NumericTrinket
 * to a BooleanTrinket reads "Could not convert numeric to boolean."; a missing side reads "null".
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class TrinketConversionException : Exception
	{
		public Trinket Source { get; set; }
		public Type DestinationType { get; set; }

		public TrinketConversionException(Trinket source, Type destinationType) : base($"Could not convert {(source != null ? source.GetType().Name : "null").ToLower().Replace("trinket", "")} to {(destinationType != null ? destinationType.Name : "null").ToLower().Replace("trinket", "")}.")
		{
			Source = source;
			DestinationType = destinationType;
		}

		public TrinketConversionException(Trinket source, Type destinationType, Exception innerException) : base($"Could not convert {(source != null ? source.GetType().Name : "null").ToLower().Replace("trinket", "")} to {(destinationType != null ? destinationType.Name : "null").ToLower().Replace("trinket", "")}.", innerException)
		{
			Source = source;
			DestinationType = destinationType;
		}
	}
}
