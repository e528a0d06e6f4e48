
/*
 * Grid cell holding a boolean check box value.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid
{
    public class WebGridCheckBoxCell : WebGridCell
    {
        public bool Value { get; set; }
    }
}
