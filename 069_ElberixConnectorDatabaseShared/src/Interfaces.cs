/*
 * Contracts on which the database commands and sessions rest. An initializer opens a session from
 * a connection factory, a configuration and runtime settings. The session carries the connection
 * and, when asked for, a transaction. Each command kind runs against that connection and
 * transaction with named inputs. By kind, it returns output variables, a data reader or one value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.Database.Shared.Query;
using Elberix.Connector.Shared;

namespace Elberix.Connector.Database.Shared
{
    /// <summary>A statement that runs with its input variables and returns its output variables.</summary>
    public interface IScript : ICommand
    {
        bool HasIterator { get; }
        string IteratorName { get; set; }
        IEnumerable<string> InputVariables { get; }
        IEnumerable<string> OutputVariables { get; }
        /// <summary>
        /// Inputs go in by variable name as plain objects; outputs come back keyed by name as
        /// DatabaseValue.
        /// </summary>
        Task<Dictionary<string, DatabaseValue>> ExecuteAsync(IDbConnection connection, IDbTransaction transaction, IDictionary<string, object> inputs, CancellationToken token);
        /// <summary>
        /// The looped form takes a sequence of input sets and returns a list of output
        /// dictionaries; unlike ExecuteAsync it takes no cancellation token.
        /// </summary>
        Task<List<Dictionary<string, DatabaseValue>>> ExecuteLooped(IDbConnection connection, IDbTransaction transaction, IEnumerable<IDictionary<string, object>> inputs);
    }

    public interface IMultipleRecordsQuery : ICommand
    {
        IEnumerable<string> Parameters { get; }
        IEnumerable<string> Columns { get; }
        Task<IDataReader> ExecuteAsync(IDbConnection connection, IDbTransaction transaction, IDictionary<string, object> parameters, CancellationToken cancellationToken);
    }

    public interface ISingleRecordQuery : ICommand
    {
        IEnumerable<string> Parameters { get; }
        IEnumerable<string> Fields { get; }
        Task<IDataReader> ExecuteAsync(IDbConnection connection, IDbTransaction transaction, IDictionary<string, object> parameters, CancellationToken cancellationToken);
    }

    public interface ISingleValueQuery : ICommand
    {
        IEnumerable<string> Parameters { get; }
        Task<DatabaseValue> ExecuteAsync(IDbConnection connection, IDbTransaction transaction, IDictionary<string, object> parameters, CancellationToken cancellationToken);
    }

    /// <summary>An open connection, in a transaction when one was asked for.</summary>
    public interface ISession : IDisposable
    {
        DatabaseLanguage Language { get; }
        IDbConnection Connection { get; }
        IDbTransaction Transaction { get; }
        void Commit();
        void Rollback();
        void Finish();
    }

    public interface ISessionInitializer<TConfiguration, TRuntimeConfig, TConnection>
        where TConfiguration : DatabaseConnectorConfiguration
        where TRuntimeConfig : IRuntimeConfiguration
        where TConnection : IDbConnection
    {
        /// <summary>
        /// The type arguments tie the factory to the initializer's own configuration, runtime and
        /// connection types, so a factory for another configuration type can't be passed in.
        /// </summary>
        ISession Connect(IConnectionFactory<TConfiguration, TRuntimeConfig, TConnection> connectionFactory, TConfiguration configuration, TRuntimeConfig runtimeConfig, bool executeInTransaction);
    }

    /// <summary>A database error turned into the exception the connector reports.</summary>
    public interface IErrorHandler
    {
        Exception Exception { get; }
    }
}
