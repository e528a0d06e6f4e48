/*
 * Maps a DatabaseType to a SQL utility object, pairing it with a TGSqlParser set to one vendor
 * dialect and passing the UI host through. Each call builds a new parser and utility, so no state
 * is shared between results.
 */
using System;
using Elberix.Connector.Database.Shared;
using Elberix.Connector.Shared.DesignTime;
using gudusoft.gsqlparser;

namespace Elberix.Connector.UI.Database.Validation
{
    public class DatabaseCommandSqlValidatorFactory : IDatabaseCommandSqlUtilsFactory
    {
        public IDatabaseCommandSqlUtils CreateUtils(DatabaseType databaseType, IUIHost uiHost)
        {
            switch (databaseType)
            {
                case DatabaseType.SqlServer:
                    return new SqlServerCommandSqlValidator(new TGSqlParser(TDbVendor.DbVMssql), uiHost);
                case DatabaseType.Oracle:
                case DatabaseType.WeltadorOracle:
                case DatabaseType.OracleManaged:
                case DatabaseType.WeltadorOracleManaged:
                    return new OracleCommandSqlValidator(new TGSqlParser(TDbVendor.DbVOracle), uiHost);
                case DatabaseType.OpenEdge:
                case DatabaseType.Progress:
                    // OpenEdge and Progress have no subclass of their own; they get the plain base
                    // utilities with a parser in MySQL dialect.
                    return new DatabaseCommandSqlUtils(new TGSqlParser(TDbVendor.DbVMysql), uiHost);
                case DatabaseType.PostgreSql:
                    return new DatabaseCommandSqlUtils(new TGSqlParser(TDbVendor.DbVPostgresql), uiHost);
                default:
                    // Any type not listed throws rather than falling back to a default dialect.
                    throw new ArgumentOutOfRangeException("databaseType", databaseType, null);
            }
        }
    }
}
