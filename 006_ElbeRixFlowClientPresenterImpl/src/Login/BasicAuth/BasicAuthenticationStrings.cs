/*
 * Supplies the translated texts for the basic-authentication login form; Username and Password
 * return the hint-text translations.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Login.BasicAuth;

public class BasicAuthenticationStrings(Translations translations) : IBasicAuthenticationStrings
{
    public string LogIn => translations.LogIn;
    public string Cancel => translations.Cancel;
    public string Username => translations.UsernameHintText;
    public string Password => translations.PasswordHintText;
}
