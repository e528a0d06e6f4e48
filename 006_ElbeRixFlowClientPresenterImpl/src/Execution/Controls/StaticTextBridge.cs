/*
 * Read-only view of a static text item that exposes both its text and the item itself.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;

public class StaticTextBridge : IStaticTextQuerist
{
    public StaticTextBridge(StaticTextItem item)
    {
        Item = item;
    }

    public string Text() => Item.Text;

    public StaticTextItem Item { get; }
}
