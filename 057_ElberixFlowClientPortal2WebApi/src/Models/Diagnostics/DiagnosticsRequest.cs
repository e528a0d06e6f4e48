/*
 * Request body carrying a single url property, lowercase as it stands.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Diagnostics
{
    public class DiagnosticsRequest
    {
        public string url { get; set; }
    }
}
