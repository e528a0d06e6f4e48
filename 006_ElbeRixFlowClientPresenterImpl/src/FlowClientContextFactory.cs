/*
 * Builds a FlowClientContext from device settings and platform services that are fixed at
 * construction.
 */
using System;
using System.Reflection;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Runtime.TypeConverters;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization.Reflection;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using SharedClientSize = ElbeRix.Flow.Communication.DC.SharedClientSize;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    /***
     * Create a client context, the context represents the app instance and provides the basic services,
     * the most important is the serialization services which is used for all server communication
     * Persisting client state
     * Runtime sittings storage
     */
    public class FlowClientContextFactory : IFlowClientContextFactory
    {
        private readonly string _storageRootPath;
        private readonly string _defaultLanguageCode;
        private readonly string _deviceId;
        private readonly string _deviceName;
        private readonly DeviceKind _deviceKind;
        private readonly IRemoteChannelProvider _remoteChannelProvider;
        private readonly IOnlinenessStatusProvider _onlinenessStatusProvider;
        private readonly IPreferences _preferences;
        private readonly IPreferencesStore _preferencesStore;
        private readonly Func<String, IPersistentStorage> _rootStorageFactory;
        private readonly ISQLitePlatform _sqlitePlatform;
        private readonly EncryptExternalCredential _encryptExternalCredential;
        private readonly bool _isLargeDevice;

        // ReSharper disable once TooManyDependencies
        public FlowClientContextFactory(
            string storageRootPath,
            string defaultLanguageCode,
            string deviceId,
            string deviceName,
            DeviceKind deviceKind,
            bool isLargeDevice,
            IRemoteChannelProvider remoteChannelProvider,
            IOnlinenessStatusProvider onlinenessStatusProvider,
            IPreferences preferences,
            IPreferencesStore preferencesStore,
            Func<String, IPersistentStorage> rootStorageFactory,
            ISQLitePlatform sqlitePlatform,
            EncryptExternalCredential encryptExternalCredential
        )
        {
            _storageRootPath = storageRootPath;
            _defaultLanguageCode = defaultLanguageCode;
            _deviceId = deviceId;
            _deviceName = deviceName;
            _deviceKind = deviceKind;
            _remoteChannelProvider = remoteChannelProvider;
            _onlinenessStatusProvider = onlinenessStatusProvider;
            _preferences = preferences;
            _preferencesStore = preferencesStore;
            _rootStorageFactory = rootStorageFactory;
            _sqlitePlatform = sqlitePlatform;
            _encryptExternalCredential = encryptExternalCredential;
            _isLargeDevice = isLargeDevice;
        }

        /// <summary>
        /// Each call asks the factory for the root storage again. Workflows live in an indexed
        /// container under one subsector and sessions under another. A null fastSerializer is
        /// passed straight to the JSON writer.
        /// </summary>
        public FlowClientContext CreateContext(IFastSerializer fastSerializer = null)
        {
            var rootStorage = _rootStorageFactory(_storageRootPath);

            return new FlowClientContext(
                _remoteChannelProvider,
                rootStorage.Subsector("workflows").ToIndexedContainer(),
                rootStorage.Subsector("sessions"),
                new NullIconStorage(),
                new ReflectionFormatter(
                    typeof(Workflow).GetTypeInfo().Assembly,
                    typeof(FlowClient).GetTypeInfo().Assembly,
                    typeof(Runtime.RuntimeSession).GetTypeInfo().Assembly),

                new JsonDotNetWriter(fastSerializer),

                ReflectionTypeResolver.Instance,
                _defaultLanguageCode,
                _deviceId,
                _deviceName,
                ToSharedClientType(_deviceKind),
                _isLargeDevice ? SharedClientSize.Large : SharedClientSize.Regular,
                true,
                FlowClientRuntimeContextTypeConverters.DefaultResolver,
                new ConnectivityStatusProvider(_onlinenessStatusProvider, _preferences),
                new PreferencesPreviousAddressStorage(_preferencesStore),
                _encryptExternalCredential)
            {
                // Set after construction through the object initializer, because the constructor
                // has no parameter for it.
                SQLitePlatform = _sqlitePlatform
            };
        }

        /// <summary>
        /// Only Android, Ios and Web are mapped. Any other DeviceKind throws
        /// ArgumentOutOfRangeException, so creating a context fails for such a device.
        /// </summary>
        private static SharedClientType ToSharedClientType(DeviceKind deviceKind)
            => deviceKind switch
            {
                DeviceKind.Android => SharedClientType.Android,
                DeviceKind.Ios => SharedClientType.Ios,
                DeviceKind.Web => SharedClientType.Web,
                _ => throw new ArgumentOutOfRangeException(nameof(deviceKind))
            };
    }
}
