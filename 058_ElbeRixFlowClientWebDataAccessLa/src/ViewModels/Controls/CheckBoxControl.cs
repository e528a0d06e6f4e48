/*
 * Check box view model holding its boolean value and a MustBeChecked flag.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class CheckBoxControl : WebBaseControl
    {
        public bool Value { get; set; }
        public bool MustBeChecked { get; set; }
    }
}
