/*
 * Groups menu items under a localized title; the item list is null until assigned.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedMenuCategory
    {
        public SharedMultilanguageString Title { get; set; }
        public List<SharedMenuItem> Items { get; set; }
    }
}
