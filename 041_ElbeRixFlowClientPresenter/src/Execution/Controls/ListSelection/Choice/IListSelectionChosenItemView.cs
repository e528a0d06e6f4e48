/*
 * View contract for a chosen item: its text, an IMaybe colour and the makeItemStyleSpace flag.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice
{
    public interface IListSelectionChosenItemView
    {
        void Initialize(string text, IMaybe<ColorCode> itemColor, bool makeItemStyleSpace);
    }
}
