using ElbeRix.Flow.Client.Presenter.Shared;
namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public interface IInboxStrings : IStrings
{
    string NoLongerExistError { get; }
    string SearchHint { get; }
}
