/*
 * Supplies the BaseSession for a session context. It reads the session from an in-memory cache
 * keyed by the sitting key and, on a miss, fetches it from the session service's "api/sessions"
 * endpoint. Get blocks on the request while GetAsync awaits it; otherwise the two run the same
 * steps and share the same cache entries. Remove drops the entry, so the next Get or GetAsync for
 * that sitting key fetches the session again.
 */
namespace Elberix.Flow.Client.Portal2.Services.Authentication;

using Microsoft.Extensions.Caching.Memory;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using System;
using System.Threading.Tasks;

public class SessionCache : ISessionCache
{
  private readonly IMemoryCache cache;
  private readonly ISessionServiceRestClient sessionServiceRestClient;

  public SessionCache(IMemoryCache cache, ISessionServiceRestClient sessionServiceRestClient)
  {
    this.cache = cache ?? throw new ArgumentNullException(nameof(cache));
    this.sessionServiceRestClient = sessionServiceRestClient ?? throw new ArgumentNullException(nameof(sessionServiceRestClient));
  }

  public void Remove(Guid sittingKey)
  {
    cache.Remove(sittingKey);
  }

  public BaseSession Get(ISessionContext sessionContext)
  {
    // A missing key and a stored null both leave session null, and either one leads to a fresh
    // request.
    cache.TryGetValue(sessionContext.SittingKey, out BaseSession session);

    if (session != null)
    {
      return session;
    }

    // The session service is addressed with the caller's own session identity: sitting key, user
    // name, session key, language and device id. No SSO secret token is sent here.
    var headerList = NcHeaderList.New()
                                 .SittingKey(sessionContext.SittingKey.ToString())
                                 .SessionServiceUserName(sessionContext.UserName)
                                 .SessionKey(sessionContext.SessionKey.ToString())
                                 .SessionServiceLanguage(sessionContext.Language)
                                 .DeviceId(sessionContext.DeviceId);

    var result = sessionServiceRestClient.ExecuteGet<BaseSession>("api/sessions", default, headerList, null, true);

    // The result is cached as returned, with no expiry options, so later calls for this sitting
    // key skip the request until the entry is removed or evicted.
    cache.Set(sessionContext.SittingKey, result);

    return result;
  }

  public async Task<BaseSession> GetAsync(ISessionContext sessionContext)
  {
    cache.TryGetValue(sessionContext.SittingKey, out BaseSession session);

    if (session != null)
    {
      return session;
    }

    var headerList = NcHeaderList.New()
                                 .SittingKey(sessionContext.SittingKey.ToString())
                                 .SessionServiceUserName(sessionContext.UserName)
                                 .SessionKey(sessionContext.SessionKey.ToString())
                                 .SessionServiceLanguage(sessionContext.Language)
                                 .DeviceId(sessionContext.DeviceId);

    var result = await sessionServiceRestClient.ExecuteGetAsync<BaseSession>("api/sessions", default, headerList, null, true);
    // Same caching step as in Get, so entries written by either method serve both.
    cache.Set(sessionContext.SittingKey, result);

    return result;
  }
}
