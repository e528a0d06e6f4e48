/*
 * Handles a consequence; contravariance lets a handler of a base type serve derived types.
 */
using ElbeRix.Flow.Client.Presenter.Services;

namespace ElbeRix.Flow.Client.Presenter.Services
{
    public interface IConsequenceHandler<in TConsequence>
    {
        void Handle(TConsequence consequence);
    }
}
