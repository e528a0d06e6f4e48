using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution;
using ElbeRix.Flow.Server.DataSource.FileBased.Crud;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Json;

namespace Exporter.Tests;

public class ExecutionArchiverTests
{
    // A run without an archive store flags everything older than 1 day; a later run into an archive
    // store with 10 days copies only the older task, so the newer one must stay in the live store.
    [Fact]
    public void ArchivingIntoAStoreKeepsFlaggedRowsItDidNotCopy()
    {
        var store = SqliteCrudStore.InMemory();
        var archive = SqliteCrudStore.InMemory();
        var source = new CrudExecutionSource(store, archive, new CrudStoreSerializer(new JsonDotNetSerializer()), null);
        source.Initialize();
        var recent = Guid.NewGuid();
        var old = Guid.NewGuid();
        source.InsertHandover(new ServerExecutionInfo { HandoverIdentity = recent, CreationDate = DateTime.Now.AddDays(-3) });
        source.InsertHandover(new ServerExecutionInfo { HandoverIdentity = old, CreationDate = DateTime.Now.AddDays(-30) });

        new ExecutionArchiver(store).Archive(1);
        new ExecutionArchiver(store, archive).Archive(10);

        Assert.Equal(new[] { recent, old }, source.GetExecutions(true).Select(e => e.HandoverIdentity));
    }
}
