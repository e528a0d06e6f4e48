/*
 * One selectable list row with a RowIndex and a GroupRowIndex, large and small text, style, group
 * text and hyperlink.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebSelectableListRow
    {
        public int RowIndex { get; set; }
        public int GroupRowIndex { get; set; }

        public string LargeText { get; set; }
        public string SmallText { get; set; }
        public string Style { get; set; }
        public string GroupText { get; set; }
        public string Hyperlink { get; set; }
    }
}
