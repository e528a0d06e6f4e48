using System;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    /// <summary>
    /// Normalises a principal name to upper case with spaces turned into underscores. A null name
    /// throws at the first Contains call.
    /// </summary>
    public static class UserLoginSchemer
    {
        private const String AZURE_EXT = "#EXT#";

        public static string GetSchemedUserLogin(string principalName, bool includeDomain)
        {
            // This is decided on the name as received, before the guest rewrite below, so a guest
            // name is always split at '@'.
            char? loginDomainSplit = null;

            if (principalName.Contains("@"))
            {
                loginDomainSplit = '@';
            }

            /*
             * Azure principal name contains '#EXT#' after user name
             * if user is a guest. Ex:
             * 
             * user_gejmail.com#EXT#@tenantname.onmicrosoft.com
             * 
             * Following lines of code remove #EXT# tag and programmatically convert
             * to another principal format, so the user look like:
             * 
             * user@gejmail.com@tenantname.onmicrosoft.com
             * 
             */
            if (principalName.Contains(AZURE_EXT))
            {
                principalName = principalName.Substring(0, principalName.IndexOf(AZURE_EXT, StringComparison.Ordinal)).Replace('_', '@');
            }

            string loginIncDomain = principalName.ToUpper().Replace(" ", "_");

            // Keeps only the text before the first '@'. For the guest example this gives "USER".
            string loginExcDomain = loginDomainSplit.HasValue ? principalName.ToUpper().Split(loginDomainSplit.Value)[0].Replace(" ", "_") : principalName.ToUpper().Replace(" ", "_");

            string result = null;

            if (includeDomain)
            {
                result = loginIncDomain;
            }
            else
            {
                result = loginExcDomain;
            }

            return result;
        }
    }
}
