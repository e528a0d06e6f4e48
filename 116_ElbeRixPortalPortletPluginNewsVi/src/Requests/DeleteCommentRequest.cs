/*
 * Binds the {Id} route segment that CommentStackService.Delete appends to the storage URL.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Requests
{
    [Route("/plugins/action/deleteComment/{Id}", "DELETE")]
    public class DeleteCommentRequest
    {
        public int Id { get; set; }
    }
}
