/*
 * Single-field model holding the Portal2 endpoint string.
 */
using System.Net.Http;
using System.Text.Json.Serialization;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.InstallationInfo
{
    public class Portal2ToFlowHomeData
    {
        public string Portal2Endpoint { get; set; }
    }
}
