/*
 * Exception for a trinket that cannot be converted to another trinket type. It keeps the source
 * and the destination type. The message uses lowercased type names with "trinket" removed, so
 * StringTrinket to NumericTrinket reads "Could not convert string to numeric."
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class TrinketConversionException : Exception
	{
		public Trinket Source { get; set; }
		public Type DestinationType { get; set; }

		public TrinketConversionException(Trinket source, Type destinationType) :
			base(string.Format("Could not convert {0} to {1}.", (source == null ? "null" : source.GetType().Name).ToLower().Replace("trinket", ""),
				(destinationType == null ? "null" : destinationType.Name).ToLower().Replace("trinket", "")))
		{
			Source = source;
			DestinationType = destinationType;
		}

		/// <summary>
		/// Builds the same message as the two-argument form and keeps the underlying failure as the
		/// inner exception.
		/// </summary>
		public TrinketConversionException(Trinket source, Type destinationType, Exception innerException) :
			base(string.Format("Could not convert {0} to {1}.", (source == null ? "null" : source.GetType().Name).ToLower().Replace("trinket", ""),
				(destinationType == null ? "null" : destinationType.Name).ToLower().Replace("trinket", "")), innerException)
		{
			Source = source;
			DestinationType = destinationType;
		}
	}
}
