/*
 * Declares two empty classes and the entity for the no-authentication case, which has no
 * credentials and so maps only Id and ParentId to and from the shared NoAuthentication domain
 * type.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.DBModel;

public class DesignTimeMode;

public class RuntimeMode;

public class NoAuthentication<T, TU, TMode> : ClientAuthentication<T, TU, TMode> where T : ConnectorConfigurationBase<TU> where TU: ConnectorConfigurationBase, new()
{
    public Elberix.Connector.Shared.Configuration.Model.Authentication.NoAuthentication ToDomain()
    {
        return new Elberix.Connector.Shared.Configuration.Model.Authentication.NoAuthentication {Id = Id, ParentId = ParentId};
    }

    /// <summary>
    /// Sets Parent to the passed entity, and also copies ParentId from the domain object.
    /// </summary>
    public static NoAuthentication<T, TU, TMode> FromDomain(Elberix.Connector.Shared.Configuration.Model.Authentication.NoAuthentication domainObject, T parent)
    {
        return new NoAuthentication<T, TU, TMode>() {Parent = parent, Id = domainObject.Id, ParentId = domainObject.ParentId};
    }

    /// <summary>
    /// Replaces the base null result, so callers holding only the base type get a NoAuthentication
    /// domain object.
    /// </summary>
    public override IClientAuthentication ToDomainAuthentication()
    {
        return ToDomain();
    }
}
