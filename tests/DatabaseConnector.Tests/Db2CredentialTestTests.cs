using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Database.Db2.DbContext;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;

public class Db2CredentialTestTests
{
    [Fact]
    public async Task ThePlaceholderPasswordIsNotReplacedByTheStoredOneForAnEditedHost()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.Database.Db2.Startup, DatabaseConnectorSqliteDbContext>();
        var context = service.Get<IRequestContextFactory>().CreateInternalAdHocContext();
        var stored = new Db2DatabaseConnectorConfiguration { Name = "sample", HostName = "db.example", DatabaseName = "SAMPLE", Username = "db2inst1", Password = "secret" };
        var repository = service.Get<IConfigurationRepository<Db2DatabaseConnectorConfiguration>>();
        await repository.AddConfigurationAsync(stored, "admin", [], context, default);
        var edited = new Db2DatabaseConnectorConfiguration { Id = (await repository.GetAllConfigurationsAsync(default)).Single().Id, Name = "sample", HostName = "other.example", DatabaseName = "SAMPLE", Username = "db2inst1", Password = "FD7BA789-4D47-434B-8BF1-7100F3164298" };

        await service.Get<IConfigurationValidationService<Db2DatabaseConnectorConfiguration>>().TestCredentialsAsync(edited, "admin", context, default);

        // The connection to the edited host is built from this object: the stored password must not be in it.
        Assert.NotEqual("secret", edited.Password);
    }
}
