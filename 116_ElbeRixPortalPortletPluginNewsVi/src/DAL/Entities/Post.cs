/*
 * Persistent news post holding its titles and body text, an optional link and image bytes,
 * creation and optional expiration times, and the comments that belong to it.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.DAL.Entities
{
    public class Post : Entity<int>
    {
        public virtual string Title { get; set; }

        public virtual string Link { get; set; }

        public virtual string BodyTitle { get; set; }

        public virtual string Description { get; set; }

        public virtual byte[] Image { get; set; }

        public virtual DateTime CreatedAt { get; set; }

        public virtual DateTime? ExpirationDate { get; set; }

        public virtual IList<Comment> Comments { get; set; }
    }
}
