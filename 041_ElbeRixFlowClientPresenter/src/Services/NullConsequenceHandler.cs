/*
 * Handler for any consequence type that does nothing with what it receives.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Services
{
    public class NullConsequenceHandler<T> : IConsequenceHandler<T>
    {
        public void Handle(T consequence)
        {
        }
    }
}
