/*
 * Texts of the offline screen: headings, download states and item actions.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IOfflineViewStrings : IStrings
{
    string MyOfflineData { get; }
    string MyWork { get; }
    string CouldNotDownload { get; }
    string Downloading { get; }
    string TryAgain { get; }
    string Delete { get; }
}
