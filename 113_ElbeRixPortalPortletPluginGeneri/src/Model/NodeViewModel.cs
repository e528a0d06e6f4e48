/*
 * One tree node returned to the caller: its key, its label and whether it can expand.
 */
namespace ElbeRix.Portal.PortletPlugin.GenericTree.Model
{
    public class NodeViewModel
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public bool HasChildren { get; set; }
    }
}
