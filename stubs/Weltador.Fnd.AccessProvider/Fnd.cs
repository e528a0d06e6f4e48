// Stand-in for Weltador.Fnd.AccessProvider, the client of the WELTADOR application server (not served,
// and no application server can be had here). It keeps the members the ADO.NET wrapper (042) and the
// connection pool (008) call: an FndConnection's ConnectionString names a SQLite file, its PL/SQL and
// select commands run their statements there with ':name' bind variables, and, as on the server, a
// session's changes stay in one transaction until a COMMIT or ROLLBACK statement. Credentials, run-as
// users and tokens are kept, not checked.
using System.Collections;
using System.Data;
using Microsoft.Data.Sqlite;
using Weltador.Fnd.AccessProvider.Activity;
using Weltador.Fnd.AccessProvider.Db;

namespace Weltador.Fnd.AccessProvider
{
    public class FndException : Exception
    {
        public FndException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class FndDebugSettings
    {
        public bool DebugMode { get; set; }
    }

    public class FndConnection
    {
        internal FndServer Server { get; private set; }
        private string connectionString;

        public string ConnectionString
        {
            get => connectionString;
            set { connectionString = value; Server?.Dispose(); Server = null; }
        }

        public bool CatchExceptions { get; set; }
        public bool InteractiveMode { get; set; }
        public bool AsynchronousMode { get; set; }
        public FndDebugSettings DebugSettings { get; set; } = new();
        public int ConnectionTimeout { get; set; } = 60000;
        public string RunAs { get; set; }
        public string UserName { get; private set; }
        public string AccessToken { get; private set; }

        public void SetCredentials(string userName, string password) => UserName = userName;

        public void SetToken(string accessToken) => AccessToken = accessToken;

        internal FndServer Session => Server ??= new FndServer(connectionString, DebugSettings);
    }

    public enum FndAttributeType { Text, Long, Binary, Bool, TimeStamp, Date, Time, Decimal, Number, Integer }

    public abstract class FndAttribute
    {
        internal object Raw;
        public bool IsNull { get; set; } = true;
        public bool Existent => true;
        public bool IsInvalidValue => false;
        public abstract FndAttributeType GetAttributeType();
        public override string ToString() => IsNull ? "" : Convert.ToString(Raw, System.Globalization.CultureInfo.InvariantCulture);

        internal static FndAttribute Of(FndAttributeType type) => type switch
        {
            FndAttributeType.Long => new FndTextAttribute(), FndAttributeType.Binary => new FndBinaryAttribute(),
            FndAttributeType.Bool => new FndBoolAttribute(), FndAttributeType.TimeStamp => new FndTimeStampAttribute(),
            FndAttributeType.Date => new FndDateAttribute(), FndAttributeType.Time => new FndTimeAttribute(),
            FndAttributeType.Decimal => new FndDecimalAttribute(), FndAttributeType.Number => new FndNumberAttribute(),
            FndAttributeType.Integer => new FndIntegerAttribute(), _ => new FndAlphaAttribute()
        };
    }

    public abstract class FndAttribute<T> : FndAttribute
    {
        public void SetValue(T value) { Raw = value; IsNull = value == null; }
        public T GetValue() => IsNull ? default : (T)Convert.ChangeType(Raw, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        public T GetValue(T valueIfNull) => IsNull ? valueIfNull : GetValue();
    }

    public class FndAlphaAttribute : FndAttribute<string> { public override FndAttributeType GetAttributeType() => FndAttributeType.Text; }
    public class FndTextAttribute : FndAlphaAttribute { public override FndAttributeType GetAttributeType() => FndAttributeType.Long; }
    public class FndBinaryAttribute : FndAttribute<byte[]> { public override FndAttributeType GetAttributeType() => FndAttributeType.Binary; }
    public class FndBoolAttribute : FndAttribute<bool> { public override FndAttributeType GetAttributeType() => FndAttributeType.Bool; }
    public class FndTimeStampAttribute : FndAttribute<DateTime> { public override FndAttributeType GetAttributeType() => FndAttributeType.TimeStamp; }
    public class FndDateAttribute : FndTimeStampAttribute { public override FndAttributeType GetAttributeType() => FndAttributeType.Date; }
    public class FndTimeAttribute : FndTimeStampAttribute { public override FndAttributeType GetAttributeType() => FndAttributeType.Time; }
    public class FndDecimalAttribute : FndAttribute<decimal> { public override FndAttributeType GetAttributeType() => FndAttributeType.Decimal; }
    public class FndNumberAttribute : FndAttribute<double> { public override FndAttributeType GetAttributeType() => FndAttributeType.Number; }
    public class FndIntegerAttribute : FndAttribute<long> { public override FndAttributeType GetAttributeType() => FndAttributeType.Integer; }

