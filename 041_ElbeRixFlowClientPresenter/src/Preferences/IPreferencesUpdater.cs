/*
 * Runs a preference update and reports NotFound, Updated, NotUpdated or Error.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
	public interface IPreferencesUpdater
	{
		Task<PreferencesUpdateResult> Update();
	}
}
