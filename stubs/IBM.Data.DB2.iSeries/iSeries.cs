// Stand-in for IBM's DB2 for i provider (IBM.Data.DB2.iSeries): it is Windows-only and NuGet does not
// serve it. The connection the DB2 for i runtime (071) opens hands its SQL on to the DB2 provider
// stand-in (stubs/IBM.Data.DB2.Core), which runs it on SQLite: the connection string's Database names an
// existing SQLite file. A connection that cannot be opened reports an iDB2Exception.
using System.Data;
using System.Data.Common;
using IBM.Data.DB2.Core;

namespace IBM.Data.DB2.iSeries;

public sealed class iDB2Exception : DbException
{
    public iDB2Exception(string message, string messageDetails, Exception inner) : base(message, inner) => MessageDetails = messageDetails;

    public string MessageDetails { get; }
}

public sealed class iDB2Connection : DbConnection
{
    private readonly DB2Connection inner;

    public iDB2Connection(string connectionString) => inner = new DB2Connection(connectionString);

    public override string ConnectionString { get => inner.ConnectionString; set => inner.ConnectionString = value; }
    public override string Database => inner.Database;
    public override string DataSource => inner.DataSource;
    public override string ServerVersion => inner.ServerVersion;
    public override ConnectionState State => inner.State;
    public override void ChangeDatabase(string databaseName) => inner.ChangeDatabase(databaseName);
    public override void Close() => inner.Close();
    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => inner.BeginTransaction(isolationLevel);
    protected override DbCommand CreateDbCommand() => inner.CreateCommand();

    public override void Open()
    {
        try
        {
            inner.Open();
        }
        catch (DbException e)
        {
            throw new iDB2Exception("SQL0000 Connection failed.", e.Message, e);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            inner.Dispose();
        base.Dispose(disposing);
    }
}
