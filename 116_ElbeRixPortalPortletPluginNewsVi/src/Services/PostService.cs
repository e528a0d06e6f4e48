/*
 * Reads unexpired news posts through the post unit of work, maps them to view models with
 * AutoMapper's static Mapper, and fills in each comment's author full name and user name from
 * users fetched through the flow unit of work. A post counts as live when its expiration date is
 * null or later than the local current time. The listing methods first collect the distinct
 * commenter ids, then load those users in a single query and copy their names onto the mapped
 * comments. Adding or deleting a comment commits straight away.
 */
using AutoMapper;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.NewsViewer.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.NewsViewer.Models;
using ElbeRix.Portal.PortletPlugin.NewsViewer.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Services
{
    public class PostService : IPostService
    {
        private readonly PostUnitOfWork _postUnitOfWork;
        private readonly FlowUnitOfWork _flowUnitOfWork;
        

        /// <summary>
        /// Both units are rejected when null, so the other methods use them without further checks.
        /// </summary>
        public PostService(PostUnitOfWork postUnitOfWork, FlowUnitOfWork flowUnitOfWork)
        {
            if (postUnitOfWork == null)
            {
                throw new ArgumentNullException("postUnitOfWork");
            }

            if (flowUnitOfWork == null)
            {
                throw new ArgumentNullException("flowUnitOfWork");
            }

            _postUnitOfWork = postUnitOfWork;
            _flowUnitOfWork = flowUnitOfWork;
        }

        /// <summary>
        /// Returns one page of live posts, newest CreatedAt first. When StartId is set, only posts
        /// with an id at or below it are paged. StartIndex rows are skipped and PageSize rows
        /// taken, so StartIndex 20 with PageSize 10 yields the 21st to 30th matching post.
        /// </summary>
        public IEnumerable<PostViewModel> GetPosts(NewsViewerPagination newsViewerPagination)
        {
            var newsViewerPostsQuery = _postUnitOfWork.PostRepository.Get()
                .Where(x => x.ExpirationDate > DateTime.Now || x.ExpirationDate == null);

            if (newsViewerPagination.StartId.HasValue)
            {
                newsViewerPostsQuery = newsViewerPostsQuery.Where(x => x.Id <= newsViewerPagination.StartId.Value);
            }

            var newsViewerPosts = newsViewerPostsQuery.OrderByDescending(x => x.CreatedAt)
                                                        .Skip(newsViewerPagination.StartIndex)
                                                        .Take(newsViewerPagination.PageSize)
                                                        .ToList();

            // The Where clause that checks userIds runs lazily while the loop adds ids. A user who
            // commented twice is therefore added only once: the first comment adds the id, and the
            // second is filtered out.
            var userIds = new List<int>();

            foreach (var comment in newsViewerPosts
                                        .Where(post => post.Comments != null)
                                        .SelectMany(
                                            post => post.Comments,
                                            (post, comment) => new { post, comment })
                                        .Where(t => !userIds.Contains(t.comment.UserId))
                                        .Select(t => t.comment))
            {
                userIds.Add(comment.UserId);
            }

            // Mapping happens after the entity query has been materialized, so the mapper works on
            // loaded objects rather than on the query.
            var newsViewerPostViewModels = newsViewerPosts.Select(Mapper.Map<PostViewModel>)
                                                            .ToList();

            // The user query is skipped when no post has comments. The dictionary indexer throws
            // KeyNotFoundException if a comment's UserId matches no user row.
            if (userIds.Count > 0)
            {
                var users = _flowUnitOfWork.UserRepository.Get()
                                .Where(x => userIds.Contains(x.Id))
                                .ToDictionary(x => x.Id, x => x);

                foreach (var comment in newsViewerPostViewModels
                                            .Where(post => post.Comments != null)
                                            .SelectMany(
                                                post => post.Comments,
                                                (post, comment) => comment))
                {
                    comment.UserFullName = users[comment.UserId].FullName;
                    comment.UserName = users[comment.UserId].UserName;
                }
            }
            
            return newsViewerPostViewModels;
        }
        
        /// <summary>
        /// Returns every live post with an id greater than postId, newest CreatedAt first, with no
        /// paging. Comment authors are filled in the same way as in GetPosts.
        /// </summary>
        public IEnumerable<PostViewModel> GetNewerPosts(int postId)
        {
            var newsViewerPosts = _postUnitOfWork.PostRepository.Get()
                .Where(x => x.ExpirationDate > DateTime.Now || x.ExpirationDate == null)
                .Where(x => x.Id > postId)
                .OrderByDescending(x => x.CreatedAt)
                .ToList();

            var userIds = new List<int>();

            foreach (var comment in newsViewerPosts
                                        .Where(post => post.Comments != null)
                                        .SelectMany(
                                            post => post.Comments,
                                            (post, comment) => new { post, comment })
                                        .Where(t => !userIds.Contains(t.comment.UserId))
                                        .Select(t => t.comment))
            {
                userIds.Add(comment.UserId);
            }

            var newsViewerPostViewModels = newsViewerPosts.Select(Mapper.Map<PostViewModel>)
                                                            .ToList();

            if (userIds.Count > 0)
            {
                var users = _flowUnitOfWork.UserRepository.Get()
                                .Where(x => userIds.Contains(x.Id))
                                .ToDictionary(x => x.Id, x => x);

                foreach (var comment in newsViewerPostViewModels
                                           .Where(post => post.Comments != null)
                                           .SelectMany(
                                               post => post.Comments,
                                               (post, comment) => comment))
                {
                    comment.UserFullName = users[comment.UserId].FullName;
                    comment.UserName = users[comment.UserId].UserName;
                }
            }

            return newsViewerPostViewModels;
        }

        /// <summary>
        /// Returns true when at least one live post has an id lower than postId. Older here is
        /// judged by id, not by CreatedAt.
        /// </summary>
        public bool HasOlderPostThen(int postId)
        {
            var newsViewerPostQuery = _postUnitOfWork.PostRepository.Get()
                .Where(x => x.ExpirationDate > DateTime.Now || x.ExpirationDate == null);

            return newsViewerPostQuery.Count(x => x.Id < postId) > 0;
        }

        public CommentViewModel AddComment(int postId, string text, string userName)
        {
            // Single throws if no user, or more than one user, has this user name, and it does so
            // before anything is written.
            var user = _flowUnitOfWork.UserRepository.Get().Single(x => x.UserName == userName);

            var comment = new Comment()
            {
                Text = text,
                PostId = postId,
                UserId = user.Id,
            };

            // The comment is stored and committed before mapping, and the author fields are copied
            // from the user already loaded, so no second user lookup is needed.
            _postUnitOfWork.CommentRepository.Add(comment);
            _postUnitOfWork.Commit();

            var commentViewModel = Mapper.Map<CommentViewModel>(comment);
            commentViewModel.UserFullName = user.FullName;
            commentViewModel.UserName = user.UserName;

            return commentViewModel;
        }

        /// <summary>
        /// Loads the comment by id, deletes it and commits. What happens for an unknown id depends
        /// on the repository's GetById and Delete.
        /// </summary>
        public void DeleteComment(int id)
        {
            var comment = _postUnitOfWork.CommentRepository.GetById(id);

            _postUnitOfWork.CommentRepository.Delete(comment);
            _postUnitOfWork.Commit();
        }
    }
}
