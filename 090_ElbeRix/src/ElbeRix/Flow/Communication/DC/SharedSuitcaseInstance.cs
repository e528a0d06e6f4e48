/*
 * Records one filled suitcase: its own identifier, the suitcase it belongs to, an inventory of
 * Guids, the packed root content and the fill date.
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
