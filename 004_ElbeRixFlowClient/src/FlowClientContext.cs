/*
 * Holds the services and device settings a Flow client runs with. These are the channel provider,
 * storages, packing formatter, writer and resolvers, language, device identity, client type and
 * size, connectivity, and the external-credential encryption policy. The two shorter constructors
 * chain to the full one, which fills in defaults for missing connectivity and previous-address
 * providers. The context also builds packing contexts and unpacks stored text with itself and a
 * caller-given context pushed.
 */
using System.IO;
using System.Text;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client
{
	public class FlowClientContext : IClientKit, IPackingKit
	{
		public FlowClientContext(
			IRemoteChannelProvider channelProvider,
			IPersistentStorage workflowStorage,
			IPersistentStorage sessionStorage,
			IIconStorage iconStorage,
			Formatter formatter,
			Writer writer,
			IUnpackingTypeResolver typeResolver,
			string languageCode,
			string deviceId,
			string deviceName,
			SharedClientType clientType,
			SharedClientSize clientSize,
			bool offlineCapable,
		    ITypeConverterResolver typeConverterResolver,
            IConnectivityStatusProvider connectivityStatusProvider,
            IPreviousServerAddressStorage previousServerAddressStorage,
            EncryptExternalCredential encryptExternalCredential)
		{
			this.ChannelProvider = channelProvider;
			this.WorkflowStorage = workflowStorage;
			this.SessionStorage = sessionStorage;
		    this.IconStorage = iconStorage;
			// A null languageCode throws here through ToLower.
			this.LanguageCode = languageCode.ToLower();
			this.DeviceId = deviceId;
			this.DeviceName = deviceName;
			this.ClientType = clientType;
			this.ClientSize = clientSize;

			this.Writer = writer;
			this.Formatter = formatter;
			this.TypeResolver = typeResolver;
			this.IsOfflineCapable = offlineCapable;
		    // Null falls back to a default provider, so ConnectivityStatusProvider is never null
		    // after construction.
		    this.ConnectivityStatusProvider = connectivityStatusProvider ?? new DefaultConnectivityStatusProvider();
		    // Null falls back to a no-op storage.
		    this.PreviousServerAddressStorage = previousServerAddressStorage ?? new NullPreviousAddressStorage();
            this.TypeConverterResolver = typeConverterResolver;

		    // The enum maps to two flags. At most one of them is true, and any other value leaves
		    // both false.
		    this.EnforceEncryptExternalCredentials = encryptExternalCredential == EncryptExternalCredential.Enforce;
		    this.EnforceNotEncryptExternalCredentials = encryptExternalCredential == EncryptExternalCredential.EnforceNotEncrypt;
		}

	    /// <summary>
	    /// Every constructor ends in the one above, which assigns this property, so the
	    /// initializer's instance is replaced.
	    /// </summary>
	    public IPreviousServerAddressStorage PreviousServerAddressStorage { get; } = new NullPreviousAddressStorage();

        /// <summary>
        /// For callers without previous-address storage; a no-op storage is passed on.
        /// </summary>
        public FlowClientContext(
			IRemoteChannelProvider channelProvider,
			IPersistentStorage workflowStorage,
			IPersistentStorage sessionStorage,
			IIconStorage iconStorage,
			Formatter formatter,
			Writer writer,
			IUnpackingTypeResolver typeResolver,
			string languageCode,
			string deviceId,
			string deviceName,
			SharedClientType clientType,
			SharedClientSize clientSize,
			bool offlineCapable,
		    ITypeConverterResolver typeConverterResolver,
            IConnectivityStatusProvider connectivityStatusProvider, 
		    EncryptExternalCredential encryptExternalCredential) : this(channelProvider, workflowStorage, sessionStorage,
		    iconStorage, formatter, writer, typeResolver, languageCode, deviceId, deviceName, clientType, clientSize, offlineCapable,
		    typeConverterResolver, connectivityStatusProvider, new NullPreviousAddressStorage(), encryptExternalCredential)
		{
		    
		}

        /// <summary>
        /// Passes null for connectivity, so the full constructor substitutes the default provider.
        /// </summary>
        public FlowClientContext(
            IRemoteChannelProvider channelProvider,
            IPersistentStorage workflowStorage,
            IPersistentStorage sessionStorage,
            IIconStorage iconStorage,
            Formatter formatter,
            Writer writer,
            IUnpackingTypeResolver typeResolver,
            string languageCode,
            string deviceId,
            string deviceName,
            SharedClientType clientType,
            SharedClientSize clientSize,
            bool offlineCapable,
            ITypeConverterResolver typeConverterResolver,
            EncryptExternalCredential encryptExternalCredential) : this(channelProvider, workflowStorage, sessionStorage, iconStorage, formatter, writer, typeResolver, languageCode, deviceId, deviceName, clientType, clientSize, offlineCapable, typeConverterResolver, null, new NullPreviousAddressStorage(), encryptExternalCredential)
        {
            
        }
		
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
	    /// No constructor sets this, so it stays null until a caller assigns it.
	    /// </summary>
	    public ISQLitePlatform SQLitePlatform { get; set; }
	    /// <summary>
	    /// Settable after construction; CreatePackingContext reads the current value on each call.
	    /// </summary>
	    public ITypeConverterResolver TypeConverterResolver { get; set; }

	    public bool EnforceEncryptExternalCredentials { get; }
	    public bool EnforceNotEncryptExternalCredentials { get; }

	    public PackingContext CreatePackingContext()
		{
			// A new packing context is built on every call from the current formatter, writer and
			// resolvers.
			return new PackingContext(
				this.Formatter, 
				this.Writer, 
				this.TypeResolver, 
				this.TypeConverterResolver);
		}

	    /// <summary>
	    /// Reads what was stored packed or, marked by a leading '@', by the manual type
	    /// converters; the kit and the given context are pushed for the unpacking.
	    /// </summary>
	    public async ValueTask<TUnpacked> ReadAndUnpack<TUnpacked, TContext>(Stream stream, Encoding encoding, TContext context)
		    where TUnpacked : class
		{
			// Disposing the reader also disposes the caller's stream, so the stream cannot be used
			// after this call.
			using (var reader = new StreamReader(stream, encoding))
			{
				return await ReadAndUnpack<TUnpacked, TContext>(await reader.ReadToEndAsync(), context);
			}
		}

	    public async ValueTask<TUnpacked> ReadAndUnpack<TUnpacked, TContext>(string data, TContext context)
		    where TUnpacked : class
		{
			// Runs on a fresh packing context, so pushes from earlier calls do not carry over.
			// This context goes on as IPackingKit first, then the caller's context under TContext.
			return await CreatePackingContext().Push<IPackingKit>(this).Push<TContext>(context).ReadAndUnpackAsync<TUnpacked>(data);
		}
	}
}
