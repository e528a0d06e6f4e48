/*
 * Groups a user profile with that user's settings for each connector, exposed as a read-only
 * collection.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedProfileConnectorsUserSettings
    {
        public SharedUserProfile Profile { get; set; }
        public IReadOnlyCollection<SharedConnectorUserSettings> Connectors { get; set; }
    }
}
