/*
 * Checks two SQLite paths on files in a temp folder that each test deletes at its end. The first
 * creates a Person table with an autoincrement key, inserts four rows, and queries with a null
 * equality, a comparison and a set membership inside an OR group, ordered by age descending. The
 * second writes an old-style monitored table with raw SQL through BorrowedSqlite and reads it back
 * as a dynamic record. There the __id column becomes the record Id and the datetime column becomes
 * a DateTime.
 */
using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Flow.Server.DataSource.FileBased.Crud;

namespace Exporter.Tests;

public class SqliteStoreTests
{
    /// <summary>
    /// The rows go to the DBPerson table. The autoincrement key numbers the inserted rows 1 to 4 in
    /// insert order, which the Id assertion relies on.
    /// </summary>
    [Table("DBPerson")]
    public class Person
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public string Name { get; set; }
        public int Age { get; set; }
    }

    [Fact]
    public void QueryBindsValuesInPlaceholderOrderAcrossNullGroupAndSet()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        try
        {
            using (var connection = new SqliteCrudStore(Path.Combine(root, "db")).Connect())
            {
                connection.CreateTable<Person>();
                // The fourth person has no name, so it is the row the null equality is meant to
                // match.
                connection.InsertMany(new[]
                {
                    new Person { Name = "al", Age = 20 }, new Person { Name = "bo", Age = 40 },
                    new Person { Name = "cy", Age = 50 }, new Person { Age = 60 }
                });

                // Name is null, or (Age > 30 and Name in (al, cy)): the null takes no placeholder.
                var filter = SearchPredicate.Empty
                    .WithEqualityFilter("Name", (string)null, LogicalRelation.And)
                    .WithParentesizedGroup(SearchPredicate.Empty
                        .WithComparisonFilter("Age", 30, ComparisonOperator.GreaterThan, LogicalRelation.And)
                        .WithSetMembershipFilter("Name", new FieldValueCollection(new FieldValue[] { "al", "cy" }), LogicalRelation.And),
                        LogicalRelation.Or);
                // Passing false to OrderByClause sorts Age descending; the two null arguments are
                // passed as they stand.
                var rows = connection.Query<Person>(filter, OrderByClause.Empty.Add("Age", false), null, null).ToArray();

                // Row 4 (no name, 60) matches the null test, and row 3 (cy, 50) matches the group.
                // Row 2 is over 30 but not in the set, and row 1 is in the set but not over 30.
                // Sorting by age descending gives ages 60, 50 and ids 4, 3.
                Assert.Equal(new[] { 60, 50 }, rows.Select(p => p.Age));
                Assert.Equal(new[] { 4, 3 }, rows.Select(p => p.Id));
            }
        }
        finally
        {
            // Deleting in finally removes the files even when an assertion fails. The using block
            // has already closed the connection by then.
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void OldMonitoredTableGivesIdApartAndDatesAsDateTime()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        try
        {
            using (var db = new BorrowedSqlite.SQLiteConnection(Path.Combine(root, "db")))
            {
                // __id and __startTime use the double-underscore column names that the dynamic
                // reader is checked against below.
                db.Execute("create table App1 (__id varchar, __startTime datetime, Customer varchar)");
                db.Execute("insert into App1 values ('i1', '2021-03-04 05:06:07', 'ACME')");

                // The new file must contain exactly one table, App1.
                var table = Assert.Single(BorrowedSqlite.SQLiteConnectionExtensions.AllTables(db));
                var record = Assert.Single(BorrowedSqlite.SQLiteConnectionExtensions.QueryDynamicTableAllPosts(db, table.name));

                Assert.Equal("i1", record.Id);
                // __id is taken out as Id and is not among Values, while the other columns keep
                // their table order.
                Assert.Equal(new[] { "__startTime", "Customer" }, record.Values.Keys);
                // The stored datetime text is returned as a DateTime value rather than as a
                // string.
                Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 7), record.Values["__startTime"]);
            }
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }
}
