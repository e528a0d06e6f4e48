/*
 * Adds a fixed Authorization header to every outgoing HTTP request of a WCF client endpoint. The
 * endpoint behavior's only active hook, ApplyClientBehavior, registers a message inspector that
 * carries the header value; the binding, dispatch and validation hooks do nothing. The inspector
 * keeps any Authorization value a request already has, and otherwise supplies its own, creating
 * the HTTP request property when the message has none.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ElbeRix.Flow.Connector.WebService
{
    public class AuthorizationHeaderEndpointBehavior : IEndpointBehavior
    {
        private readonly string header;

        public AuthorizationHeaderEndpointBehavior(string header)
        {
            this.header = header;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Adds one inspector each time WCF applies the behavior to a client runtime, and every
            // inspector shares the same header string.
            clientRuntime.ClientMessageInspectors.Add(
                new AuthorizationHeaderClientMessageInspector(this.header));
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint,
            EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        private class AuthorizationHeaderClientMessageInspector : IClientMessageInspector
        {
            private readonly string header;

            private const string AuthorizationHeader = "Authorization";

            public AuthorizationHeaderClientMessageInspector(string header)
            {
                this.header = header;
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                // For Http Requests
                if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out object requestMessageProperty))
                {
                    var httpProperty = requestMessageProperty as HttpRequestMessageProperty;
                    // A missing or empty header is filled in, while a non-empty value set
                    // elsewhere is left unchanged.
                    if (string.IsNullOrEmpty(httpProperty.Headers[AuthorizationHeader]))
                    {
                        httpProperty.Headers[AuthorizationHeader] = this.header;
                    }
                }
                else
                {
                    // Without an HTTP request property the header would not be sent, so one is
                    // created and attached under its standard property name.
                    var httpRequestProperty = new HttpRequestMessageProperty();
                    httpRequestProperty.Headers.Add(AuthorizationHeader, this.header);
                    request.Properties.Add(HttpRequestMessageProperty.Name, httpRequestProperty);
                }
                // No correlation state is needed because AfterReceiveReply does nothing with the
                // reply.
                return null;
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
            }
        }

    }
}
