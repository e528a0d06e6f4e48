using ElbeRix.Flow.Client.Presenter.Shared;
namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IHomeNavControllerStrings : IStrings
{
    string ConfirmLogout { get; }
    string AreYouSure { get; }
    string Yes { get; }
    string No { get; }
    string LogOutText { get; }
}
