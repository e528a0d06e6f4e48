/*
 * Declares path navigation, going back, history reset and a transition-check query. Only opening a
 * new tab is asynchronous.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

using System.Threading.Tasks;

public interface INavigationManager
{
    void Navigate(string path);

    Task OpenNewTab(string url);

    void Backwards();

    void ResetHistory();

    bool SkipNextTransitionCheck();
}
