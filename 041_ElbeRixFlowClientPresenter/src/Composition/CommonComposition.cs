/*
 * Builds a preferences updater for one server. It wires an HTTP downloader for that server's
 * preferences XML into a PreferencesUpdater, which also gets the key collection, the store, the
 * external scanner, the locked-preferences writer and the server address.
 */
using System;
using System.Net.Http;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Presenter.Composition
{
    public static class CommonComposition
    {
        public static IPreferencesUpdater CreatePreferencesUpdater(
            IPreferenceKeyCollection keyCollection,
            IPreferencesStore preferencesStore,
            IExternalScanner externalScanner,
            ILockedPreferencesWriter lockedPreferencesWriter,
            string serverAddress,
            IHttpAuthenticationProvider authenticationProvider,
            IExceptionCaughtLogger exceptionCaughtLogger,
            Action<HttpRequestMessage> setRequestOptions = null)
        {
            // TrimEnd removes every trailing slash before the fixed path is appended, so an
            // address ending in "/" or "//" gives the same URL as one with no slash. A new
            // HttpClient is created on each call, and setRequestOptions is passed through even
            // when it is null.
            var httpPreferencesDownloader = new HttpPreferencesDownloader(
                serverAddress.TrimEnd('/') + "/ClientPreferences/Preferences.xml",
                new HttpClient(),
                XmlFilePreferences.TryParse,
                authenticationProvider,
                exceptionCaughtLogger,
                setRequestOptions);
            // The updater receives serverAddress as given, not the trimmed URL built for the
            // downloader.
            return new PreferencesUpdater(
                httpPreferencesDownloader,
                keyCollection,
                preferencesStore,
                externalScanner,
                serverAddress,
                lockedPreferencesWriter);
        }
    }
}
