/*
 * Contract for an authorization definition: a name, a description and a read-only type label.
 */
namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    public interface IAuthorizationDefinition
    {
        string Name { get; set; }

        string Description { get; set; }

        string AuthenticationType { get; }
    }
}
