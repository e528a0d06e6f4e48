namespace Elberix.Connector.Service.Core.Areas.Partner.Model
{
    /// <summary>
    ///     Integration type which allows for the service to halt while
    ///     waiting for a partner to return a message on a waiting endpoint. Once
    ///     this endpoint returns, the service will immediately initiate a new call to the waiting endpoint,
    ///     again halting until the endpoint returns. The timeout of this call is set in the service settings.
    /// </summary>
    public class HttpPoll : PartnerIntegration
    {
        /// <summary>
        ///     Endpoint to poll, to fetch messages from a partner
        /// </summary>
        public HttpEndpoint RegistrationEndpoint => Endpoints
            .FirstOrDefault(ep => ep.EndpointKind == EndpointKind.Register);

        /// <summary>
        /// Returns the first Unregister endpoint, or null. Endpoints starts empty, so both lookups
        /// return null until endpoints are added.
        /// </summary>
        public HttpEndpoint UnregistrationEndpoint => Endpoints
            .FirstOrDefault(ep => ep.EndpointKind == EndpointKind.Unregister);

        /// <summary>
        ///     Endpoint where the service can publish operation results.
        /// </summary>
        public IList<HttpEndpoint> Endpoints { get; set; } = new List<HttpEndpoint>();

        /// <summary>
        ///     Registration url. In scenarios where service connection is initiated from the service rather than the partner
        /// </summary>
        public string RegistrationUrl { get; set; }

        /// <summary>
        ///     Partner
        /// </summary>
        public Partner Partner { get; set; }

        /// <summary>
        /// Every authorization is applied in list order. A later entry that sets the Authorization
        /// header replaces an earlier one, while api-key headers are added alongside it.
        /// </summary>
        public void ApplyAuthorization(HttpClient httpClient, HttpEndpoint endpoint)
        {
            Authorizations.ForEach(authorization => authorization.ApplyAuthorization(httpClient, endpoint));
        }
    }
}
