/*
 * Logo data as a string, with its content type and a failure record.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebSharedLogo
    {
        public string Data { get; set; }
        public string ContentType { get; set; }
        public WebSharedFailure Failure { get; set; }
    }
}
