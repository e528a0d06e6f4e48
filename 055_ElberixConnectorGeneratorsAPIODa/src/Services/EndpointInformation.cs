namespace Elberix.Connector.Generators.API.OData.Services
{
    /// <summary>
    /// The base URL an OData container's actions are served under; each generated hosting startup
    /// registers one.
    /// </summary>
    public interface IEndpointInformation
    {
        string BaseApiUrl { get; }
    }

    public class EndpointInformation : IEndpointInformation
    {
        public EndpointInformation(string baseApiUrl)
        {
            BaseApiUrl = baseApiUrl;
        }

        public string BaseApiUrl { get; }
    }
}
