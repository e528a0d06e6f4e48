/*
 * Builds an OIDC login client from a configuration, such as the one IOidcHandler.GetConfig yields.
 */
namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
	public interface IOidcClientFactory
	{
		IOidcLoginClient CreateClient(OidcConfiguration configuration);
	}
}
