/*
 * Fetches the preferences file from one fixed address with a GET, adds an authentication header
 * when the provider has one, and lets an optional callback adjust the request before it is sent.
 * The reply is sorted into three failures and one success: 404 means nothing found, any other
 * non-success status or any exception means the download failed, and text the parse function
 * rejects means parsing failed. Otherwise the parsed result comes back together with the file's
 * last-modified time.
 */
using System.Net;
using System.Net.Http.Headers;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    /// <summary>
    /// Downloads the preferences file the server hands out to its clients and parses it; a missing
    /// file, a failed request and an unreadable file are told apart.
    /// </summary>
    public class HttpPreferencesDownloader : IPreferencesDownloader
    {
        private readonly string _address;
        private readonly HttpClient _client;
        private readonly Func<string, DateTimeOffset, IMaybe<PreferencesDownloadResult>> _parse;
        private readonly IHttpAuthenticationProvider _authenticationProvider;
        private readonly IExceptionCaughtLogger _logger;
        /// <summary>
        /// Optional; null leaves the request as built.
        /// </summary>
        private readonly Action<HttpRequestMessage> _setRequestOptions;

        public HttpPreferencesDownloader(string address, HttpClient client,
            Func<string, DateTimeOffset, IMaybe<PreferencesDownloadResult>> parse,
            IHttpAuthenticationProvider authenticationProvider, IExceptionCaughtLogger logger,
            Action<HttpRequestMessage> setRequestOptions = null)
        {
            _address = address;
            _client = client;
            _parse = parse;
            _authenticationProvider = authenticationProvider;
            _logger = logger;
            _setRequestOptions = setRequestOptions;
        }

        public async Task<Either<PreferencesDownloadResult, PreferencesDownloadFailure>> Download()
        {
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Get, _address);
                // Bearer credentials become "Bearer <token>"; basic ones become "Basic " followed
                // by the Base64 of the UTF-8 bytes of "user:pass", so user "a" with pass "b"
                // encodes "a:b". Without any authentication, no header is set.
                _authenticationProvider.GetAuthentication().IfSome(authentication => authentication.Switch(
                    bearer => request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer.Token),
                    basic => request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                        Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(basic.User + ":" + basic.Pass)))));
                // Runs after authentication, so it sees, and can replace, the header just set.
                _setRequestOptions?.Invoke(request);
                using var response = await _client.SendAsync(request);
                // Checked before the general success test because 404 is also a non-success status
                // and must map to NothingFound rather than DownloadFailed.
                if (response.StatusCode == HttpStatusCode.NotFound)
                    return new Either<PreferencesDownloadResult, PreferencesDownloadFailure>(PreferencesDownloadFailure.NothingFound);
                if (!response.IsSuccessStatusCode)
                    return new Either<PreferencesDownloadResult, PreferencesDownloadFailure>(PreferencesDownloadFailure.DownloadFailed);

                var data = await response.Content.ReadAsStringAsync();
                // Falls back to the current time when the server sends no Last-Modified header.
                var lastModified = response.Content.Headers.LastModified ?? DateTimeOffset.Now;
                // The parse function returns an optional result; empty turns into ParsingFailed.
                // An exception thrown by the parser lands in the catch below and is reported as
                // DownloadFailed instead.
                return _parse(data, lastModified).Match(
                    result => new Either<PreferencesDownloadResult, PreferencesDownloadFailure>(result),
                    () => new Either<PreferencesDownloadResult, PreferencesDownloadFailure>(PreferencesDownloadFailure.ParsingFailed));
            }
            catch (Exception e)
            {
                // Every exception, including timeouts and cancellation from the client, is logged
                // and reported as DownloadFailed rather than rethrown.
                _logger.Caught(e);
                return new Either<PreferencesDownloadResult, PreferencesDownloadFailure>(PreferencesDownloadFailure.DownloadFailed);
            }
        }
    }
}
