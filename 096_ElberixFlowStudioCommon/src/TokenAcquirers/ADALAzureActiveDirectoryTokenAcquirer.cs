/*
 * Gets an Azure AD access token through an interactive ADAL sign-in, using the tenant and two IDs
 * read from app settings, and returns a success flag paired with the token string.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using System.Globalization;
using System.Configuration;
using System.Threading.Tasks;

namespace Elberix.Flow.Studio.Common.TokenAcquirers
{
    public class ADALAzureActiveDirectoryTokenAcquirer : ITokenAcquirer
    {
        private const string TENANT = "aad:Tenant";
        private const string APPLICATION_ID = "aad:ApplicationId";
        private const string CLIENT_ID = "aad:ClientId";

        public async Task<Tuple<bool, string>> GetAccessToken()
        {
            bool success = false;
            string accessToken = "";
            try
            {
                string aad_tenant = ConfigurationManager.AppSettings[TENANT];
                string aad_applicationId = ConfigurationManager.AppSettings[APPLICATION_ID];
                string aad_clientId = ConfigurationManager.AppSettings[CLIENT_ID];

                // The authority URL is built from the tenant setting, with invariant-culture
                // formatting.
                AuthenticationContext ctx = new AuthenticationContext(string.Format(CultureInfo.InvariantCulture, "https://login.microsoftonline.com/{0}/oauth2/v2.0/authorize?", aad_tenant));
                // PromptBehavior.Always shows the sign-in prompt on every call, even when a cached
                // token exists.
                AuthenticationResult token = await ctx.AcquireTokenAsync(aad_applicationId, aad_clientId, new Uri("http://localhost"), new PlatformParameters(PromptBehavior.Always));
                accessToken = token.AccessToken;
                success = true;
            }
            catch (AdalServiceException)
            {
            }

            // An AdalServiceException yields (false, ""); any other exception propagates to the
            // caller.
            return new Tuple<bool, string>(success, accessToken);
        }
    }
}
