/*
 * Copies the values of an ISettings instance into a settings store.
 */
namespace ElbeRix.Flow.Client.Presenter.Settings;

public interface ISettingsWriter
{
    void Write(ISettings from, ISettingsStore store);
}
