/*
 * Presenter actions for the search view. Search takes the text with an optional package id. Others
 * open an app's contextual menu with its architecture type and start an app, either normally or
 * with the latest version in diagnostic mode. Favorite, inbox, restart and stop each take an
 * AppId.
 */
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Search;

public interface ISearchViewPresenter : IPagePresenter<ISearchView>
{
    IPresenterAction OnInitialize { get; }

    IPresenterAction<string, ApplicationPackageId?> OnSearch { get; }

    IPresenterAction<SearchResultApp, AppArchitectureType> OnOpenContextualMenu { get; }

    IPresenterAction<StartApplicationParameters> OnStartApplication { get; }

    IPresenterAction<StartApplicationParameters> OnStartApplicationWithLatestVersionInDiagnosticMode { get; }

    IPresenterAction<AppId> OnToggleFavorite { get; }

    IPresenterAction<AppId> OnOpenInbox { get; }

    IPresenterAction<AppId> OnRestartApplication { get; }

    IPresenterAction<AppId> OnStopApplication { get; }
}
