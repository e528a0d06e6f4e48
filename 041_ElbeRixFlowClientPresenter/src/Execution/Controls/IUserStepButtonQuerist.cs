/*
 * Supplies a step button's text, its enabled and default flags, and its theme colour, all
 * synchronously.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IUserStepButtonQuerist
    {
        string Text();
        bool IsEnabled();
        bool IsDefault();
        ColorCode ThemeColorCodeForButton();
    }
}
