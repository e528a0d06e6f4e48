/*
 * Holds the device, language, storage, channel and serialization settings that a FlowClient and
 * its workflows use, set once in the constructor and read-only afterwards. It also works as a
 * packing kit: the stored formatter, writer and type resolver are combined into new packing
 * contexts. A missing connectivity provider falls back to DefaultConnectivityStatusProvider.
 * SQLitePlatform is the only member that can be changed after construction.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Communication;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Storage;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client
{
    public class FlowClientContext : IClientKit,IPackingKit {
		
		public FlowClientContext(IRemoteChannelProvider channelProvider, IPersistentStorage workflowStorage, IPersistentStorage sessionStorage,
            IIconStorage iconStorage, Formatter formatter, Writer writer, IUnpackingTypeResolver typeResolver, string languageCode, string deviceId,
            string deviceName, SharedClientType clientType, SharedClientSize clientSize, bool offlineCapable, IConnectivityStatusProvider connectivityStatusProvider)
		{
		    ChannelProvider = channelProvider;
			WorkflowStorage = workflowStorage;
			SessionStorage = sessionStorage;
            IconStorage = iconStorage;
			// Stored in lower case, so LanguageCode comparisons see e.g. "DE" as "de"; a null code
			// throws NullReferenceException here.
			LanguageCode = languageCode.ToLower();
			DeviceId = deviceId;
			DeviceName = deviceName;
			ClientType = clientType;
			ClientSize = clientSize;

			Writer = writer;
            Formatter = formatter;

            TypeResolver = typeResolver;
            IsOfflineCapable = offlineCapable;

            // With null, the client always counts as online, unmetered and allowed to update
            // automatically.
            ConnectivityStatusProvider = connectivityStatusProvider ?? new DefaultConnectivityStatusProvider();
		}


        /// <summary>
        /// Delegates with a null provider, so contexts built this way get the default connectivity
        /// behavior.
        /// </summary>
        public FlowClientContext(IRemoteChannelProvider channelProvider, IPersistentStorage workflowStorage, IPersistentStorage sessionStorage,
            IIconStorage iconStorage, Formatter formatter, Writer writer, IUnpackingTypeResolver typeResolver, string languageCode, string deviceId,
            string deviceName, SharedClientType clientType, SharedClientSize clientSize, bool offlineCapable)
            : this(channelProvider, workflowStorage, sessionStorage, iconStorage, formatter, writer, typeResolver, languageCode, deviceId,
            deviceName, clientType, clientSize, offlineCapable, null)
        {
        }

		#region IClientKit Members
		public string LanguageCode { get; private set; }
        public string DeviceId { get; private set; }
        public string DeviceName { get; private set; }
        public SharedClientType ClientType { get; private set; }
        public SharedClientSize ClientSize { get; private set; }
        public IRemoteChannelProvider ChannelProvider { get; private set; }
        public IPersistentStorage WorkflowStorage { get; private set; }
        public IPersistentStorage SessionStorage { get; private set; }
        public IIconStorage IconStorage { get; private set; }
        public Formatter Formatter { get; private set; }
        public Writer Writer { get; private set; }
        public IUnpackingTypeResolver TypeResolver { get; private set; }
        public bool IsOfflineCapable { get; private set; }
        public IConnectivityStatusProvider ConnectivityStatusProvider { get; private set; }
        /// <summary>
        /// Publicly settable and not set by either constructor, so it stays null until assigned.
        /// </summary>
        public ISQLitePlatform SQLitePlatform { get; set; }
        #endregion
        #region IPackingKit Members
        /// <summary>
        /// Each call builds a new PackingContext from the same formatter, writer and type resolver.
        /// </summary>
        public PackingContext CreatePackingContext() {
            return new PackingContext(Formatter, Writer, TypeResolver);
        }
		#endregion
	}
}
