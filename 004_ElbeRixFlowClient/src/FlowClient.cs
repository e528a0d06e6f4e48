/*
 * Connects a client to a Flow server. The constructor builds a remote channel for the server
 * address from the context's channel provider and wraps it in a remote authentication server.
 * MakeContact asks that server for its info and turns the answer, or any exception raised while
 * getting it, into a result-or-failure value. Servers with a higher major/minor version are
 * refused unless the caller allows them. Pack keeps only the address, and the unpacking
 * constructor takes its context from the packing context.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Packed;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Client
{
	public class FlowClient : ICanBePacked, ITypeConvertable
	{
		public FlowClient(string serverAddress, FlowClientContext clientContext)
		{
			this.ClientContext = clientContext;
			this.ServerAddress = serverAddress;
			// CreateRemoteChannel reads both ClientContext and ServerAddress, so the two
			// assignments above must come first. Serializer is already set because field
			// initializers run before the constructor body.
			this.authenticator = new RemoteAuthenticationServer(this.CreateRemoteChannel(), this.Serializer, new NullDiagnosticConfiguration());
		}

		public ISerializer Serializer
		{
			get
			{
				return this.serializer;
			}
		}

        public IAuthenticationServer Authenticator
        {
            get
            {
                return this.authenticator;
            }
        }

        public string LanguageCode
	    {
            // The context lower-cases the code when it is built, so this value is always lower
            // case.
            get { return ClientContext.LanguageCode; }
	    }

		#region Class Methods
        public FlowClientContext ClientContext { get; private set; }
	    public string ServerAddress { get; private set; }

	    /// <summary>
	    /// Host (and port) of the server address, for plain downloads from the server.
	    /// </summary>
	    public string FlowHostname => new Uri(ServerAddress).Authority;

	    /// <summary>
	    /// Set by clients that restore a lost session and retry; others get the original error.
	    /// </summary>
	    public bool HasSessionRecoveryLogic { get; set; }

	    /// <summary>
	    /// Turns a failed plain HTTP reply into the client's own exceptions: an unauthorized reply
	    /// means the sitting is no longer valid.
	    /// </summary>
	    public async Task HandleBadClientResponseGracefully(HttpResponseMessage response)
	    {
		    // An unauthorized reply is reported as a session problem at the InvalidSitting level
		    // rather than as a user message.
		    if (response.StatusCode == HttpStatusCode.Unauthorized)
		    {
			    throw new SessionException(SessionExceptionLevel.InvalidSitting);
		    }

		    // The method throws on every path and never returns normally. The message is the
		    // translated server-error text followed by the numeric status and reason, e.g. "...
		    // (500 Internal Server Error)". The response body becomes the technical info.
		    throw new FlowClientUserMessageException($"{new Translations(this.ClientContext.LanguageCode).ErrorReasonServerError} ({(int)response.StatusCode} {response.ReasonPhrase})")
		    {
			    IsServerFailureError = true,
			    TechnicalInfo = await response.Content.ReadAsStringAsync()
		    };
	    }

	    public IRemoteChannel CreateRemoteChannel()
		{
			// Each call makes a new channel; the constructor uses one of them for the
			// authenticator.
			return ClientContext.ChannelProvider.CreateRemoteChannel(ServerAddress, false);
		}

        private bool IsServerNewerThanMe(SharedServerInfo serverInfo)
        {
            NcAssemblyVersion assemblyVersion = AssemblyUtil.GetAssemblyVersion(this.GetType());
            // Only major and minor are compared. Client 3.4 against server 3.5 gives true, against
            // 3.4 with a later build gives false, and client 4.0 against server 3.9 gives false.
            return (assemblyVersion.Major < serverInfo.NcAssemblyVersion.Major) ||
                   (assemblyVersion.Major == serverInfo.NcAssemblyVersion.Major &&
                   assemblyVersion.Minor < serverInfo.NcAssemblyVersion.Minor);
        }

		public Task<ResultOrFailure<FlowServerContact, FlowServerContactFailure>> MakeContact()
		{
		    // By default a server newer than this client is refused.
		    return this.MakeContact(false);
		}

        public async Task<ResultOrFailure<FlowServerContact, FlowServerContactFailure>> MakeContact(bool allowConnectionToNewerServers)
        {
            try
            {
                FlowServerResponse<SharedServerInfo> result = await this.authenticator.GetServerInfo();

                // The version check runs only on a successful reply; a failed reply takes the
                // failure branch below unchanged.
                if (!allowConnectionToNewerServers && result.IsSuccess && this.IsServerNewerThanMe(result.Result))
                {
                    return
                        new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(
                            FlowServerContactFailure.FromException(new Exception(new Translations(this.ClientContext.LanguageCode).ServerIsTooNew)));
                }

                // A successful contact is returned as a FlowServerContact wrapping this client,
                // converted implicitly to the result type.
                return result.IsFailure
                    ? new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(FlowServerContactFailure.FromServerFailure(result.Failure))
                    : new FlowServerContact(this, result.Result);
            }
            catch (TransportException transportException)
            {
                return
                    new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(FlowServerContactFailure.FromTransportException(transportException));
            }
            catch (JsonReaderException)
            {
                return
                    new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(
                        FlowServerContactFailure.FromException(new Exception("Unexpected response from server address, make sure the entered address is correct")));
            }
            catch (NullReferenceException)
            {
                return
                    new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(
                        FlowServerContactFailure.FromException(new Exception("Unexpected response from server address, make sure the entered address is correct")));
            }
            catch (HttpRequestException httpRequestException)
            {
                // Modeler and Designer clients get a short generic message; other client types get
                // the original HTTP exception as the failure.
                if (this.ClientContext.ClientType == SharedClientType.Modeler || this.ClientContext.ClientType == SharedClientType.Designer)
                {
                    return
                        new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(
                            FlowServerContactFailure.FromException(new Exception("Unable to connect to the server.")));
                }
                
                return new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(FlowServerContactFailure.FromException(httpRequestException));
            }
            catch (Exception ex)
            {
                // Anything else thrown inside the try block is also returned as a failure rather
                // than rethrown.
                return new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(FlowServerContactFailure.FromException(ex));
            }
        }

	    /// <summary>
	    /// Changes this instance in place and returns it. The authenticator built by the
	    /// constructor is dropped, but the context and serializer stay.
	    /// </summary>
	    public FlowClient BypassServer(IAuthenticationServer authentication, string serverAddress)
	    {
	        this.ServerAddress = serverAddress;
            this.authenticator = authentication;
            return this;
	    }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Only the address is packed. After unpacking, the client gets a fresh authenticator
            // for that address, so one set by BypassServer is not kept, and
            // HasSessionRecoveryLogic is back to false.
            return new PackedFlowClient
            {
                ServerAddress = this.ServerAddress
            };
        }

        /// <summary>
        /// A FlowClientContext must already be on the packing context for Peek to supply the client
        /// context.
        /// </summary>
        public FlowClient(PackedFlowClient packed, PackingContext packingContext) 
            : this(packed.ServerAddress, packingContext.Peek<FlowClientContext>())
        {
        }

	    /// <summary>
	    /// Set by the constructor and replaced by BypassServer.
	    /// </summary>
	    private IAuthenticationServer authenticator;
        #endregion

		#region Private Implementation

        private readonly JsonDotNetSerializer serializer = new JsonDotNetSerializer();
		#endregion
	}
}
