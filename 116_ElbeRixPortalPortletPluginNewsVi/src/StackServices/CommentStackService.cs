/*
 * Forwards comment creation and deletion to the storage service, whose base URL is read from the
 * Elberix.Flow.Storage.Services app setting. Each call adds a SITTING_KEY header taken from the
 * base service.
 */
using System.Configuration;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.Services.Access;
using ElbeRix.Portal.PortletPlugin.NewsViewer.Models;
using ElbeRix.Portal.PortletPlugin.NewsViewer.Requests;
using NServiceKit.Text;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.StackServices
{
    public class CommentStackService : BaseService
    {
        public CommentStackService(
            ICacheDataProvider cacheDataProvider): base(cacheDataProvider)
        {
        }

        public CommentViewModel Post(CommentRequest commentRequest)
        {
            // The base service's User replaces whatever the client sent. The request is then sent
            // as JSON with PUT, and the response is parsed into a CommentViewModel.
            commentRequest.User = User;
            return (ConfigurationManager.AppSettings["Elberix.Flow.Storage.Services"] + "/api/comment").PutJsonToUrl(commentRequest, webReq =>
            {
                webReq.Headers.Add("SITTING_KEY", SittingKey);
            }).FromJson<CommentViewModel>();
        }

        /// <summary>
        /// Sends a DELETE to the comment URL ending in the id and discards any response body. An
        /// error status code surfaces as an exception from the web request.
        /// </summary>
        public void Delete(DeleteCommentRequest deleteCommentRequest)
        {
            (ConfigurationManager.AppSettings["Elberix.Flow.Storage.Services"] + "/api/comment/" + deleteCommentRequest.Id.ToString()).DeleteFromUrl("*/*", webReq =>
            {
                webReq.Headers.Add("SITTING_KEY", SittingKey);
            });
        }

    }
}
