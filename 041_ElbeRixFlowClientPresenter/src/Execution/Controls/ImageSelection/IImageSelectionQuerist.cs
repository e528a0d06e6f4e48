/*
 * Queries for an image selection: prompt, item count, each item's title, URL and selected flag by
 * index, and whether multiselect is on.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection
{
    public interface IImageSelectionQuerist
    {
        string Prompt();
        int NumberOfItems();
        string TitleOfItem(int index);
        string UrlOfItem(int index);
        bool IsItemSelected(int index);
        bool Multiselect();
    }
}
