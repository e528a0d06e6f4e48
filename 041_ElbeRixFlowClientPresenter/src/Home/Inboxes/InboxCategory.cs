/*
 * Holds the heading text for one group of tasks in a sorted inbox list.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes
{
    public class InboxCategory
    {
        public InboxCategory(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
