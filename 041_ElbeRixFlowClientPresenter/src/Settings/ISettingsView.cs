/*
 * Settings view contract. It is initialized with the locked setting names, the current settings, a
 * pre/suffix mode flag and the available languages. UpdateSettings later refreshes it with the
 * same settings and flag.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Languages;

namespace ElbeRix.Flow.Client.Presenter.Settings;

public interface ISettingsView
{
    void Initialize(
        IReadOnlyCollection<string> lockedSettings,
        ISettings settings,
        bool isModePreSuffix,
        IReadOnlyCollection<LanguageModel> languages
    );

    void SetBusyness(bool isBusy);

    void LanguageChanged();

    void UpdateSettings(ISettings settings, bool isModePreSuffix);
}
