/*
 * Read side of the home navigation: server and user names, banner colour, offline workflows and
 * started or running jobs.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IHomeNavControllerQuerist
{
    string ServerName { get; }
    string LoginName { get; }
    string ThemeColorHexCodeForBanner();
    bool HasOfflineWorkflows();
    IMaybe<Guid> JobIdOfStartedWorkflow(Guid workflowId);
    bool HasRunningJob(Guid id);
}
