
/*
 * Grid cell holding a plain text value.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid
{
    public class WebGridTextCell : WebGridCell
    {
        public string Value { get; set; }
    }
}
