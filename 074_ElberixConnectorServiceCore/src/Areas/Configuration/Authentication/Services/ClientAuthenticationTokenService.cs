/*
 * Fetches OAuth2 access tokens for client credentials and password authentications and caches them
 * in memory, one entry per authentication and override pair. GetAccessToken returns a cached token
 * while it has more than a minute left. Otherwise it posts a form to the token URL, parses the
 * JSON reply into a Token with an absolute expiry and stores it. One semaphore serializes all
 * fetches, and a second check inside it lets callers that queued for the same key reuse the first
 * result. Configuration update and delete events, and InvalidateAccessToken, clear cached entries
 * by key prefix.
 */
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Configuration.Authentication.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Events;
using Elberix.Connector.Service.Core.Areas.Configuration.Exceptions;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Authentication;
using Elberix.Connector.Runtime.Services;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.Services;

public class ClientAuthenticationTokenService : IClientAuthenticationTokenService
{
    private readonly IHttpClientFactory clientFactory;
    private readonly IEnvironmentService environmentService;
    private readonly ILogger<ClientAuthenticationTokenService> logger;
    /// <summary>
    /// There is one permit for all keys, so fetches for different authentications also wait on each
    /// other.
    /// </summary>
    private readonly SemaphoreSlim tokenSemaphoreSlim = new(1);

    /// <summary>
    /// Keys are "{ParentId}_{Id}" followed by the override lengths, username and password, so each
    /// override pair gets its own cached token.
    /// </summary>
    private readonly ConcurrentDictionary<string, Token> internalStore = new();

    public ClientAuthenticationTokenService(IHttpClientFactory clientFactory, IEventAggregator eventAggregator, IEnvironmentService environmentService, ILogger<ClientAuthenticationTokenService> logger)
    {
        this.clientFactory = clientFactory;
        this.environmentService = environmentService;
        this.logger = logger;
        
        // Subscribing in the constructor ties cache eviction to configuration events for the whole
        // life of the service.
        eventAggregator.GetEvent<ConfigurationUpdatedEvent>().Subscribe(ConfigurationUpdated, ThreadOption.UIThread);
        eventAggregator.GetEvent<ConfigurationDeletedEvent>().Subscribe(ConfigurationDeleted, ThreadOption.UIThread);
    }

    /// <summary>
    /// Drops every cached token whose key starts with the configuration's Id string. Because keys
    /// begin with ParentId, this clears all entries, including override variants, for
    /// authentications whose ParentId equals that Id.
    /// </summary>
    private void ConfigurationDeleted(ConnectorConfigurationSlim connectorConfigurationSlim)
    {
        var keysToRemove = internalStore.Keys.Where(k => k.StartsWith(connectorConfigurationSlim.Id.ToString()));
        foreach (var key in keysToRemove)
        {
            if (!internalStore.TryRemove(key, out _))
            {
                logger.LogWarning("Failed to remove stored access token for configuration: '{ConfigurationId}'", connectorConfigurationSlim.Id);
            }
        }
    }

    /// <summary>
    /// Uses the same prefix removal as ConfigurationDeleted, so a changed configuration gets fresh
    /// tokens on its next request.
    /// </summary>
    private void ConfigurationUpdated(ConnectorConfigurationSlim connectorConfigurationSlim)
    {
        var keysToRemove = internalStore.Keys.Where(k => k.StartsWith(connectorConfigurationSlim.Id.ToString()));
        foreach (var key in keysToRemove)
        {
            if (!internalStore.TryRemove(key, out _))
            {
                logger.LogWarning("Failed to remove stored access token for configuration: '{ConfigurationId}'", connectorConfigurationSlim.Id);
            }
        }
    }

    public Task<Token> GetAccessToken(IClientAuthentication authentication, CancellationToken cancellationToken) => GetAccessToken(authentication, false, cancellationToken);

    public Task<Token> GetAccessToken(IClientAuthentication authentication, bool forceNewToken, CancellationToken cancellationToken) => GetAccessToken(authentication, forceNewToken, null, null, cancellationToken);

