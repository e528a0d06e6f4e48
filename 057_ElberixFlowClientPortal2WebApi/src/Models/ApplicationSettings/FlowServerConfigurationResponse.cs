/*
 * Response shape for the Flow server configuration call, whose result carries the ForceLogin flag.
 * The constructor creates Result, so a new response already has one.
 */
using System.Net.Http;
using System.Text.Json.Serialization;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.ApplicationSettings
{
    public class FlowServerConfigurationResponse
    {
        public FlowServerConfigurationResult Result { get; set; }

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
