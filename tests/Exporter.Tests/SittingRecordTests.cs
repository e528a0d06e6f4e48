/*
 * Stores a session, then a sitting built from it, in a CrudSessionSource on an in-memory SQLite
 * store. It reads the sitting back by its key to check that the device token given at creation is
 * kept.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Session;
using ElbeRix.Flow.Server.DataSource.FileBased.Crud;
using ElbeRix.Flow.Server.DC;

namespace Exporter.Tests;

public class SittingRecordTests
{
    [Fact]
    public void AStoredSittingKeepsItsDeviceToken()
    {
        var source = new CrudSessionSource(SqliteCrudStore.InMemory());
        source.Initialize();
        var session = ServerSession.Create("jdoe");
        // The session is stored first, and the sitting built from it is stored afterwards.
        source.StoreSession(session);
        var sitting = ServerSitting.Create(session, "phone", SharedClientType.Android, Guid.NewGuid(), DateTime.UtcNow, "token-1");

        source.StoreSitting(sitting);

        Assert.Equal("token-1", source.GetSittingOrNull(sitting.SittingKey).DeviceToken);
    }
}
