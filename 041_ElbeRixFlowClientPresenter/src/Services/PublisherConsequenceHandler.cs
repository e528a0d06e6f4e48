/*
 * Forwards each consequence, unchanged, to an injected publisher, so subscribers of that publisher
 * react instead of this class.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Services
{
    public class PublisherConsequenceHandler<T> : IConsequenceHandler<T>
    {
        private readonly IPublisher<T> _publisher;

        public PublisherConsequenceHandler(IPublisher<T> publisher)
        {
            _publisher = publisher;
        }

        public void Handle(T consequence)
        {
            _publisher.Publish(consequence);
        }
    }
}
