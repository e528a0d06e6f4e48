using System.Text.Json.Serialization;

namespace Elberix.Connector.Service.Core.Areas.Partner.Model
{
    /// <summary>
    ///     Base class for any integration type a partner enables
    /// </summary>
    [JsonDerivedType(typeof(FilePoll), "FilePoll")]
    [JsonDerivedType(typeof(HttpApi), "HttpApi")]
    [JsonDerivedType(typeof(HttpPoll), "HttpPoll")]
    public abstract class PartnerIntegration
    {
        /// <summary>
        ///     Is this integration type available
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Holds credentials for both directions, and each entry's flags say which direction it
        /// serves. The list starts empty, so nothing is applied by default.
        /// </summary>
        public List<PartnerAuthorization> Authorizations { get; set; } = new();
    }
}
