/*
 * Supplies the ILoginStrings texts by reading each one from the injected Translations on every
 * access, so nothing is cached here.
 */
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Login;

public class LoginStrings : ILoginStrings
{
    public LoginStrings(Translations translations)
    {
        _translations = translations;
    }

    public string Disconnect => _translations.Disconnect;
    public string AreYouSure => _translations.AreYouSure;
    public string Yes => _translations.Yes;
    public string No => _translations.No;

    private readonly Translations _translations;
}
