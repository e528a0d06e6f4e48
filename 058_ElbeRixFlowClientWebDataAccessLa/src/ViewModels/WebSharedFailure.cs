/*
 * Failure message and detail text, both starting as empty strings rather than null.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebSharedFailure
    {
        public string Message { get; set; } = string.Empty;
        public string DetailText { get; set; } = string.Empty;
    }
}
