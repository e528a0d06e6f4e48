/*
 * Holds one page of posts, with HasOlderPost taken as is from the same storage response.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Models
{
    public class NewsViewerModel
    {
        public List<PostViewModel> Posts { get; set; }
        public bool HasOlderPost { get; set; }
    }
}
