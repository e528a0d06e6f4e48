/*
 * Exercises WELTADOR10ADO connections over a SQLite file used as the instance. Command builds an
 * IDbCommand with input parameters from name, type and value tuples. The first test writes a row
 * and a temp table on one connection, closes it, and opens again for the same user to find both,
 * so the pooled session came back. A different user gets a session without that temp table. The
 * second test marks a parameter named without a colon as InputOutput and reads its value after the
 * insert.
 */
using System.Data;
using ElbeRix.Flow.Connector.Database.WELTADOR10;

/// <summary>
/// The ADO.NET wrapper (042) over the application server's client stand-in, through the WELTADOR
/// connection pool (008); the instance is a SQLite file.
/// </summary>
public class WeltadorAdoTests
{
    /// <summary>
    /// Every parameter starts as Input; a caller can change Direction afterwards through
    /// command.Parameters, as the second test does.
    /// </summary>
    private static IDbCommand Command(IDbConnection connection, string text, params (string Name, DbType Type, object Value)[] parameters)
    {
        var command = connection.CreateCommand();
        command.CommandText = text;
        foreach (var (name, type, value) in parameters)
        {
            var parameter = command.CreateParameter();
            (parameter.ParameterName, parameter.DbType, parameter.Value, parameter.Direction) = (name, type, value, ParameterDirection.Input);
            command.Parameters.Add(parameter);
        }
        return command;
    }

    [Fact]
    public void RunsAQueryOnAPooledConnectionThatIsReused()
    {
        var instance = Path.Combine(Directory.CreateTempSubdirectory("fnd").FullName, "erp.db");
        IDbConnection Open(string user)
        {
            var connection = WELTADOR10ADO.GetFndAPConnection("erp", user, "secret", instance, null, null, null, 30);
            connection.Open();
            return connection;
        }

        using (var connection = Open("ifsapp"))
        {
            // The transaction covers the create and the insert, so the row is committed before the
            // connection is closed.
            var transaction = connection.BeginTransaction();
            Command(connection, "CREATE TABLE customer (id INTEGER, name TEXT)").ExecuteNonQuery();
            Command(connection, "INSERT INTO customer VALUES (:id, :name)", (":id", DbType.Int64, 7), (":name", DbType.String, "Anna")).ExecuteNonQuery();
            transaction.Commit();
            Command(connection, "CREATE TEMP TABLE session_mark (x)").ExecuteNonQuery(); // lives only in this server session
            // Close has to hand the connection back to the pool rather than end the session, and
            // the next block depends on that.
            connection.Close();
        }

        using (var again = Open("ifsapp"))
        {
            using var reader = Command(again, "SELECT name FROM customer WHERE id = :id", (":id", DbType.Int64, 7)).ExecuteReader();
            Assert.True(reader.Read());
            Assert.Equal("Anna", reader.GetValue(0));
            // The count comes back through the wrapper as the string "0", and it succeeding at all
            // shows the temp table is still there.
            Assert.Equal("0", Command(again, "SELECT count(*) FROM session_mark").ExecuteScalar()); // the same session again
        }

        // Another user name gets another session, one in which the first session's temp table does
        // not exist.
        using var other = Open("someone");
        // The provider raises FndApException and carries the SQLite error message in
        // InnerException.
        var fresh = Assert.Throws<Weltador.Fnd.Data.ADONetProvider.FndApException>(() => Command(other, "SELECT count(*) FROM session_mark").ExecuteScalar());
        Assert.Contains("no such table", fresh.InnerException!.Message);
    }

    // ADO.NET callers often name a parameter without the leading colon; its value is read back after the statement.
    [Fact]
    public void AnInOutParameterNamedWithoutAColonIsReadBack()
    {
        var instance = Path.Combine(Directory.CreateTempSubdirectory("fnd").FullName, "erp.db");
        using var connection = WELTADOR10ADO.GetFndAPConnection("erp", "inout", "secret", instance, null, null, null, 30);
        connection.Open();
        Command(connection, "CREATE TABLE customer (id INTEGER)").ExecuteNonQuery();
        // The parameter is named "id" while the SQL uses :id, and the test expects the wrapper to
        // bind the two anyway.
        var insert = Command(connection, "INSERT INTO customer VALUES (:id)", ("id", DbType.Int64, 7));
        var id = (IDataParameter)insert.Parameters[0];
        id.Direction = ParameterDirection.InputOutput;

        insert.ExecuteNonQuery();

        // The value is compared as a string, so the check does not depend on the numeric type the
        // value comes back as.
        Assert.Equal("7", Convert.ToString(id.Value));
    }
}
