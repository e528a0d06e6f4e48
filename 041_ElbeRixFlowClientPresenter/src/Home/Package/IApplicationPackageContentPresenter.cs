/*
 * Presenter for a package's content screen, bound to IApplicationPackageContentView. The start
 * actions take StartApplicationParameters, one of them for the latest version in diagnostic mode;
 * open inbox, restart, stop and favorite take an AppId; the contextual menu also takes the
 * AppArchitectureType; reload takes a package id. IsReloading is a plain query.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Home.Package;

public interface IApplicationPackageContentPresenter : IPagePresenter<IApplicationPackageContentView>, IViewPresenter<IApplicationPackageContentView>
{
    IPresenterAction<StartApplicationParameters> OnStartApplication { get; }

    IPresenterAction<StartApplicationParameters> OnStartApplicationWithLatestVersionInDiagnosticMode { get; }

    IPresenterAction<AppId> OnOpenInbox { get; }

    IPresenterAction<AppId> OnRestartApplication { get; }

    IPresenterAction<AppId> OnStopApplication { get; }

    IPresenterAction<AppId, AppArchitectureType> OnOpenContextualMenu { get; }

    IPresenterAction<AppId> OnToggleFavorite { get; }

    IPresenterAction<ApplicationPackageId> OnReload { get; }

    IPresenterAction OnInitialize { get; }

    IPresenterAction OnStarted { get; }

    bool IsReloading();
}
