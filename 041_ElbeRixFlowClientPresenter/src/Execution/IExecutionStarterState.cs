/*
 * Records the page that started execution, with an optional application package and inbox, and
 * returns each of them separately.
 */
using Client.Glossary;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution;

public interface IExecutionStarterState
{
    void SetStarter(ExecutionStarterView starterView, IMaybe<ApplicationPackageId> package,
        IMaybe<AppVersionReference> inbox);

    ExecutionStarterView GetStarter();

    IMaybe<ApplicationPackageId> GetAppPackageInfo();

    IMaybe<AppVersionReference> GetInboxInfo();
}
