/*
 * Serves a single post and paged post lists. Both fetch JSON from the storage service with the
 * SITTING_KEY header, then pass the result through PopulateComments. PopulateComments gathers the
 * upper-cased user names of all comments, loads the portal logins for the current SittingKey once,
 * and copies the matching full names onto the comments. SittingKey must parse as a Guid whenever
 * any post has comments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using ElbeRix.Portal.Services.Access;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Portal.PortletPlugin.NewsViewer.Models;
using ElbeRix.Portal.PortletPlugin.NewsViewer.Requests;
using NServiceKit.Text;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.StackServices
{
    public class NewsViewerStackService : BaseService
    {
        private readonly IUsersAccessService portalUsersAccessService;

        public NewsViewerStackService(
            IUsersAccessService portalUsersAccessService,
            ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            if (portalUsersAccessService == null) throw new ArgumentNullException(nameof(portalUsersAccessService));
            this.portalUsersAccessService = portalUsersAccessService;
        }

        /// <summary>
        /// The storage response is read as a list, so even a single id returns a List.
        /// </summary>
        public List<PostViewModel> Get(PostViewRequest postViewRequest)
        {
            var data = (ConfigurationManager.AppSettings["Elberix.Flow.Storage.Services"] + "/api/post/" + postViewRequest.Id.ToString()).GetJsonFromUrl(webReq =>
            {
                webReq.Headers.Add("SITTING_KEY", SittingKey);
            }).FromJson<List<PostViewModel>>();

            PopulateComments(data);

            return data;
        }

        /// <summary>
        /// The paging fields pass through unchanged; HasOlderPost is returned as the storage
        /// service sent it.
        /// </summary>
        public NewsViewerModel Post(NewsViewerPaginationRequest newsViewerPaginationRequest)
        {

            var result = (ConfigurationManager.AppSettings["Elberix.Flow.Storage.Services"] + "/api/posts").PostJsonToUrl(newsViewerPaginationRequest, webReq =>
             {
                 webReq.Headers.Add("SITTING_KEY", SittingKey);
             }).FromJson<NewsViewerModel>();

            // If the response has no Posts array, Posts is null and the LINQ Where inside
            // PopulateComments throws ArgumentNullException.
            PopulateComments(result.Posts);
            return result;
        }

        private void PopulateComments(List<PostViewModel> postViewModels)
        {
            // Names are stored upper-cased so they compare with the Login keys below. Posts whose
            // Comments is null are skipped, and a comment with a null UserName throws at ToUpper.
            var userNames = new List<string>();
            foreach (var comment in postViewModels.Where(post => post.Comments != null).SelectMany(post => post.Comments, (post, comment) => new { post, comment }).Where(x => !userNames.Contains(x.comment.UserName)).Select(x => x.comment))
                userNames.Add(comment.UserName.ToUpper());

            // With no comments at all, the login fetch and the Guid parse are skipped.
            if (userNames.Count <= 0) return;

            // Logins are fetched once per call. Matching is case-sensitive against the upper-cased
            // names: a comment user "abc" is stored as "ABC" and matches only a Login of exactly
            // "ABC". ToDictionary throws if two matching logins are equal.
            var userName2UserFullName = portalUsersAccessService.GetUserLogins(Guid.Parse(SittingKey)).ToList()
                                        .Where(x => userNames.Contains(x.Login)).
                                        ToDictionary(x => x.Login, x => x.FullUserName);

            foreach (var comment in postViewModels.Where(post => post.Comments != null).SelectMany(post => post.Comments, (post, comment) => comment))
            {
                // The key is upper-cased again for the lookup. When nothing matches, UserFullName
                // keeps its deserialized value.
                if (userName2UserFullName.ContainsKey(comment.UserName.ToUpper()))
                    comment.UserFullName = userName2UserFullName[comment.UserName.ToUpper()];

                comment.UserName = comment.UserName;
            }
        }
    }
}
