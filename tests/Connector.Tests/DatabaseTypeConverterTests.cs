/*
 * Checks the SQL literals that database migrations write for doubles, decimals and byte arrays. It
 * covers PostgreSQL, SQLite and SQL Server under a culture whose decimal mark is a comma.
 */
using System.Globalization;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Postgres;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Sqlite;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.SqlServer;

/// <summary>
/// The values a database migration writes into its INSERT statements, as SQL literals.
/// </summary>
public class DatabaseTypeConverterTests
{
    [Fact]
    public void ValuesBecomeSqlLiterals()
    {
        var culture = CultureInfo.CurrentCulture;
        // In de-DE, 1.5 prints as "1,5". Getting "1.5" back shows the converters format
        // independently of the current culture.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
        try
        {
            var postgres = new PostgresDbTypeConverter();
            Assert.Equal("1.5", postgres.ToDatabaseType(1.5, "double precision").ToString());
            Assert.Equal("2.25", postgres.ToDatabaseType(2.25m, "numeric").ToString());
            // The bytes 1, 2, 255 become the hex 0102FF. PostgreSQL quotes it as '\x…', SQLite
            // writes X'…' and SQL Server 0x….
            Assert.Equal("'\\x0102FF'", postgres.ToDatabaseType(new byte[] { 1, 2, 255 }, "bytea"));
            Assert.Equal("X'0102FF'", new SqliteDbTypeConverter().ToDatabaseType(new byte[] { 1, 2, 255 }, "blob"));
            var sqlServer = new SqlServerDbTypeConverter();
            Assert.Equal("1.5", sqlServer.ToDatabaseType(1.5, "float").ToString());
            Assert.Equal("2.25", sqlServer.ToDatabaseType(2.25m, "decimal").ToString());
            Assert.Equal("0x0102FF", sqlServer.ToDatabaseType(new byte[] { 1, 2, 255 }, "varbinary"));
        }
        finally
        {
            // Restores the culture even if an assertion fails, so later tests on this thread are
            // unaffected.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
