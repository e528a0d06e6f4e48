/*
 * Result of a diagnostics call against a URL: status code and text, the content, and finished and
 * error flags.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Diagnostics
{
    public class DiagnosticsResult
    {
        public int Status { get; set; }

        public string StatusText { get; set; }

        public string Url { get; set; }

        public string Content { get; set; }

        public bool IsFinished { get; set; }

        public bool IsError { get; set; }

        /// <summary>
        /// Every string starts empty and every flag false, so a new result serializes without
        /// nulls.
        /// </summary>
        public DiagnosticsResult()
        {
            this.Status = 0;
            this.StatusText = "";
            this.Url = "";
            this.Content = "";
            this.IsFinished = false;
            this.IsError = false;
        }
    }
}
