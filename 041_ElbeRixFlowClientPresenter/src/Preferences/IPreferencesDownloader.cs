/*
 * Downloads preferences, returning either a result or one of three PreferencesDownloadFailure
 * reasons.
 */
using ElbeRix.Framework.Util;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public interface IPreferencesDownloader
    {
        Task<Either<PreferencesDownloadResult, PreferencesDownloadFailure>> Download();
    }
}
