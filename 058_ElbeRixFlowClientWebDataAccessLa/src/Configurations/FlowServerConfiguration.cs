/*
 * Asks the Flow server for its configuration and exposes the ForceLogin setting as a lowercase
 * string, so true yields "true".
 */
using System;
using System.Configuration;
using System.Threading;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Extensions;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Configurations
{
    public class FlowServerConfiguration
    {
        /// <summary>
        /// The thread-safe Lazy means the server is queried until one query succeeds, and that result
        /// is reused afterwards.
        /// </summary>
        private static readonly Lazy<bool> forceLogin = new Lazy<bool>(GetForceLoginValue, LazyThreadSafetyMode.PublicationOnly);
        public static string ForceLogin => forceLogin.Value.ToString().ToLower();

        private static bool GetForceLoginValue()
        {
            // The URL is the flowServerAddress app setting with the configuration path appended;
            // the JSON reply is read into a FlowServerConfigurationResponse.
            var result = ((ConfigurationManager.AppSettings["flowServerAddress"] + "/api/Configuration/GetServerConfiguration")).GetObjectFromUrlWithJson<FlowServerConfigurationResponse>();

            return result.Result.ForceLogin;
        }
    }

    public class FlowServerConfigurationResponse
    {
        public FlowServerConfigurationResult Result { get; set; }

        /// <summary>
        /// Result starts as a default object, whose ForceLogin is false.
        /// </summary>
        public FlowServerConfigurationResponse()
        {
            Result = new FlowServerConfigurationResult();
        }
    }

    public class FlowServerConfigurationResult
    {
        public bool ForceLogin { get; set; }
    }
}
