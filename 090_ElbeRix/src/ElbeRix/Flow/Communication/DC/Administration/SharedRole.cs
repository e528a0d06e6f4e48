/*
 * Describes a role node with captioned Path and DisplayName; Children nests further roles into a
 * tree and is null unless assigned.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedRole
    {
        [SharedFriendlyName("Role ID")]
        public String Path { get; set; }

        [SharedFriendlyName("Name")]
        public String DisplayName { get; set; }

        public List<SharedRole> Children { get; set; }
    }
}
