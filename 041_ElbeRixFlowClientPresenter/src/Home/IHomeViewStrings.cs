/*
 * Texts on the home screen: the paused label, preference update messages, the search hint and menu
 * actions.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IHomeViewStrings : IStrings
{
    string Paused { get; }
    string PreferencesUpdated { get; }
    string PreferenceUpdateFailed { get; }
    string SearchHint { get; }
    string UpdateMenuText { get; }
    string More { get; }
    string Restart { get; }
    string Quit { get; }
}
