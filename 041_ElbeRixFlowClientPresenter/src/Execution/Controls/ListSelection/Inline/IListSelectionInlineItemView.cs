/*
 * View contract for one inline item: Initialize sets texts, selection, colour and two spacing
 * flags, and UpdateSelectedness later changes only the selected state.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public interface IListSelectionInlineItemView
    {
        void Initialize(string largeText, string smallText, bool isSelected, IMaybe<ColorCode> itemColor, bool showSpacer, bool makeItemStyleSpace);
        void UpdateSelectedness(bool selected);
    }
}
