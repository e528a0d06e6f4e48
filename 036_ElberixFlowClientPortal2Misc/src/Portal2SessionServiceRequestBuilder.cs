/*
 * Turns a resource, HTTP method and session context into a RestRequest carrying five session
 * headers and, when given, a JSON body. Header names come from the injected
 * IPortal2SessionServiceParameters and values from the ISessionContext, so names and values can
 * change independently.
 */
using RestSharp;
using System;

namespace Elberix.Flow.Client.Portal2.Misc
{
    public class Portal2SessionServiceRequestBuilder : IPortal2SessionServiceRequestBuilder
    {
        private readonly IPortal2SessionServiceParameters portal2SessionServiceParameters;

        public Portal2SessionServiceRequestBuilder(IPortal2SessionServiceParameters portal2SessionServiceParameters)
        {
            // Fails fast at construction, since every Get call dereferences these parameters.
            this.portal2SessionServiceParameters = portal2SessionServiceParameters ?? throw new ArgumentNullException(nameof(portal2SessionServiceParameters));
        }

        public RestRequest Get(string resource, Method method, ISessionContext sessionContext, object body = null)
        {
            var request = new RestRequest(resource,method);
            // sessionContext is dereferenced without a check, so a null context throws
            // NullReferenceException here.
            request.AddHeader(this.portal2SessionServiceParameters.SittingKey, sessionContext.SittingKey.ToString());
            request.AddHeader(this.portal2SessionServiceParameters.UserName, sessionContext.UserName);
            request.AddHeader(this.portal2SessionServiceParameters.SessionKey, sessionContext.SessionKey.ToString());
            request.AddHeader(this.portal2SessionServiceParameters.Language, sessionContext.Language);
            request.AddHeader(this.portal2SessionServiceParameters.DeviceId, sessionContext.DeviceId);

            // Only a non-null body is serialized as JSON; null leaves the request without a body.
            if (body != null)
            {
                request.AddJsonBody(body);
            }

            return request;
        }
    }
}
