/*
 * Client-side branding gateway that sends requests over the remote channel inherited from
 * RemoteBase. Only the active-theme lookup and the logo download reach the server; every other
 * branding member throws NotImplementedException naming RemoteBrandingServer. The theme lookup
 * goes through the inherited typed Get, while the logo download reads the raw channel response and
 * hands its body stream to the caller's callback.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Communication;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Remote
{
    /// <summary>
    /// Use <see cref="RemoteBrandingServer"/> for full featured branding
    /// </summary>
    public class RemoteBrandingPortableServer : RemoteBase, IBrandingServer<Guid>, IFlowServerGateway
    {
        /// <summary>
        /// Passes the channel, serializer and diagnostic settings straight to RemoteBase, which
        /// supplies the RemoteChannel, Get and DeserializeResponse members used below.
        /// </summary>
        public RemoteBrandingPortableServer(IRemoteChannel remoteChannel, ISerializer serializer, IDiagnosticConfiguration diagnosticConfiguration)
            : base(remoteChannel, serializer, diagnosticConfiguration)
        {
        }

        public Task<FlowServerResponse<List<SharedTheme>>> GetThemes(Guid sitting)
        {
            throw new NotImplementedException("Use RemoteBrandingServer");
        }

        public Task<FlowServerResponse<bool?>> SaveTheme(Guid sitting, SharedTheme sharedTheme)
        {
            throw new NotImplementedException("Use RemoteBrandingServer");
        }

        public Task<FlowServerResponse<bool?>> DeleteTheme(Guid sitting, Guid identifier)
        {
            throw new NotImplementedException("Use RemoteBrandingServer");
        }

        public Task<FlowServerResponse<bool?>> ActivateTheme(Guid sitting, Guid identifier)
        {
            throw new NotImplementedException("Use RemoteBrandingServer");
        }

        public Task<FlowServerResponse<SharedTheme>> GetActiveTheme(Guid sitting)
        {
            // The sitting is sent as the text made by ToShortGuid, because the parameter map holds
            // only strings.
            var getParameters = new Dictionary<string, string>
                                {
                                    { "SITTING_KEY", sitting.ToShortGuid() }
                                };
                            
            return Get<SharedTheme>("BrandingGetActiveTheme", getParameters);
        }

        public Task<FlowServerResponse<bool?>> SaveLogo(Guid sitting, SharedLogo sharedLogo)
        {
            throw new NotImplementedException("Use RemoteBrandingServer");
        }

        public Task<FlowServerResponse<SharedLogo>> GetLogo(Guid sitting)
        {
            throw new NotImplementedException("Use RemoteBrandingServer");
        }

        /// <summary>
        /// The stream can only be used inside streamIoOperation, because the response is disposed
        /// when the using block ends. The callback must finish reading before it returns.
        /// </summary>
        public async Task<FlowServerResponse<bool?>> GetLogoContent(Action<Stream> streamIoOperation)
        {
            var getParameters = new Dictionary<string, string> ();

            using (var response = await RemoteChannel.Get("BrandingGetLogoContent", getParameters))
			{
				// A failure reported in the body becomes the typed error response and never
				// reaches the callback.
				if (response.FailureInResponseBody)
					return DeserializeResponse<FlowServerResponse<bool?>>(response);

				// An empty body means there is no logo, so streamIoOperation is not called. The
				// false is returned through the implicit conversion from bool to the response
				// type.
				if (response.ResponseBody.Length == 0)
					return false; // no logo here

				streamIoOperation(response.ResponseBody);

				return true; // ok
			}
        }

        public Task<FlowServerResponse<bool?>> DeleteLogo(Guid flowSessionSittingKey, Guid identifier)
        {
            throw new NotImplementedException("Use RemoteBrandingServer");
        }
    }
}
