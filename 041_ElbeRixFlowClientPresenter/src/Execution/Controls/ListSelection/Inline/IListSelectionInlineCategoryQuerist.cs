/*
 * Supplies an inline category's IMaybe title and its collapsed state; the view takes the title as
 * a plain string.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public interface IListSelectionInlineCategoryQuerist
    {
        IMaybe<string> Title();
        bool IsCollapsed();
    }
}
