/*
 * Describes a whole menu by identifier and title, with a list of root items and a list of
 * categories. Neither list is initialized here.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedMenuConfiguration
    {
        public Guid Identifier { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public List<SharedMenuItem> RootItems { get; set; }
        public List<SharedMenuCategory> Categories { get; set; }
    }
}
