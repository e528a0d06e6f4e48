/*
 * One exit of a user step: its text, its index, and default and always-enabled flags.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebUserStepExit
    {
        public string Text { get; set; }
        public int ExitIndex { get; set; }
        public bool IsDefault { get; set; }
        public bool IsAlwaysEnabled { get; set; }
    }
}
