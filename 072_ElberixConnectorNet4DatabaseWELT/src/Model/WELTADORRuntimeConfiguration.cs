using Elberix.Connector.Shared;

namespace Elberix.Connector.Runtime.Model
{
    /// <summary>What a WELTADOR request brings to sign in: its credentials, token and Flow user.</summary>
    public class WELTADORRuntimeConfiguration : IRuntimeConfiguration
    {
        public string User { get; set; }

        public string Password { get; set; }

        public string AccessToken { get; set; }

        public string FlowUserId { get; set; }
    }
}
