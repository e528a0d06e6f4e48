/*
 * A key and value string pair used as one detail entry.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks
{
    public class WebBlurb
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
