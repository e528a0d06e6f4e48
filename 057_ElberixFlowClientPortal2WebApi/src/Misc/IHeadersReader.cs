/*
 * Abstracts checking for and reading a named value in an HTTP header dictionary.
 */
using Microsoft.AspNetCore.Http;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc;

public interface IHeadersReader
{
    bool ContainsKey(IHeaderDictionary headers, string key);
    string GetValue(IHeaderDictionary headers, string key);
}
