/*
 * Supplies remote channel providers whose channels talk HTTP through an HttpClient factory. The
 * constructor picks the factory once, based on the Android API level. Each provider keeps that
 * factory and the OpenID token service, and hands both to every AndroidHttpRemoteChannel it
 * creates for a server address.
 */
using System;
using System.Net.Http;
using Android.OS;
using ModernHttpClient;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using ElbeRix.Framework.Communication;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class AndroidRemoteChannelProviderProviderService : IRemoteChannelProviderProviderService
    {
        private Func<HttpClient> httpClientProvider;

        public AndroidRemoteChannelProviderProviderService()
        {
            // From API level 21 the default HttpClient handler is used; older versions use
            // ModernHttpClient's NativeMessageHandler.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                // The factory creates a new HttpClient on each call.
                this.httpClientProvider = () => new HttpClient();
            }
            else
            {
                this.httpClientProvider = () => new HttpClient(new NativeMessageHandler());
            }
        }

        public IRemoteChannelProvider CreateRemoteChannelProvider(IOpenIdTokenService openIdTokenService)
        {
            return new RemoteChannelProvider(this.httpClientProvider, openIdTokenService);
        }

        /// <summary>
        /// Holds no state beyond the factory and token service, so every channel it creates shares
        /// them.
        /// </summary>
        public class RemoteChannelProvider : IRemoteChannelProvider
        {
            private Func<HttpClient> httpClientProvider;
            private IOpenIdTokenService openIdTokenService;
            public RemoteChannelProvider(Func<HttpClient> httpClientProvider, IOpenIdTokenService openIdTokenService)
            {
                this.httpClientProvider = httpClientProvider;
                this.openIdTokenService = openIdTokenService;
            }

            public IRemoteChannel CreateRemoteChannel(string serverAddress)
            {
                return new AndroidHttpRemoteChannel(serverAddress, httpClientProvider, openIdTokenService);
            }
        }
    }
}
