/*
 * Web API endpoints for adding and deleting news comments, each a direct pass-through to the
 * injected post service; adding stamps the comment with the inherited UserName rather than a name
 * sent by the client.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.PortletPlugin.NewsViewer.Models;
using ElbeRix.Portal.PortletPlugin.NewsViewer.Services;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Controllers
{
    [PortalSessionActionFilter]
    public class CommentController : BaseApiController
    {
        private readonly IPostService _postService;

        public CommentController(IPostService postService)
        {
            // Fails at construction, so a missing service never turns into a null reference on the
            // first request.
            if (postService == null)
                throw new ArgumentNullException("postService");
            _postService = postService;
        }

        public CommentViewModel Post(CommentViewModel commentViewModel)
        {
            return _postService.AddComment(commentViewModel.PostId, commentViewModel.Text, UserName);
        }

        public void Delete(int id)
        {
            _postService.DeleteComment(id);
        }
    }
}
