/*
 * Read-only text view model holding a single string value.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class StaticTextControl : WebBaseControl
    {
        public string Value { get; set; }
    }
}
