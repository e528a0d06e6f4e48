/*
 * Pairs authentication info of any type with an authentication definition.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Authentication
{
    public class RefreshAuthentication<T>
    {
        public T AuthenticationInfo { get; set; }
        public ClientAuthenticationDefinition AuthenticationDefinition { get; set; }
    }
}
