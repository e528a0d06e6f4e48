/*
 * One selectable image: its row index, caption text, image URL and selection flag.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebSelectableImageCell
    {
        public int RowIndex { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
        public bool IsSelected { get; set; }
    }
}
