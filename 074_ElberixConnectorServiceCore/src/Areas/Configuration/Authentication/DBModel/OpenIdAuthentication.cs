using System.ComponentModel.DataAnnotations.Schema;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.DBModel;

/// <summary>
///  Represents the OpenId authentication configuration in the helper database.
/// </summary>
public class OpenIdAuthentication<T, TU, TMode> : ClientAuthentication<T, TU, TMode>
  where T : ConnectorConfigurationBase<TU>
  where TU : Elberix.Connector.Shared.Configuration.Model.ConnectorConfigurationBase, new()
{
  /// <summary>
  ///  Converts automapper class to domain class.
  /// </summary>
  /// <returns>Instance of domain class.</returns>
  public OpenIdAuthentication ToDomain()
  {
    // This flow has no settings of its own, so only the key and the parent key are carried across.
    return new OpenIdAuthentication
    {
      Id = Id,
      ParentId = ParentId
    };
  }

  /// <summary>
  ///  Initializes a new instance from the domain class.
  /// </summary>
  /// <param name="domainObject">Domain class.</param>
  /// <param name="parent">Parent configuration object.</param>
  /// <returns>Instance of automapper class.</returns>
  public static OpenIdAuthentication<T, TU, TMode> FromDomain(OpenIdAuthentication domainObject, T parent)
  {
    // Only Parent, Id and ParentId are set; nothing else is read from the domain object.
    return new OpenIdAuthentication<T, TU, TMode>
    {
      Parent = parent,

      Id = domainObject.Id,
      ParentId = domainObject.ParentId
    };
  }

  /// <inheritdoc />
  public override IClientAuthentication ToDomainAuthentication()
  {
    // Returns the OpenIdAuthentication domain object through the base interface.
    return ToDomain();
  }
}
