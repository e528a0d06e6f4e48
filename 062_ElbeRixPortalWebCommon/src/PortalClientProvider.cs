/*
 * Builds a FlowClient for the web portal on each call, pairing per-client storage with shared
 * serialization helpers. GetFlowClient first picks the persistent store: an InMemoryStorage when
 * no user is given or CommonWebConfiguration disables persistent storage, otherwise one created by
 * PersistentStorageFactory from the injected dependencies. It then wraps that store, a second
 * fresh in-memory cache, and the static reflection formatter and JSON writer in a
 * FlowClientContext marked as a large Portal client. The formatter and writer are built once, when
 * the class is first used, and are shared by every client this provider returns.
 */
using System.IO;
using System.Web;
using System.Web.Configuration;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Storage;
using System.Reflection;

using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using System.IO.IsolatedStorage;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization.Reflection;
using ElbeRix.Framework.Storage;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.TypeConverters;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Portal.Web.Common
{
    //Класс провайдера FlowClient реализует интерфейс IFlowClientProvider
    public class PortalClientProvider : IFlowClientProvider
    {
        /// <summary>
        /// These three dependencies are read only when a named user gets factory-made persistent
        /// storage; the in-memory branch never touches them.
        /// </summary>
        private readonly IWebContextProvider webContextProvider;
        private readonly IConfigurationManager configurationManager;
        private readonly INcLogger logger;

        public PortalClientProvider(IWebContextProvider webContextProvider, IConfigurationManager configurationManager, INcLogger logger)
        {
            this.webContextProvider = webContextProvider;
            this.configurationManager = configurationManager;
            this.logger = logger;
        }

        //Получение сформированного по заданному конфигурационному файлу экземпляра FlowClient
        public FlowClient GetFlowClient(HttpContext context, string language, string deviceId, string user = null)
        {
            IPersistentStorage mypersistentStorage;

            // Either test alone forces memory storage: a null or empty user, or the setting turned
            // off, means nothing is kept beyond this client.
            if (string.IsNullOrEmpty(user) || !CommonWebConfiguration.PersistentStorageEnabled)
            {
                // This store belongs to the new FlowClient alone, so state written through an
                // earlier call's client is not visible here.
                mypersistentStorage = new InMemoryStorage();
            }
            else
            {
                mypersistentStorage = PersistentStorageFactory.Create(context, user, webContextProvider, configurationManager, logger, true);
            }

            // The server address comes from the flowServerAddress app setting;
            // NameValueCollection.Get yields null when that key is absent.
            return new FlowClient(
                WebConfigurationManager.AppSettings.Get("flowServerAddress"),
                new FlowClientContext(
                    new WebChannelProvider(),
                    new InMemoryStorage(), //для кэширования значений астернов (не сериализуемых)
                    mypersistentStorage,
                    new NullIconStorage(),
                    ReflectionFormatterInstance,
                    JsonDotNetWriterInstance,
                    ReflectionTypeResolver.Instance,
                    language,
                    deviceId, 
                    "Portal", 
                    SharedClientType.Portal, 
                    SharedClientSize.Large, 
                    false,
                    FlowClientRuntimeContextTypeConverters.DefaultResolver,
                    CommonWebConfiguration.ExternalSystemCredentialsEncMethod));
        }

        //Инстанс форматтера
        private static readonly ReflectionFormatter ReflectionFormatterInstance = new ReflectionFormatter(new[]
        {
            typeof(Workflow).GetTypeInfo().Assembly, //ElbeRix.Flow.Engine
            typeof(FlowClient).GetTypeInfo().Assembly, //ElbeRix.Flow.Client
            typeof(RuntimeSession).GetTypeInfo().Assembly, //ElbeRix.Flow.Client.Runtime
        });
        //Инстанс Json-сериалайзера
        private static readonly JsonDotNetWriter JsonDotNetWriterInstance = new JsonDotNetWriter(null);
    }
}
