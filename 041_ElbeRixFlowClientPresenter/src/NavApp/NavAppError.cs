/*
 * Error kinds that NavApp operations report through their Result values.
 */
namespace ElbeRix.Flow.Client.Presenter.NavApp;

public enum NavAppError
{
    Unknown,
    WorkflowNotFound,
}
