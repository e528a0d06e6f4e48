/*
 * Stores a bearer token or basic credentials, clears them, and persists a session of type T.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public interface IAuthenticationContainer<in T>
    {
        void Put(BearerToken token);
        void Put(BasicAuthenticationCredentials credentials);
        void Clear();

        void Persist(T session);
    }
}
