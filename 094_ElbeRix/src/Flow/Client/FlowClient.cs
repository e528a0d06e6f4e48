/*
 * Client-side entry point for one server address. It asks the remote authentication server for
 * server info, checks the server's framework version against its own, and wraps either a
 * FlowServerContact or a FlowServerContactFailure. Transport errors and other exceptions are
 * caught and returned as failures instead of being thrown. For packing, only the server address is
 * stored; on unpacking, the FlowClientContext is taken from the packing context and a new remote
 * authenticator is built.
 */
using System.Xml.Linq;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework;
using ElbeRix.Framework.Communication;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Packed;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Strings;
using System;

namespace ElbeRix.Flow.Client
{
    public class FlowClient : ICanBePacked
    {
        public enum ServerContactStatus
        {
            Ok = 0,
            NetworkFailure,
            ServerFailure
        }


        #region Privates
        private readonly JsonDotNetSerializer serializer = new JsonDotNetSerializer();
        private IAuthenticationServer authenticator;

        #endregion
        #region construction
        public FlowClient(string serverAddress, FlowClientContext clientContext)
		{
			ClientContext = clientContext;
            ServerAddress = serverAddress;
		    // Must come after ServerAddress and ClientContext are set, because CreateRemoteChannel
		    // reads both to build the channel.
		    authenticator = new RemoteAuthenticationServer(CreateRemoteChannel(), Serializer);
		}

        #endregion
        public ISerializer Serializer
        {
            get { return serializer; }
        }
        public IAuthenticationServer Authenticator
        {
            get { return authenticator; }
        }
		public string LanguageCode
		{
            get { return ClientContext.LanguageCode; }
		}
		public FlowClientContext ClientContext { get; private set; }
		public string ServerAddress { get; private set; }

		#region CreateServer

		public IRemoteChannel CreateRemoteChannel() {
            return ClientContext.ChannelProvider.CreateRemoteChannel(ServerAddress);
        }

        /// <summary>
        /// Only major and minor are compared. With client 3.4, server 3.5 or 4.0 count as newer;
        /// server 3.4 with any other parts, or 2.9, do not.
        /// </summary>
        private bool IsServerNewerThanMe(SharedServerInfo serverInfo) {
            NcAssemblyVersion myVersion = AssemblyUtil.FrameworkAssemblyVersion;
            return myVersion.Major < serverInfo.NcAssemblyVersion.Major ||
                   (myVersion.Major == serverInfo.NcAssemblyVersion.Major &&
                    myVersion.Minor < serverInfo.NcAssemblyVersion.Minor);
        }

        public ResultOrFailure<FlowServerContact, FlowServerContactFailure> MakeContact() {
            return MakeContact(false);
        }

        /// <summary>
        /// Every exception thrown here, including one from the version check, comes back as a
        /// failure result; TransportException is caught first so it maps through
        /// FromTransportException.
        /// </summary>
        public ResultOrFailure<FlowServerContact, FlowServerContactFailure> MakeContact(bool allowConnectionToNewerServers) {
            try {
                FlowServerResponse<SharedServerInfo> response = Authenticator.GetServerInfo();
                // check build against client build
                if (!allowConnectionToNewerServers && response.IsSuccess && IsServerNewerThanMe(response.Result)) {
                    // The "server is too new" text comes from the translations XML the server just
                    // sent, read in the client's language code, so the message uses the server's
                    // wording.
                    return
                        new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(
                            FlowServerContactFailure.FromException(new Exception(new Translations(XDocument.Parse(response.Result.TranslationsXml), ClientContext.LanguageCode).ServerIsTooNew)));
                }
                return response.IsFailure
                    ? new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(FlowServerContactFailure.FromServerFailure(response.Failure))
                    : new FlowServerContact(this, response.Result);
            } catch (TransportException e) {
                return new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(FlowServerContactFailure.FromTransportException(e));
            } catch (Exception e) {
                return new ResultOrFailure<FlowServerContact, FlowServerContactFailure>(FlowServerContactFailure.FromException(e));
            }
        }
        /// <summary>
        /// Changes this instance in place and returns it for chaining; later MakeContact calls use
        /// the given authenticator.
        /// </summary>
        public FlowClient BypassServer(IAuthenticationServer authentication, string serverAddress) {
            ServerAddress = serverAddress;
            authenticator = authentication;
            return this;
        }
		#endregion

        #region ICanBePacked Members

        /// <summary>
        /// Only ServerAddress is saved; an authenticator set by BypassServer is not, so an unpacked
        /// client talks to a fresh RemoteAuthenticationServer.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext) {
            return new PackedFlowClient { ServerAddress = ServerAddress };
		} 

        #endregion
        #region construction 2
        /// <summary>
        /// The packing context must hold a FlowClientContext on top, since Peek supplies the
        /// context that the main constructor needs.
        /// </summary>
        public FlowClient(PackedFlowClient packed, PackingContext packingContext)
			: this(packed.ServerAddress, packingContext.Peek<FlowClientContext>()) {
		}
		#endregion
	}
}