    public class FndDataColumn
    {
        public string Name { get; internal set; }
        public int Ordinal { get; internal set; }
        public FndAttributeType Type { get; internal set; }
    }

    public class FndDataColumnCollection : List<FndDataColumn>
    {
        public FndDataColumn this[string name] => Find(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    public class FndDataRow
    {
        private readonly FndDataColumnCollection columns;
        private readonly FndAttribute[] values;

        internal FndDataRow(FndDataColumnCollection columns, FndAttribute[] values)
        {
            this.columns = columns;
            this.values = values;
        }

        public FndAttribute this[int index] => values[index];
        public FndAttribute this[string name] => values[columns.IndexOf(columns[name])];
    }

    public class FndDataTable
    {
        public FndDataColumnCollection Columns { get; } = new();
        public List<FndDataRow> Rows { get; } = new();
    }
}

namespace Weltador.Fnd.AccessProvider.Activity
{
    /// <summary>A server activity's context; commands made in it run on its connection.</summary>
    public class FndActivityContext
    {
        public FndActivityContext(FndConnection connection) => Connection = connection;
        public FndConnection Connection { get; }
        public bool AsynchronousMode { get; set; }
    }
}

namespace Weltador.Fnd.AccessProvider.PLSQL
{
    public enum FndBindVariableDirection { In, Out, InOut }

    public class FndBindVariable
    {
        public FndBindVariable(FndBindVariableDirection direction, string name, FndAttribute value, string debugName = null)
        {
            Direction = direction;
            Name = name;
            Value = value;
        }

        public FndBindVariableDirection Direction { get; }
        public string Name { get; }
        public FndAttribute Value { get; }
    }

    public class FndPLSQLCommand
    {
        private readonly FndConnection connection;

        public FndPLSQLCommand(FndConnection connection) => this.connection = connection;
        public FndPLSQLCommand(FndActivityContext context) : this(context.Connection) { }

        public string CommandText { get; set; }
        public string DebugAppStackFrame { get; set; }
        public string DebugContextName { get; set; }
        public List<FndBindVariable> BindVariables { get; } = new();

        public void ExecuteNonQuery() => connection.Session.Execute(CommandText, BindVariables, null);

        private protected FndDataTable Select() => connection.Session.Execute(CommandText, BindVariables, new FndDataTable());
    }

    /// <summary>Commands to run together (made by the wrapper, nothing runs them).</summary>
    public class FndPLSQLCommandCollection : List<FndPLSQLCommand>
    {
        public FndPLSQLCommandCollection(FndConnection connection) { }
        public FndPLSQLCommandCollection(FndActivityContext context) { }
    }

    public class FndPLSQLSelectCommand : FndPLSQLCommand
    {
        private readonly Dictionary<string, FndAttributeType> columnTypes = new(StringComparer.OrdinalIgnoreCase);

        public FndPLSQLSelectCommand(FndConnection connection) : base(connection) { }
        public FndPLSQLSelectCommand(FndActivityContext context) : base(context) { }

        /// <summary>Names the type a selected column is read as.</summary>
        public void AddSelectColumnMeta(FndAttributeType type, int maxLength, string name) => columnTypes[name] = type;

        public FndDataTable ExecuteReader(string debugInfo) => Typed(Select());

        public FndPLSQLSelectCommandReader ExecuteCursorReader(string debugInfo, int fetchSize) => new(Typed(Select()));

        private FndDataTable Typed(FndDataTable table)
        {
            foreach (var column in table.Columns.Where(c => columnTypes.ContainsKey(c.Name)))
                column.Type = columnTypes[column.Name];
            return table;
        }
    }

    public enum FndPLSQLSelectCommandReaderState { Empty, Open, Closed }

