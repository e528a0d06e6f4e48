/*
 * Has no data; the fact that this case was chosen in a Failure is the whole signal.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling
{
    public class ThiefConsequence
    {
    }
}
