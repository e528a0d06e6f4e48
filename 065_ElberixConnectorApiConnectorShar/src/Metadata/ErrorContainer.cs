using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata;

/// <summary>
///     Represents an container used when returning error details about an not already failed response
/// </summary>
/// <seealso cref="OperationContainer" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class ErrorContainer : Model.OperationContainer
{
    /// <summary>
    ///     Represents the identifier of the virtual operation node id for the container displaying error details
    /// </summary>
    public const string ErrorNodeIdentifier =
        "errorNode82B38BC9-0FF6-4F7E-8075-958227C20877";

    /// <summary>
    ///     Initializes a new instance of the <see cref="ErrorContainer" /> class.
    /// </summary>
    /// <param name="displayName">Display name to use for the container</param>
    public ErrorContainer(string displayName)
    {
        // The display name is the only value callers supply; everything else stays at the base
        // container defaults.
        DisplayName = displayName;
        // Every error container shares this fixed identifier, so receivers can tell the error node
        // apart from real containers by comparing against ErrorNodeIdentifier.
        Identifier = ErrorNodeIdentifier;
    }
}
