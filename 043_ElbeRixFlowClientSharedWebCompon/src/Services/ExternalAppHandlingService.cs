/*
 * Fills the external app handling contract with members that each throw NotSupportedException.
 * Deep link results, external app launches and JSON saving are therefore unavailable in this
 * build, and callers must not invoke them.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

internal class ExternalAppHandlingService : IExternalHandlingService
{
    public void DeepLinkResult(bool result, Dictionary<string, string> @params, IMaybe<IUserStepPresenter> presenter)
    {
        throw new NotSupportedException();
    }

    public void LaunchExternalApp(Guid id, Guid identity, Func<ExternalClient, string> resolveUri)
    {
        throw new NotSupportedException();
    }

    public void SaveJson(StringWriter jsonWriter)
    {
        throw new NotSupportedException();
    }
}
