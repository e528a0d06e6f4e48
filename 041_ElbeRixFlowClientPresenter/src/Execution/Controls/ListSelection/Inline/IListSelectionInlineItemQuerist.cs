/*
 * Supplies one inline item's large and small texts, IMaybe colour and selected state, and its
 * multiselect, first-item and row-style flags.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public interface IListSelectionInlineItemQuerist
    {
        string LargeText();
        string SmallText();
        IMaybe<ColorCode> Color();
        bool IsSelected();
        bool AllowMultiSelection();
        bool IsFirstItem();
        bool HasRowStyles();
    }
}
