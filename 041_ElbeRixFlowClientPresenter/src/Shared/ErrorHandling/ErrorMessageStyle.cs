/*
 * Error message kinds: technical, user fixable or network.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling
{
    public enum ErrorMessageStyle
    {
        TechnicalError,
        UserFixable,
        NetworkError
    }
}
