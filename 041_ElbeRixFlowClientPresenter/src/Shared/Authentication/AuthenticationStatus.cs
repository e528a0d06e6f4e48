/*
 * Authentication outcomes; Failure is 0 and default, and Failed and Postponed alias Failure and
 * Busy.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Authentication
{
    public enum AuthenticationStatus
    {
        Failure,
        Success,
        Busy,
        NotApplicable,
        Failed = Failure,
        Postponed = Busy
    }
}
