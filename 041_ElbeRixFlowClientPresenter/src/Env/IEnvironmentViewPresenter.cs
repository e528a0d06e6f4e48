/*
 * Contract the environment view binds to: four actions for initialize, log out, select an
 * environment by id, and search by text, plus page and view-enrolment contracts.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Env;

public interface IEnvironmentViewPresenter : IPagePresenter<IEnvironmentView>, IViewPresenter<IEnvironmentView>
{
    IPresenterAction OnInitialize { get; }

    IPresenterAction<EnvironmentId> OnEnvironmentSelected { get; }

    IPresenterAction OnLogOut { get; }

    IPresenterAction<string> OnSearch { get; }
}
