/*
 * One choice in a grid value list, pairing display text with its stored value.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid
{
    public class ValueListOption
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }
}
