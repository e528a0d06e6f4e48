/*
 * Supplies one list item's texts, IMaybe colour and IMaybe hyperlink, and its first-item and
 * row-style flags.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item
{
    public interface IListPresentationItemQuerist
    {
        string LargeText();
        string SmallText();
        IMaybe<ColorCode> Color();
        bool IsFirstItem();
        IMaybe<string> Hyperlink();
        bool HasRowStyles();
    }
}
