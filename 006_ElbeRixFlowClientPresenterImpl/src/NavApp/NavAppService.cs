/*
 * Checks whether an app can be launched and returns either a verified launch outcome or an error
 * consequence with translated text. PrepareStartLatest reloads the client container's packages
 * first and then looks the app up. PrepareStartForVersion looks in the current state without
 * reloading, and its result is already complete when returned. Both paths return the logged-out
 * message when there is no client container, and the not-found message when the lookup fails. Both
 * then go through PrepareStartForApp.
 */
using ElbeRix.Flow.Client.Presenter.App.Local;
using ElbeRix.Flow.Client.Presenter.Application.Install;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;
using ElbeRix.Flow.Client.Presenter.NavApp;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;
using System.Collections.Immutable;
using Client.Core;
using Client.Core.Applications;
using System;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp
{
    public class NavAppService(
        ITranslatedStringsResolver translatedStringsResolver,
        IApplicationStateReader applicationStateReader,
        IReloadService reloadService,
        Action clearCachedNavAppPresenter) : INavAppService
    {
        public async Task<AppLaunchResult> PrepareStartLatest(AppId appId)
        {
            if (!applicationStateReader.GetClientContainer().TryGetValue(out var container))
            {
                return ErrorToStartWithMessage(x => x.NoSessionUserLoggedOutText);
            }

            // The reload is awaited with CancellationToken.None, so a caller cannot cancel it. The
            // app lookup below reads the state after the reload.
            await reloadService.ReloadPackages(container, CancellationToken.None);
            
            var state = container.GetState();
            if (!state.FindApp(appId).TryGetValue(out var app))
            {
                return ErrorToStartWithMessage(x => x.CouldNotFindApplicationVersionMessage);
            }
            
            return PrepareStartForApp(app.App, app.Pkg.Id);
        }

        public Task<AppLaunchResult> PrepareStartForVersion(AppVersionReference appVersionReference)
        {
            if (!applicationStateReader.GetClientContainer().TryGetValue(out var container))
            {
                return Task.FromResult(ErrorToStartWithMessage(x => x.NoSessionUserLoggedOutText));
            }
    
            var state = container.GetState();
            if (!state.FindAppWithVersion(appVersionReference).TryGetValue(out var appVersion))
            {
                return Task.FromResult(ErrorToStartWithMessage(x => x.CouldNotFindApplicationVersionMessage));
            }

            return Task.FromResult(PrepareStartForApp(appVersion.App, appVersion.PkgId));
        }

        private AppLaunchResult PrepareStartForApp(App app, ApplicationPackageId packageId)
        {
            // The cached presenter is cleared before the error check, so it is cleared even when
            // the app then fails to start.
            clearCachedNavAppPresenter();
            
            if (app.HasErrors)
            {
                return ErrorToStartWithMessage(x => x.CantStartApplicationSavedErrorsText);
            }

            // The reference is built from the found app's own AppId and VersionId. This means a
            // "latest" request leaves here bound to one concrete version, paired with the package
            // id it was found in.
            return new AppLaunchResult(new AppLaunchOutcome.NavAppVerified(
                new AppVersionReference(app.AppId, app.VersionId), packageId));
        }

        /// <summary>
        /// The title is always CouldNotOpenTitle. The selector picks only the message from the same
        /// resolved strings.
        /// </summary>
        private AppLaunchResult ErrorToStartWithMessage(Func<IApplicationStrings, string> getErrorMessage)
        {
            var strings = translatedStringsResolver.Resolve<IApplicationStrings>();
            return new AppLaunchResult(new ErrorMessageConsequence(
                strings.CouldNotOpenTitle, 
                getErrorMessage(strings),
                string.Empty));
        }
    }
}
