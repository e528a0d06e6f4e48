/*
 * Writes a full set of preference values into a preferences store.
 */
namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public interface IPreferenceWriter
    {
        void Write(IPreferences from, IPreferencesStore store);
    }
}
