/*
 * Texts of the inbox screen: sort labels, task states, the no-longer-exists error and search hint.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public interface IInboxStrings : IStrings
{
    string DateText { get; }
    string FavsText { get; }
    string Finished { get; }
    string Paused { get; }
    string PrioText { get; }
    string NoLongerExistError { get; }
    string SearchHint { get; }
}
