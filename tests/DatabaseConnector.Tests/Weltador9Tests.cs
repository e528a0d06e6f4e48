using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model;
using Elberix.Connector.Database.WELTADOR9.DbContext;

public class Weltador9Tests
{
    [Fact]
    public async Task TheValidatorPingsTheInstance()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.Database.WELTADOR9.Startup, DatabaseConnectorSqliteDbContext>();
        var configuration = new WELTADOR9DatabaseConnectorConfiguration { Id = Guid.NewGuid(), Name = "erp", Username = "ifsapp", Password = "secret", RunAsFlowUser = "Yes" };
        await service.ValidatorPingsTheInstance(configuration, instance => configuration.Instance = instance);
    }
}
