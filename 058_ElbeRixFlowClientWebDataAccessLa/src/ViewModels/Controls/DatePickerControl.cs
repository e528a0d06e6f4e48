/*
 * Date picker view model holding its value as a string plus an AllowEmpty flag.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class DatePickerControl : WebBaseControl
    {
        public string Value { get; set; }
        public bool AllowEmpty { get; set; }
    }
}
