/*
 * Forms a role tree: each role has a path, labelled Name, a display name and child roles.
 */
using System.Collections.Generic;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedRole
    {
        [FriendlyName("Name")]
        public string Path { get; set; }

        public string DisplayName { get; set; }

        public List<SharedRole> Children { get; set; }
    }
}
