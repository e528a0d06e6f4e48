/*
 * Persistent comment record that links its text to a post and a user by plain integer ids.
 */
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.DAL.Entities
{
    public class Comment : Entity<int>
    {
        public virtual string Text { get; set; }

        public virtual int PostId { get; set; }

        public virtual int UserId { get; set; }
    }
}
