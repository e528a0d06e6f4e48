using Elberix.Connector.Service.Core.Areas.Configuration.Authentication.DBModel;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

/// <summary>
/// An empty subclass that closes the generic configuration base over GreeterConfiguration, giving
/// the authentication row a concrete owner type.
/// </summary>
public class GreeterConfigurationDb : Elberix.Connector.Service.Core.Areas.Configuration.DBModel.ConnectorConfigurationBase<GreeterConfiguration>
{
}

/// <summary>
/// A configuration's authentication put into its stored row and read back from it.
/// </summary>
public class AuthenticationTests
{
    [Fact]
    public void ClientCredentialsKeepTheirExtraQueryParameters()
    {
        var credentials = new ClientCredentials { AccessTokenUrl = "https://login.example/token", ClientId = "greeter", ClientSecret = "secret", Scope = "api", ExtraQueryParams = "audience=greeter" };

        var stored = ClientAuthentication<GreeterConfigurationDb, GreeterConfiguration, RuntimeMode>.FromDomainObject(credentials, new GreeterConfigurationDb());

        Assert.Equal("audience=greeter", ((ClientCredentials)stored!.ToDomainAuthentication()).ExtraQueryParams);
    }
}
