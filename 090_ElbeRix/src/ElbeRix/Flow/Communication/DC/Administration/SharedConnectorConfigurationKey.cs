/*
 * Describes one configuration key of a connector Species; Id starts as Guid.Empty and DefaultValue
 * as an empty string, while Values stays null unless assigned.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorConfigurationKey
    {
        public Guid Id { get; set; } = Guid.Empty;

        public Guid? ParentId { get; set; }

        public String Key { get; set; }

        public String Type { get; set; }

        public String DefaultValue { get; set; } = "";

        public String DisplayName { get; set; }

        public bool Optional { get; set; }

        public List<KeyValuePair<string, string>> Values { get; set; }

        public int Order { get; set; }
    }
}
