/*
 * Describes one inbox as data: identifier, icon string, color index, localized title and
 * description, and a list of sieves. The sieve list stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedInboxConfiguration
    {
        public Guid Identifier { get; set; }
        public string IconString { get; set; }
        public int ColorIndex { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public SharedMultilanguageString Description { get; set; }
        public List<SharedInboxWorkflowSieve> Sieves { get; set; }
    }
}
