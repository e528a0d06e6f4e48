/*
 * Minimal plugin descriptor: Code, Description and an IsRedrawable flag.
 */
namespace ElbeRix.Portal.Web.Models
{
    public class PluginBaseViewModel
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsRedrawable { get; set; }
    }
}
