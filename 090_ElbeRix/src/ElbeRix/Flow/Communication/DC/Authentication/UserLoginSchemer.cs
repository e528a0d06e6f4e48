/*
 * Turns a principal name into an upper-case login string, either keeping or dropping the part
 * after '@'. The whole name is upper-cased first and spaces become underscores. A name holding
 * "#EXT#" is cut at that marker, and its underscores are turned into '@'.
 */
using System;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public static class UserLoginSchemer
    {
        private const string AZURE_EXT = "#EXT#";

        public static string GetSchemedUserLogin(string principalName, bool includeDomain)
        {
            principalName = principalName.ToUpper();
            // The '@' delimiter is decided from the name before the #EXT# cut, and a null
            // principalName throws on ToUpper above.
            char? useDelimiter = null;
            if (principalName.Contains("@"))
            {
                useDelimiter = '@';
            }

            // Example: "X_DOM#EXT#@HOST" is cut to "X_DOM" and becomes "X@DOM", since every
            // underscore is replaced; without the domain the result is "X".
            var azureExtIndex = principalName.IndexOf(AZURE_EXT, StringComparison.OrdinalIgnoreCase);
            if (azureExtIndex != -1)
            {
                principalName = principalName.Substring(0, azureExtIndex).Replace('_', '@');
            }

            var userLoginValueWithDomain = principalName.Replace(" ", "_");
            var userLoginValueWithoutDomain = useDelimiter.HasValue
                ? principalName.Split(useDelimiter.Value)[0].Replace(" ", "_")
                : principalName.Replace(" ", "_");

            string userLoginValue = null;

            if (includeDomain)
            {
                userLoginValue = userLoginValueWithDomain;
            }
            else
            {
                userLoginValue = userLoginValueWithoutDomain;
            }

            return userLoginValue;
        }
    }
}