    public class FndPLSQLSelectCommandReader : IEnumerable
    {
        private readonly FndDataTable table;

        internal FndPLSQLSelectCommandReader(FndDataTable table)
        {
            this.table = table;
            State = table.Rows.Count == 0 ? FndPLSQLSelectCommandReaderState.Empty : FndPLSQLSelectCommandReaderState.Open;
        }

        public FndPLSQLSelectCommandReaderState State { get; private set; }
        /// <summary>Rows per round trip; the stand-in reads all rows at once.</summary>
        public int FetchSize { get; set; }
        public FndDataColumnCollection Schema => table.Columns;
        public IEnumerator GetEnumerator() => table.Rows.GetEnumerator();
        public void Close() => State = FndPLSQLSelectCommandReaderState.Closed;
    }
}

namespace Weltador.Fnd.AccessProvider.Db
{
    /// <summary>The session on the application server: here a SQLite connection and its open transaction.</summary>
    internal sealed class FndServer : IDisposable
    {
        private readonly SqliteConnection connection;
        private readonly FndDebugSettings debug;
        private SqliteTransaction transaction;

        public FndServer(string database, FndDebugSettings debug)
        {
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = database, Pooling = false }.ToString());
            connection.Open();
            this.debug = debug;
            // The server ends a client's sessions when its process or app domain ends (an open transaction rolls back
            // here rather than in a finalizer, which crashes Mono).
            AppDomain.CurrentDomain.ProcessExit += (_, _) => Dispose();
            AppDomain.CurrentDomain.DomainUnload += (_, _) => Dispose();
        }

        public FndDataTable Execute(string statement, List<PLSQL.FndBindVariable> bindVariables, FndDataTable result)
        {
            Core.Diagnostics.FndTrace.Statement(debug, statement);
            var verb = statement.Trim().TrimEnd(';').ToUpperInvariant();
            if (verb is "COMMIT" or "ROLLBACK")
            {
                if (verb == "COMMIT") transaction?.Commit(); else transaction?.Rollback();
                transaction = null;
                return result;
            }
            transaction ??= connection.BeginTransaction(deferred: true);
            using var command = new SqliteCommand(statement, connection, transaction);
            foreach (var variable in bindVariables.Where(v => v.Direction != PLSQL.FndBindVariableDirection.Out))
                command.Parameters.AddWithValue(":" + variable.Name, variable.Value.IsNull ? DBNull.Value : variable.Value.Raw);
            if (result == null)
            {
                command.ExecuteNonQuery();
                return null;
            }
            using var reader = command.ExecuteReader();
            for (var i = 0; i < reader.FieldCount; i++)
                result.Columns.Add(new FndDataColumn { Name = reader.GetName(i), Ordinal = i, Type = TypeOf(reader.GetFieldType(i)) });
            while (reader.Read())
                result.Rows.Add(new FndDataRow(result.Columns, result.Columns.Select(c => Value(c.Type, reader.GetValue(c.Ordinal))).ToArray()));
            return result;
        }

        private static FndAttributeType TypeOf(Type type) =>
            type == typeof(long) ? FndAttributeType.Integer : type == typeof(double) ? FndAttributeType.Number
            : type == typeof(byte[]) ? FndAttributeType.Binary : FndAttributeType.Text;

        private static FndAttribute Value(FndAttributeType type, object value)
        {
            var attribute = FndAttribute.Of(type);
            attribute.Raw = value is DBNull ? null : value;
            attribute.IsNull = value is DBNull;
            return attribute;
        }

        public void Dispose() => connection.Dispose();
    }
}

namespace Weltador.Fnd.Core
{
    /// <summary>Client settings (appSettings "Fnd.{name}" in the real client): read from environment variables FND_{name}.</summary>
    public static class FndSettingsReader
    {
        public static string GetValue(string name) => Environment.GetEnvironmentVariable("FND_" + name);
    }
}

namespace Weltador.Fnd.Core.Diagnostics
{
    internal static class FndTrace
    {
        /// <summary>With debug mode on, each statement sent to the server is traced.</summary>
        public static void Statement(AccessProvider.FndDebugSettings settings, string statement)
        {
            if (settings?.DebugMode == true)
                System.Diagnostics.Trace.WriteLine("FND: " + statement);
        }
    }
}
