/*
 * Returns the Windows-authenticated user name from the request principal, throwing when the
 * identity is missing and returning "unknown" when the name is empty.
 */
using System;
using Microsoft.AspNetCore.Http;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc
{
    public class AccountHelper
    {
        public static string GetWinAuthAccount(HttpContext context)
        {
            var cp = context.User;

            if (cp.Identity == null)
                throw new ArgumentException("Identity is null");

            if (!string.IsNullOrEmpty(cp.Identity.Name))
                return cp.Identity.Name;

            return "unknown";
        }
    }
}
