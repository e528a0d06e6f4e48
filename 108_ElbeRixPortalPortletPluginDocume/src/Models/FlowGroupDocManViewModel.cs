/*
 * Tree node for the group folder tree: an id, title, selection flag, child nodes and a sprite
 * class that starts as "folder".
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    public class FlowGroupDocManViewModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public bool IsSelected { get; set; }

        public IList<FlowGroupDocManViewModel> Nodes { get; set; }

        public string SpriteCssClass { get; set; }

        public FlowGroupDocManViewModel()
        {
            SpriteCssClass = "folder";
        }
    }
}
