// Stand-in for IBM's DB2 .NET provider (IBM.Data.DB2.Core): NuGet does not serve it, and the served
// Net.IBM.Data.Db2-lnx needs a DB2 server, which can't be had here. It keeps the members the DB2
// connector service (066) calls and hands the SQL on to SQLite (Microsoft.Data.Sqlite): the connection
// string's Database names an existing SQLite file, DB2's positional '?' parameters become SQLite's
// numbered ones, and SQLite's own errors come back as they are. Server, UID and PWD are not checked.
using System.Data;
using System.Data.Common;
using System.Text;
using Microsoft.Data.Sqlite;

namespace IBM.Data.DB2.Core;

/// <summary>
/// DB2Command.Run ties these types together: on each execution it builds a new SqliteCommand from
/// the inner SQLite connection and transaction of the DB2Connection and DB2Transaction it was
/// given, so a command needs its Connection (and any Transaction) set before it runs.
/// </summary>
public sealed class DB2ConnectionStringBuilder : DbConnectionStringBuilder
{
    public string UserID { get => Get("UID"); set => this["UID"] = value; }
    public string Password { get => Get("PWD"); set => this["PWD"] = value; }
    public string Server { get => Get("Server"); set => this["Server"] = value; }
    public string Database { get => Get("Database"); set => this["Database"] = value; }

    private string Get(string key) => TryGetValue(key, out var value) ? value?.ToString() : null;
}

public sealed class DB2Connection : DbConnection
{
    private string connectionString;

    public DB2Connection(string connectionString) => ConnectionString = connectionString;

    internal SqliteConnection Inner { get; private set; }

    public override string ConnectionString
    {
        get => connectionString;
        set
        {
            connectionString = value;
            var database = new DB2ConnectionStringBuilder { ConnectionString = value }.Database;
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = database, Mode = SqliteOpenMode.ReadWrite, Pooling = false }.ToString());
        }
    }

    public override string Database => Inner.DataSource;
    public override string DataSource => Inner.DataSource;
    public override string ServerVersion => Inner.ServerVersion;
    public override ConnectionState State => Inner.State;
    public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();
    public override void Open() => Inner.Open();
    public override void Close() => Inner.Close();
    public new DB2Transaction BeginTransaction() => new(this, Inner.BeginTransaction());
    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => new DB2Transaction(this, Inner.BeginTransaction(isolationLevel));
    protected override DbCommand CreateDbCommand() => new DB2Command { Connection = this };

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            Inner.Dispose();
        base.Dispose(disposing);
    }
}

public sealed class DB2Transaction : DbTransaction
{
    private readonly DB2Connection connection;

    internal DB2Transaction(DB2Connection connection, SqliteTransaction inner)
    {
        this.connection = connection;
        Inner = inner;
    }

    internal SqliteTransaction Inner { get; }
    protected override DbConnection DbConnection => connection;
    public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
    public override void Commit() => Inner.Commit();
    public override void Rollback() => Inner.Rollback();

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            Inner.Dispose();
        base.Dispose(disposing);
    }
}

public sealed class DB2Command : DbCommand
{
    // Holds the parameters as the caller adds them, in order; each run binds them to the numbered
    // placeholders.
    private readonly SqliteCommand parameters = new();

    public override string CommandText { get; set; }
    public override int CommandTimeout { get; set; } = 30;
    public override CommandType CommandType { get; set; } = CommandType.Text;
    public override bool DesignTimeVisible { get; set; }
    public override UpdateRowSource UpdatedRowSource { get; set; }
    protected override DbConnection DbConnection { get; set; }
    protected override DbParameterCollection DbParameterCollection => parameters.Parameters;
    protected override DbTransaction DbTransaction { get; set; }

    /// <summary>
    /// Cancel and Prepare do nothing in this stub, whereas the IBM provider attempts to cancel a
    /// running command and prepares the statement on the server.
    /// </summary>
    public override void Cancel() { }
    public override void Prepare() { }
    protected override DbParameter CreateDbParameter() => new SqliteParameter();
    public override int ExecuteNonQuery() => Run().ExecuteNonQuery();
    public override object ExecuteScalar() => Run().ExecuteScalar();
    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Run().ExecuteReader(behavior);

    private SqliteCommand Run()
    {
        var text = new StringBuilder();
        var inLiteral = false;
        var position = 0;
        foreach (var c in CommandText)
        {
            inLiteral ^= c == '\'';
            text.Append(c);
            if (c == '?' && !inLiteral)
                text.Append(++position);
        }
        var command = new SqliteCommand(text.ToString(), ((DB2Connection)DbConnection).Inner, ((DB2Transaction)DbTransaction)?.Inner) { CommandTimeout = CommandTimeout };
        position = 0;
        foreach (SqliteParameter parameter in parameters.Parameters)
            command.Parameters.AddWithValue("?" + ++position, parameter.Value ?? DBNull.Value);
        return command;
    }
}
