
/*
 * Grid cell whose number is held as a string, together with a HasFormatString flag and a
 * NoneFormatValue string.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid
{
    public class WebGridNumericCell : WebGridCell
    {
        public string Value { get; set; }
        public bool HasFormatString { get; set; }
        public string NoneFormatValue { get; set; }
    }
}
