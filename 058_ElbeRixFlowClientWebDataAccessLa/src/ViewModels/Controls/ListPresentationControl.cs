/*
 * Read-only list view model that shows groups of rows, each group with its own text.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class ListPresentationControl : WebBaseControl
    {
        public WebListRowGroup[] Groups { get; set; }
    }
}
