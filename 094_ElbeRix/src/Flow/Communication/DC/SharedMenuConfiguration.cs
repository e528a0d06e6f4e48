/*
 * Describes a menu by identifier and title, with items at the root plus items grouped into
 * categories.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedMenuConfiguration {
        public Guid Identifier { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public List<SharedMenuItem> RootItems { get; set; }
        public List<SharedMenuCategory> Categories { get; set; }
    }
}
