
/*
 * Grid cell whose computed value is held as a string.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid
{
    public class WebGridComputedCell : WebGridCell
    {
        public string Value { get; set; }
    }
}
