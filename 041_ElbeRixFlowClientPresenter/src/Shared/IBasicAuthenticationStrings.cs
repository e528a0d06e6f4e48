/*
 * Localized texts for a basic authentication prompt, inheriting IStrings.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared;

public interface IBasicAuthenticationStrings: IStrings
{
    string LogIn { get; }
    string Cancel { get; }
    string Username { get; }
    string Password { get; }
}
