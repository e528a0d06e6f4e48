/*
 * Records one filled suitcase instance: its own identifier, its suitcase's identifier, a list of
 * Guids, root packed content and fill date.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
	
	public class SharedSuitcaseInstance
	{
		public Guid InstanceIdentifier { get; set; }
		
		public Guid SuitcaseIdentifier { get; set; }

        public List<Guid> Inventory { get; set; }

        public PackedContent RootTrinket { get; set; }

        public DateTime FillDate { get; set; }
	}
}
