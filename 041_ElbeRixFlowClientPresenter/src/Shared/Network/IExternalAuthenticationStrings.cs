/*
 * Supplies text for a cancelled authentication and for a device lacking a required browser.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public interface IExternalAuthenticationStrings
    {
        string AuthenticationCancelled { get; }
        string DeviceMissingRequiredBrowser { get; }
    }
}
