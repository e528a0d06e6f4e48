/*
 * Reads appSettings values from web.config through WebConfigurationManager, each one lazily on
 * first access, and keeps it for the rest of the application domain's life. The public static
 * properties then apply defaults and normalization: a trailing slash on the server address, a
 * fallback grid page size, a log path and a log size limit, and lowercase text for two boolean
 * flags. The boolean settings differ in strictness. Some use bool.Parse and fail when the key is
 * missing or invalid, while others fall back to false.
 */
using System;
using System.Linq;
using System.Web.Configuration;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Misc
{
    public static class CommonWebConfiguration
    {
       
        private static readonly Lazy<string> flowServerAddress = new Lazy<string>(() => WebConfigurationManager.AppSettings["flowServerAddress"], true);

  
        private static readonly Lazy<string> flowWebAuthenticator = new Lazy<string>(() => WebConfigurationManager.AppSettings["flowWebAuthenticator"], true);
        /// <summary>
        /// Returns null only when the key is absent. A key that is present but empty comes back as
        /// an empty string, and GridPageSize passes that through instead of using its "10" default.
        /// </summary>
        private static readonly Lazy<string> gridPageSize = new Lazy<string>(() =>
        {
            if (!WebConfigurationManager.AppSettings.AllKeys.Any(k => k.Equals("defaultGridPageSize"))) { return null; }
            return WebConfigurationManager.AppSettings["defaultGridPageSize"];
        });

        /// <summary>
        /// When the value is missing or malformed, TryParse leaves result false, so walk logging
        /// stays off.
        /// </summary>
        private static readonly Lazy<bool> enableWalkLogging = new Lazy<bool>(() =>
        {
            bool result;
            bool.TryParse(WebConfigurationManager.AppSettings["enableWalkLogging"], out result);

            return result;
        }, true);

        private static readonly Lazy<string> walkLogPath = new Lazy<string>(() => WebConfigurationManager.AppSettings["walkLogPath"],true);

        private static readonly Lazy<string> walkLogMaxSize = new Lazy<string>(() => WebConfigurationManager.AppSettings["walkLogMaxSize"], true);

        /// <summary>
        /// bool.Parse throws when the key is missing or not "true"/"false". Lazy caches that
        /// exception, so every later read of EnableSSO rethrows it.
        /// </summary>
        private static readonly Lazy<bool> enableSSO = new Lazy<bool>(() => bool.Parse(WebConfigurationManager.AppSettings["enableSSO"]), true);
        /// <summary>
        /// Unlike enableSSO, a missing or unparsable value simply gives false here.
        /// </summary>
        private static readonly Lazy<bool> enableAADA = new Lazy<bool>(() => ConfigTryParseBool(WebConfigurationManager.AppSettings, "enableAADA"));

        private static readonly Lazy<string> sharedAppDir = new Lazy<string>(() => WebConfigurationManager.AppSettings["sharedAppDir"], true);

        private static readonly Lazy<string> sharedScriptsDir = new Lazy<string>(() => WebConfigurationManager.AppSettings["sharedScriptsDir"], true);

        private static readonly Lazy<string> sharedImagesDir = new Lazy<string>(() => WebConfigurationManager.AppSettings["sharedImagesDir"], true);

        private static readonly Lazy<string> ssoCommonSecret = new Lazy<string>(() => WebConfigurationManager.AppSettings["ssoCommonSecret"], true);

        /// <summary>
        /// As with enableSSO, a missing or invalid value throws on first access, and the exception
        /// is then cached.
        /// </summary>
        private static readonly Lazy<bool> persistentStorageEnabled = new Lazy<bool>(() => bool.Parse(WebConfigurationManager.AppSettings["persistentStorageEnabled"]), true);
        
        private static readonly Lazy<string> helpLink = new Lazy<string>(() => WebConfigurationManager.AppSettings["helpLink"]);

        /// <summary>
        /// How the Flow client keeps external system credentials (Enforce, NotEnforced, EnforceNotEncrypt);
        /// a missing or unknown value gives NotEnforced.
        /// </summary>
        private static readonly Lazy<EncryptExternalCredential> externalSystemCredentialsEncMethod = new Lazy<EncryptExternalCredential>(() =>
            Enum.TryParse(WebConfigurationManager.AppSettings["externalSystemCredentialsEncMethod"], true, out EncryptExternalCredential result) ? result : EncryptExternalCredential.NotEnforced, true);
        
        public static string FlowServerAddress
        {
            get
            {
                // Guarantees exactly one trailing slash is present when one was missing, so
                // "server" becomes "server/" and "server/" is unchanged. A missing key leaves
                // Value null, and the EndsWith call then throws.
                return flowServerAddress.Value.EndsWith("/")
                ? flowServerAddress.Value
                : flowServerAddress.Value + "/";
            }
        }

        public static string FlowWebAuthenticator
        {
            get { return flowWebAuthenticator.Value; }
        }

        public static string EnableSSO
        {
            // bool.ToString gives "True" or "False", and lowercasing turns that into "true" or
            // "false".
            get { return enableSSO.Value.ToString().ToLower(); }
        }

        public static string EnableAADA
        {
            get { return enableAADA.Value.ToString().ToLower(); }
        }

        public static string HelpLink
        {
            get { return helpLink.Value; }
        }

        public static string GridPageSize
        {
            // Falls back to "10" only when the key is absent from appSettings.
            get { return gridPageSize.Value == null? "10" : gridPageSize.Value; }
        }

        public static string SharedAppDir
        {
            get { return sharedAppDir.Value; }
        }

        public static string SharedScriptsDir
        {
            get { return sharedScriptsDir.Value; }
        }

        public static string SharedImagesDir
        {
            get { return sharedImagesDir.Value; }
        }

        public static string SsoCommonSecret
        {
            get { return ssoCommonSecret.Value; }
        }

        public static EncryptExternalCredential ExternalSystemCredentialsEncMethod
        {
            get { return externalSystemCredentialsEncMethod.Value; }
        }

        public static bool PersistentStorageEnabled
        {
            get { return persistentStorageEnabled.Value; }
        }

        public static bool IsWalkLoggingEnabled
        {
            get
            {
                return enableWalkLogging.Value;
            }
        }

        public static string WalkLoggingPath
        {
            get
            {
                // Both a null and an empty setting fall back to the relative path @"~\walklogs".
                return string.IsNullOrEmpty(walkLogPath.Value)
                    ? @"~\walklogs"
                    : walkLogPath.Value;
            }
        }

        public static long WalkLogMaxSize
        {  
            get
            {
                long result;
                // A missing or non-numeric value leaves result at 0.
                long.TryParse(walkLogMaxSize.Value,out result);

                // Any value of 1024 or less, including 0 from a failed parse and negative numbers,
                // is replaced by 50*1024*1024 = 52,428,800. For example, "4096" stays 4096, but
                // "1024" becomes 52,428,800.
                return result <= 1024
                    ? 50*1024*1024
                    : result;
            }
        }
        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any case. A missing key gives null, TryParse
        /// fails, and the method returns false.
        /// </summary>
        private static bool ConfigTryParseBool(System.Collections.Specialized.NameValueCollection appSettings, string key)
        {
            bool value;
            if (bool.TryParse(appSettings[key], out value))
                return value;
            return false;
        }

    }
}
