/*
 * Exposes a header item's text to the presenter, reading it from the item on each call, and keeps
 * the item itself available through Item.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class HeaderBridge : IHeaderQuerist
    {
        public HeaderBridge(HeaderItem item)
        {
            Item = item;
        }

        public HeaderItem Item { get; }

        public string Text()
        {
            return Item.Text;
        }
    }
}
