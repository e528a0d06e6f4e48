/*
 * The view takes text, enabled and default flags and a colour at setup. After that, only
 * enabledness can be updated.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IUserStepButtonView
    {
        void Initialize(string text, bool isEnabled, bool isDefault, ColorCode buttonColorCode);
        void UpdateEnabledness(bool enabled);
    }
}
