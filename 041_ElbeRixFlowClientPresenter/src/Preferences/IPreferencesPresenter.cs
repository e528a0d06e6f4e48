/*
 * Commands that change the language code and the two flags named like ReloadMenuAutomatically and
 * KeyboardCompatibility.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public interface IPreferencesPresenter
    {
        IStartableCommand<string> OnChangeLanguageCode { get; }
        IStartableCommand<bool> OnSetReloadMenuAutomatically { get; }
        IStartableCommand<bool> OnSetKeyboardCompatibility { get; }
    }
}
