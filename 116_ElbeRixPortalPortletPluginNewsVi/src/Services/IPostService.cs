/*
 * Declares the post service contract: listing posts from a NewsViewerPagination, queries keyed by
 * a post id, and adding a comment that returns its view model or deleting one by id.
 */
using ElbeRix.Portal.PortletPlugin.NewsViewer.Models;
using System.Collections.Generic;
using ElbeRix.Portal.DAL;
using AutoMapper;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Services
{
    public interface IPostService
    {
        IEnumerable<PostViewModel> GetPosts(NewsViewerPagination newsViewerPagination);
        IEnumerable<PostViewModel> GetNewerPosts(int postId);
        bool HasOlderPostThen(int postId);
        CommentViewModel AddComment(int postId, string text, string userName);
        void DeleteComment(int id);
    }
}
