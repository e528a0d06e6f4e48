using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.DBModel;

public class ClientAuthentication<T, TU, TMode> where T : ConnectorConfigurationBase<TU> where TU: ConnectorConfigurationBase, new()
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public Guid Id { get; set; }
    public Guid? ParentId { get; set; }

    /// <summary>
    /// TST is marked as a key column alongside Id and is also the second column of the foreign key
    /// below, so a row points at one parent row chosen by both its id and its timestamp.
    /// </summary>
    [Key]
    public DateTime TST { get; set; }

    [ForeignKey("ParentId, TST")]
    public virtual T? Parent { get; set; }

    /// <summary>
    /// A row whose type does not override this maps to null, so callers must handle a null domain
    /// object.
    /// </summary>
    public virtual IClientAuthentication? ToDomainAuthentication() => null;

    /// <summary>
    /// Dispatches on the runtime type of domainObject. A null input, or a type with no matching
    /// case, falls through to the discard and yields null rather than throwing.
    /// </summary>
    public static ClientAuthentication<T, TU, TMode>? FromDomainObject(IClientAuthentication? domainObject, T parent)
        => domainObject switch
        {
            NoAuthentication noAuthentication => NoAuthentication<T, TU, TMode>.FromDomain(noAuthentication, parent),
            BasicAuthentication basicAuthentication => BasicAuthentication<T, TU, TMode>.FromDomain(basicAuthentication, parent),
            AuthorizationCode authCodeAuthentication => OAuth2AuthorizationCodeAuthentication<T, TU, TMode>.FromDomain(authCodeAuthentication, parent),
            ClientCredentials clientCredentialsAuthentication => OAuth2ClientCredentialsAuthentication<T, TU, TMode>.FromDomain(clientCredentialsAuthentication, parent),
            PasswordCredentials passwordCredentialsAuthentication => OAuth2PasswordCredentialsAuthentication<T, TU, TMode>.FromDomain(passwordCredentialsAuthentication, parent),
            OpenIdAuthentication openIdAuthentication => OpenIdAuthentication<T, TU, TMode>.FromDomain(openIdAuthentication, parent),
            _ => null
        };
}

public class BasicAuthentication<T, TU, TMode>  : ClientAuthentication<T, TU, TMode> where T : ConnectorConfigurationBase<TU> where TU: ConnectorConfigurationBase, new()
{
    public string? Username { get; set; }

    [Encrypted]
    public string? Password { get; set; }

    public Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication ToDomain()
    {
        return new Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication
        {
            Id = Id, ParentId = ParentId, Username = Username, Password = Password
        };
    }

    /// <summary>
    /// Attaches the given parent entity and copies Id, ParentId and both credentials straight from
    /// the domain object.
    /// </summary>
    public static BasicAuthentication<T, TU, TMode> FromDomain(Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication domainObject, T parent)
    {
        return new BasicAuthentication<T, TU, TMode>
        {
            Username = domainObject.Username, Password = domainObject.Password, Parent = parent, Id = domainObject.Id, ParentId = domainObject.ParentId
        };

    }
    public override IClientAuthentication ToDomainAuthentication()
    {
        return ToDomain();
    }
}