    public async Task<Token> GetAccessToken(IClientAuthentication authentication, bool forceNewToken, string? overrideUsername, string? overridePassword, CancellationToken cancellationToken)
    {
        // Example: ParentId "a1", Id "b2", override user "u", password "p" gives "a1_b2_1:1:up"; with
        // no overrides the key is "a1_b2_::".
        var tokenIdentifier = authentication.ParentId.ToString() + "_" + authentication.Id + "_" + overrideUsername?.Length + ":" + overridePassword?.Length + ":" + overrideUsername + overridePassword;

        // This check outside the semaphore lets cached tokens skip the lock; only a miss or a
        // forced refresh takes the fetch path.
        if (forceNewToken || !internalStore.ContainsKey(tokenIdentifier))
        {
            await tokenSemaphoreSlim.WaitAsync(cancellationToken);
            try
            {
                // Checks again under the semaphore, because another caller may have stored this
                // key while this one waited. A forced request skips this check and always fetches.
                if (!forceNewToken && internalStore.TryGetValue(tokenIdentifier, out var storedToken))
                {
                    return storedToken;
                }

                var client = clientFactory.CreateClient("token");

                HttpContent httpContent;

                switch (authentication)
                {
                    case ClientCredentials credentials:
                        client.BaseAddress = new Uri(credentials.AccessTokenUrl);
                        httpContent = credentials.ToFormUrlEncodedContent();
                        break;
                    
                    case PasswordCredentials credentials:
                        client.BaseAddress = new Uri(credentials.AccessTokenUrl);
                        httpContent = credentials.ToFormUrlEncodedContent(overrideUsername, overridePassword);
                        break;
                    
                    // Only ClientCredentials and PasswordCredentials can be exchanged for a token
                    // here; any other authentication type throws.
                    default:
                        throw new GenericConfigurationException("Invalid auth");
                }

                // Posting to an empty relative URI sends the request to BaseAddress, which is the
                // token URL. A non-success status throws before anything is cached.
                var response = await client.PostAsync("", httpContent, cancellationToken);
                response.EnsureSuccessStatusCode();
                var s = await response.Content.ReadAsStringAsync(cancellationToken);
                var tokenResponse = JsonSerializer.Deserialize<TokenResponse>(s, new JsonSerializerOptions {AllowTrailingCommas = true, PropertyNameCaseInsensitive = true});
                // TryAdd does not overwrite an existing key, so the old entry is removed first.
                // Without this, a forced refresh would return the new token while the store kept
                // the stale one.
                if (internalStore.ContainsKey(tokenIdentifier))
                {
                    internalStore.TryRemove(tokenIdentifier, out var token);
                }

                // expires_in counts seconds from now; for example, 3600 read at time t gives an
                // expiration of t plus one hour by the service's clock.
                var returnToken = new Token(tokenResponse.AccessToken, tokenResponse.TokenType, environmentService.DateTimeService.UtcNow.AddSeconds(tokenResponse.ExpiresIn));
                internalStore.TryAdd(tokenIdentifier, returnToken);
                return returnToken;
            }
            finally
            {
                tokenSemaphoreSlim.Release();
            }
        }

        if (internalStore.TryGetValue(tokenIdentifier, out var cachedToken))
        {
            // Refreshes one minute early. With an expiration of t+3600s, from t+3540s onward the
            // expiration is below now plus 60s, so a new fetch is forced rather than handing out a
            // token about to lapse.
            if (cachedToken.Expiration < environmentService.DateTimeService.UtcNow.Add(TimeSpan.FromMinutes(1)))
            {
                return await GetAccessToken(authentication, true, overrideUsername, overridePassword, cancellationToken);
            }

            return cachedToken;
        }

        // Reached when the entry was removed between the first check and this read, for example by
        // a configuration event; a forced fetch fills it again.
        return await GetAccessToken(authentication, true, overrideUsername, overridePassword, cancellationToken);
    }

    /// <summary>
    /// Matches on ParentId, not on the authentication's own Id. This drops the tokens of every
    /// authentication under the same parent, along with every override variant.
    /// </summary>
    public void InvalidateAccessToken(IClientAuthentication authentication)
    {
        var keysToRemove = internalStore.Keys.Where(k => k.StartsWith(authentication.ParentId.ToString()));
        foreach (var key in keysToRemove)
        {
            if (!internalStore.TryRemove(key, out _))
            {
                logger.LogWarning("Failed to remove stored access token for configuration: '{ConfigurationId}'", authentication.ParentId);
            }
        }
    }

    public class Token
    {
        private readonly string accessToken;
        private readonly string? tokenType;

        public Token(string accessToken, string? tokenType, DateTime expiration)
        {
            Expiration = expiration;
            this.accessToken = accessToken;
            this.tokenType = tokenType;
        }

        public DateTime Expiration { get; }

        public string HeaderValue
        {
            get
            {
                // A missing token_type defaults to "Bearer", and the first letter is upper-cased.
                // For example, type "bearer" with token "abc" gives "Bearer abc".
                var type = tokenType;
                if (string.IsNullOrWhiteSpace(type)) type = "Bearer";
                type = char.ToUpper(type[0]) + type.Substring(1);
                return type + " " + accessToken;
            }
        }

        public AuthenticationHeaderValue AuthenticationHeader => AuthenticationHeaderValue.Parse(HeaderValue);
    }

    /// <summary>
    /// Maps the snake_case fields of the token endpoint's JSON reply. ExpiresIn stays 0 if the
    /// field is absent, which gives a token that is already inside the one-minute refresh window.
    /// </summary>
    private sealed class TokenResponse
    {
        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; }

        [JsonPropertyName("token_type")]
        public string? TokenType { get; set; }

        [JsonPropertyName("expires_in")]
        public int ExpiresIn { get; set; }
    }
}
