/*
 * View contract for one list item, initialized once with texts, an IMaybe style colour, and
 * spacer, hyperlink and style space flags.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item
{
    public interface IListPresentationItemView
    {
        void Initialize(string largeText, string smallText, IMaybe<ColorCode> itemStyle, bool showSpacer, bool hasHyperlink, bool makeItemStyleSpace);
    }
}
