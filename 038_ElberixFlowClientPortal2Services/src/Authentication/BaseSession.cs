/*
 * Carries a session's roles, admin flag, external credentials and access token; SessionCache
 * fetches and caches instances per sitting key.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Server.Communication.Authentication;

namespace Elberix.Flow.Client.Portal2.Services.Authentication;

public class BaseSession
{
  public List<string> Roles { get; set; }
  public bool IsAdmin { get; set; }
  public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
  public string AccessToken { get; set; }
}
