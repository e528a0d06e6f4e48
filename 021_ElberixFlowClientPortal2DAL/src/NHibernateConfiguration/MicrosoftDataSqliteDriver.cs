namespace Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration;

using NHibernate.Driver;
using NHibernate.Engine;

/// <summary>
/// NHibernate driver for Microsoft.Data.Sqlite, which NHibernate does not ship; its SQLite20Driver
/// needs System.Data.SQLite. Parameters are named with '@', and one connection holds one open reader.
/// Microsoft.Data.Sqlite has no schema collections, so NHibernate's keyword lookup must be off
/// (hbm2ddl.keywords none).
/// </summary>
public class MicrosoftDataSqliteDriver : ReflectionBasedDriver
{
    public MicrosoftDataSqliteDriver()
        : base("Microsoft.Data.Sqlite", "Microsoft.Data.Sqlite", "Microsoft.Data.Sqlite.SqliteConnection", "Microsoft.Data.Sqlite.SqliteCommand")
    {
    }

    public override bool UseNamedPrefixInSql => true;

    public override bool UseNamedPrefixInParameter => true;

    public override string NamedPrefix => "@";

    public override bool SupportsMultipleOpenReaders => false;

    public override bool SupportsMultipleQueries => true;

    /// <summary>Futures and multi-queries run as one command of several statements, read result set by result set.</summary>
    public override IResultSetsCommand GetResultSetsCommand(ISessionImplementor session) => new BasicResultSetsCommand(session);

    public override bool SupportsNullEnlistment => false;

    public override bool HasDelayedDistributedTransactionCompletion => true;
}
