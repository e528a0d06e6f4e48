/*
 * A connector's name together with its configuration as string key-value pairs.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal
{
    public class SharedPortalConnectorInfo
    {
        public string Name { get; set; }
        public Dictionary<string, string> Configuration { get; set; }
    }
}
