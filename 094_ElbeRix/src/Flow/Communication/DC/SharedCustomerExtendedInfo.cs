/*
 * Holds a customer's identifier, organisation name, extended write access flag and process tags;
 * because the tags are a list of pairs, a key can repeat.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedCustomerExtendedInfo
    {
        public bool AllowExtendedWriteAccess { get; set; }

        public string CustomerIdentifier { get; set; }

        public string CustomerOrganisationName { get; set; }

        public List<KeyValuePair<string, string>> ProcessTags { get; set; }
    }
}
