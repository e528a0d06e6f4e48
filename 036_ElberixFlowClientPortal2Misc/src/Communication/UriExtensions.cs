/*
 * Joins extra path segments onto a URI, trimming slashes so exactly one slash sits at each join.
 */
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Misc.Communication
{
    public static class UriExtensions
    {
        public static Uri Append(this Uri uri, params string[] paths)
        {
            return new Uri(paths.Aggregate(uri.AbsoluteUri, (current, path) => $"{current.TrimEnd('/')}/{path.TrimStart('/')}"));
        }
    }
}
