/*
 * Supplies a link's large and small texts, its address and its LinkType.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Link
{

    public interface ILinkQuerist
    {
        string LargeText();
        string SmallText();
        string LinkAddress();
        LinkType Type();
    }
}
