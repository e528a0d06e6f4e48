/*
 * Carries the body of the POST comment route. CommentStackService.Post overwrites User before
 * forwarding the request.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Requests
{
    [Route("/plugins/action/comment", "POST")]
    public class CommentRequest
    {
        public int PostId { get; set; }

        public string Text { get; set; }

        public string User { get; set; }
    }
}
