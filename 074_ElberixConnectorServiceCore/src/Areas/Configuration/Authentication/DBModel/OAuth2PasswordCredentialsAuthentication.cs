using System.ComponentModel.DataAnnotations.Schema;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.DBModel;

/// <summary>
///  Represents the OAuth2 Resource Owner Password flow authentication configuration in the helper database.
/// </summary>
public class OAuth2PasswordCredentialsAuthentication<T, TU, TMode> : ClientAuthentication<T, TU, TMode>
  where T : ConnectorConfigurationBase<TU>
  where TU : Elberix.Connector.Shared.Configuration.Model.ConnectorConfigurationBase, new()
{
  /// <summary>
  ///  URL of the authorization server to obtain an access token.
  /// </summary>
  public string? AccessTokenUrl { get; set; }

  /// <summary>
  ///  Client ID.
  /// </summary>
  [Encrypted]
  public string? ClientId { get; set; }

  /// <summary>
  ///  Client Secret.
  /// </summary>
  [Encrypted]
  public string? ClientSecret { get; set; }

  /// <summary>
  ///  Username.
  /// </summary>
  public string? Username { get; set; }

  /// <summary>
  ///  Password.
  /// </summary>
  [Encrypted]
  public string? Password { get; set; }

  /// <summary>
  /// Requested scope.
  /// </summary>
  public string? Scope { get; set; }

  /// <summary>
  /// Converts automapper class to domain class.
  /// </summary>
  /// <returns>Instance of domain class.</returns>
  public PasswordCredentials ToDomain()
  {
    // Copies all six fields, including the three marked Encrypted (ClientId, ClientSecret,
    // Password), unchanged; Username is not marked and is stored as given. New properties need
    // mapping here and in FromDomain.
    return new PasswordCredentials
    {
      // OAuth2Authentication properties
      Id = Id,
      ParentId = ParentId,

      AccessTokenUrl = AccessTokenUrl,
      ClientId = ClientId,
      ClientSecret = ClientSecret,
      Username = Username,
      Password = Password,
      Scope = Scope
    };
  }

  /// <summary>
  ///  Initializes a new instance from the domain class.
  /// </summary>
  /// <param name="domainObject">Domain class.</param>
  /// <param name="parent">Parent configuration object.</param>
  /// <returns>Instance of automapper class.</returns>
  public static OAuth2PasswordCredentialsAuthentication<T, TU, TMode> FromDomain(PasswordCredentials domainObject,
    T parent)
  {
    // Parent comes from the caller because the domain object holds only ParentId; both should
    // refer to the same configuration.
    return new OAuth2PasswordCredentialsAuthentication<T, TU, TMode>
    {
      // Key
      Id = domainObject.Id,
      ParentId = domainObject.ParentId,

      // Navigational properties
      Parent = parent,

      // Own, scalar properties
      Scope = domainObject.Scope,

      AccessTokenUrl = domainObject.AccessTokenUrl,
      ClientId = domainObject.ClientId,
      ClientSecret = domainObject.ClientSecret,
      Username = domainObject.Username,
      Password = domainObject.Password
    };
  }

  /// <inheritdoc />
  public override IClientAuthentication ToDomainAuthentication()
  {
    // Returns the PasswordCredentials domain object through the base interface.
    return ToDomain();
  }
}
