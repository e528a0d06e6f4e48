/*
 * Holds one comment on a post, read from JSON. UserFullName is filled in later by the news viewer
 * service.
 */
namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Models
{
    public class CommentViewModel
    {
        public int Id { get; set; }

        public int PostId { get; set; }

        public int UserId { get; set; }

        public string UserName { get; set; }

        public string UserFullName { get; set; }

        public string Text { get; set; }
    }
}
