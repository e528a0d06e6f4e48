/*
 * Presenter actions for the organization view: initialize, log out, select an organization by id,
 * and search by free text.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Org;

public interface IOrganizationViewPresenter : IPagePresenter<IOrganizationView>
{
    IPresenterAction OnInitialize { get; }
    IPresenterAction OnLogOut { get; }
    IPresenterAction<OrganizationId> OnOrganizationSelected { get; }
    IPresenterAction<string> OnSearch { get; }
}
