/*
 * Describes an inbox by identifier, icon string, color index, multilanguage title and description,
 * and a list of workflow sieves.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedInboxConfiguration {
        public Guid Identifier { get; set; }
        public string IconString { get; set; }
        public int ColorIndex { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public SharedMultilanguageString Description { get; set; }
        public List<SharedInboxWorkflowSieve> Sieves { get; set; }
    }
}
