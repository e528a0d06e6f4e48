/*
 * A partner URL of a given kind, with a poll timeout that defaults to 100 seconds. The endpoint
 * counts as secure when the URL starts with https: or the partner is forced trusted.
 */
using System.Diagnostics;

namespace Elberix.Connector.Service.Core.Areas.Partner.Model
{
    [DebuggerDisplay("HttpEndpoint, Kind: {EndpointKind}, associated with {Partner.Name}, Id: {Id}")]
    public class HttpEndpoint
    {
        private readonly string originalUrl;

        public Guid Id { get; set; }

        public TimeSpan PollTimeout { get; set; } = TimeSpan.FromSeconds(100);

        public HttpEndpoint() {}

        public HttpEndpoint(IPartner partner, string url, EndpointKind endpointKind)
        {
            Partner = partner;
            Url = url;
            originalUrl = url;
            EndpointKind = endpointKind;
        }

        public string Url { get; set; }

        public bool IsSecureConnection => Url.StartsWith("https:") || Partner.ForceTrusted;

        public EndpointKind EndpointKind { get; set; }

        public IPartner Partner { get; set; }

        public void ApplyApiKey(string queryApiKey)
        {
            if (string.IsNullOrWhiteSpace(queryApiKey))
                return;

            Url = originalUrl ?? Url;

            if (!Url.Contains("?"))
                Url += "?";
            else if (!Url.EndsWith("?") && !Url.EndsWith("&"))
                Url += "&";

            Url += queryApiKey;
        }
    }
}
