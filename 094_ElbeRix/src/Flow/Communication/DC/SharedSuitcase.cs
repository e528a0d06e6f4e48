/*
 * Describes a suitcase by identifier, icon identifier, multilingual title and an update interval
 * in hours.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
	
	public class SharedSuitcase
	{
		public Guid Identifier { get; set; }

        public string IconIdentifier { get; set; }

        public double UpdateIntervalHours { get; set; }
		
		public SharedMultilanguageString Title { get; set; }
	}
}
