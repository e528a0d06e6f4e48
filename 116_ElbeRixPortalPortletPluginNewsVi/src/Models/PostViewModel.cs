/*
 * Holds one post read from storage JSON, with its comments attached. The two computed properties
 * derive layout values from Image.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Models
{
    public class PostViewModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Link { get; set; }

        public string BodyTitle { get; set; }

        public string Description { get; set; }

        public string Image { get; set; }

        public virtual IList<CommentViewModel> Comments { get; set; }

        public string CommentText { get; set; }

        public bool ShowAll { get; set; }

        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Both null and "" count as no image.
        /// </summary>
        public bool HasImage => !string.IsNullOrEmpty(this.Image);

        /// <summary>
        /// Yields 8 when an image is present and 12 otherwise; for example, Image "" gives HasImage
        /// false and a width of 12.
        /// </summary>
        public int ElementWidth => this.HasImage ? 8 : 12;
    }
}
