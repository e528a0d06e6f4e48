/*
 * Returns the OIDC configuration it was given and picks a user name from token claims for Azure
 * sign-in. GetUsernameClaim checks unique_name, then upn, then email. For each type it takes the
 * first claim and accepts it only if it parses as a plain email address. The accepted value is
 * then reshaped by OidcLoginSchemer according to the configuration's IncludeDomain setting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    public class AzureHandler : IOidcHandler
    {
        private readonly IMaybe<OidcConfiguration> _configuration;

        public AzureHandler(IMaybe<OidcConfiguration> configuration)
        {
            _configuration = configuration;
        }

        public IMaybe<OidcConfiguration> GetConfig()
        {
            return _configuration;
        }

        public string GetUsernameClaim(IReadOnlyList<Claim> claims)
        {
            // Only the first claim of each type is tested; if it is not an email, the next type is
            // tried, even when a later claim of the same type would pass.
            if (claims.Any(c => c.Type.Equals("unique_name")))
            {
                Claim usernameClaim = claims.First(c => c.Type.Equals("unique_name"));
                if (IsEmail(usernameClaim.Value))
                {
                    return ConvertAzureClaim(usernameClaim.Value);
                }
            }

            if (claims.Any(c => c.Type.Equals("upn")))
            {
                Claim upnClaim = claims.First(c => c.Type.Equals("upn"));
                if (IsEmail(upnClaim.Value))
                {
                    return ConvertAzureClaim(upnClaim.Value);
                }
            }

            if (claims.Any(c => c.Type.Equals("email")))
            {
                Claim emailClaim = claims.First(c => c.Type.Equals("email"));
                if (IsEmail(emailClaim.Value))
                {
                    return ConvertAzureClaim(emailClaim.Value);
                }
            }

            // Returned when no claim qualifies.
            return string.Empty;
        }

        private string ConvertAzureClaim(string claim)
        {
            // With no configuration the result is empty, even though a valid claim was found.
            return _configuration.Select(config => OidcLoginSchemer.GetSchemedUserLogin(claim, config.IncludeDomain)).Otherwise(string.Empty);
        }

        private bool IsEmail(string emailAddress)
        {
            return !string.IsNullOrEmpty(emailAddress) && EmailAddressValidator.IsValidEmail(emailAddress);
        }
    }

    internal static class EmailAddressValidator
    {
        public static bool IsValidEmail(string email)
        {
            try
            {
                var emailAddress = new System.Net.Mail.MailAddress(email);
                // The parsed address must equal the input, so forms with a display name or angle
                // brackets are rejected; any parse exception also gives false.
                return emailAddress.Address == email;
            }
            catch
            {
                return false;
            }
        }
    }
}
