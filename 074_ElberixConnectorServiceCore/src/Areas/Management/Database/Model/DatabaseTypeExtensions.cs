/*
 * Maps DatabaseType values to display names for SQLite, SQL Server and Postgres; any other value,
 * including an undefined cast number, yields "Unknown".
 */
namespace Elberix.Connector.Service.Core.Areas.Management.Database.Model;

public static class DatabaseTypeExtensions
{
    public static string ToFriendlyString(this DatabaseType databaseType)
    {
        switch (databaseType)
        {
            case DatabaseType.Sqlite:
                return "SQLite";
            case DatabaseType.SqlServer:
                return "SQL Server";
            case DatabaseType.Postgres:
                return "Postgres";
            default:
                return "Unknown";
        }
    }
}
