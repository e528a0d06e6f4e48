/*
 * Serves the news feed over Web API. Get returns the posts newer than a given id, and Post returns
 * one page of posts chosen by the pagination model together with a flag saying whether older posts
 * exist. The flag is computed from the id of the last post in the returned page, so the order the
 * service returns posts in decides which post the check starts from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.PortletPlugin.NewsViewer.Models;
using ElbeRix.Portal.PortletPlugin.NewsViewer.Services;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Controllers
{
    [PortalSessionActionFilter]
    public class NewsViewerController : ApiController
    {
        private readonly IPostService _postService;

        public NewsViewerController(IPostService postService)
        {
            if (postService == null)
                throw new ArgumentNullException("postService");
            _postService = postService;
        }

        public List<PostViewModel> Get(int id)
        {
            return _postService.GetNewerPosts(id).ToList();
        }

        public NewsViewerModel Post(NewsViewerPagination newsViewerPagination)
        {
            NewsViewerModel newsViewerModel = new NewsViewerModel();
            newsViewerModel.Posts = _postService.GetPosts(newsViewerPagination).ToList();
            // An empty page leaves HasOlderPost unset, since there is no last post to ask about
            // and Last() would throw.
            if (newsViewerModel.Posts.Count > 0)
            {
                newsViewerModel.HasOlderPost = _postService.HasOlderPostThen(newsViewerModel.Posts.Last().Id);
            }
            return newsViewerModel;
        }
    }
}
