/*
 * Presenter actions for the profile view. Log out takes an ILoadMask, while the others, including
 * organization and environment change, take no argument.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Profile;

public interface IProfileViewPresenter : IPagePresenter<IProfileView>
{
    IPresenterAction OnInitialize { get; }

    IPresenterAction OnStarted { get; }

    IPresenterAction<ILoadMask> OnLogOut { get; }

    IPresenterAction OnOrganizationChange { get; }

    IPresenterAction OnEnvironmentChange { get; }
}
