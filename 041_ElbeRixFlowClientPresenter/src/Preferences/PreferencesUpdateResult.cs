/*
 * Update outcomes; NotFound is 0 and so the default value.
 */
namespace ElbeRix.Flow.Client.Presenter.Preferences
{
	public enum PreferencesUpdateResult
	{
		NotFound,
		Updated,
		NotUpdated,
		Error
	}
}
