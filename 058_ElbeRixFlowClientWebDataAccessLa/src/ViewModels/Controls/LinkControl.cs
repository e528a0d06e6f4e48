/*
 * Link view model with large and small text, a target Uri, an icon path and a LinkType string.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class LinkControl : WebBaseControl
    {
        public String LargeText { get; set; }
        public String SmallText { get; set; }
        public String Uri { get; set; }
        public String IconPath { get; set; }
        public String LinkType { get; set; }
    }
}
