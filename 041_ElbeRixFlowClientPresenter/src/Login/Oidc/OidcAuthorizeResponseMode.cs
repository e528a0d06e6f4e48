/*
 * Authorize response modes: FormPost, value 0 and the default, and Redirect.
 */
namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
	public enum OidcAuthorizeResponseMode
	{
		FormPost,
		Redirect
	}
}
