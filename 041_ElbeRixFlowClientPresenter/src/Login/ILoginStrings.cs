/*
 * Texts for the login screen: a disconnect label, a confirmation question and its two answers.
 */
namespace ElbeRix.Flow.Client.Presenter.Login
{
    public interface ILoginStrings
    {
        string Disconnect { get; }
        string AreYouSure { get; }
        string Yes { get; }
        string No { get; }
    }
}
