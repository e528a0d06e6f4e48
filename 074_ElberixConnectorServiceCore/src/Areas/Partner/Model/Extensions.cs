/*
 * Helpers for partner endpoints: one picks the first endpoint of a given kind, or null if there is
 * none, and the other posts a connector service message.
 */
using Elberix.Connector.Shared;

namespace Elberix.Connector.Service.Core.Areas.Partner.Model
{
    public static class Extensions
    {
        public static HttpEndpoint WithKind(this IList<HttpEndpoint> endpoints, EndpointKind kind)
            => endpoints.FirstOrDefault(ep => ep.EndpointKind == kind);

        public static async Task<HttpResponseMessage> PostConnectorServiceMessage<T>(this HttpClient client,
            HttpEndpoint endpoint, T message, IEnumerable<Type> knownTypes = null, CancellationToken cancellationToken = default) where T : MessageBase
        {
            using var content = new ConnectorServiceMessageContent(message, endpoint.IsSecureConnection,
                endpoint.Partner.PartnerPublicKey, knownTypes);

            // This must run before the post, because an API key placed in the query string is
            // appended to endpoint.Url, which the post then reads; header-based keys instead go
            // onto the client's default headers.
            endpoint.Partner.HttpPoll.ApplyAuthorization(client, endpoint);

            return await client.PostAsync(endpoint.Url, content, cancellationToken);
        }
    }
}
