/*
 * Supplies a chosen item's text, IMaybe colour, and whether the list uses row styles.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice
{
    public interface IListSelectionChosenItemQuerist
    {
        string Text();
        IMaybe<ColorCode> Color();
        bool HasRowStyles();
    }
}
