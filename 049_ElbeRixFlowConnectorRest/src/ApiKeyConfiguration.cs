/*
 * Holds one named API key whose Name and DisplayName fall back to ApiKeyName when they are left
 * blank.
 */
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.Rest
{
    public class ApiKeyConfiguration
    {
        private string displayName;
        private string name;

        public string Name
        {
            get => string.IsNullOrWhiteSpace(name) ? ApiKeyName : name;
            set => name = value;
        }

        public string ApiKeyName { get; set; }

        [PasswordPropertyText(true)]
        public string Value { get; set; }

        public string DisplayName
        {
            // Example: with displayName blank, ApiKeyName null and name "k", this gives "k". A
            // non-null ApiKeyName wins here, even an empty one.
            get => string.IsNullOrWhiteSpace(displayName) ? (ApiKeyName ?? Name) : displayName;
            set => displayName = value;
        }
    }
}
