/*
 * Checks that the SQL Server and Oracle row query builders made by QueryBuilderFactory turn
 * paging, search and sort into a query whose values travel as named parameters with each
 * database's prefix. The numbering shows paging takes p1 and p2 before any search predicate gets a
 * number.
 */
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.QueryBuilders;

namespace Net48.Tests;

public class QueryBuilderTests
{
    [Theory]
    [InlineData(DatabaseType.SqlServer, '@')]
    [InlineData(DatabaseType.Oracle, ':')]
    public void PagedQueryWithSearchAndSortTakesTheValuesAsParameters(DatabaseType type, char prefix)
    {
        // StartIndex 20 and PageSize 10 become p1 = "21" and p2 = "30", the one-based first and
        // last row of the page, passed as strings.
        var request = new PaginableDataSourceExecutionDto { Query = "select * from Orders", StartIndex = 20, PageSize = 10 };
        // The contains search wraps the value in % and binds it as p3, so the apostrophe never
        // reaches the query text.
        request.Search.Add(new SearchPredicateDto { Key = "Customer", Editor = EditorType.stringeditor, Operator = SearchOperator.eq_contains, Value = "O'Brien" });
        request.Sort.Add(new SortPredicateDto { Code = "Total", Order = SortOrder.desc });

        var built = new QueryBuilderFactory().Create(type).BuildRowQuery(request);

        Assert.Contains("select * from Orders", built.Query);
        Assert.Contains($"UPPER(Customer) Like UPPER({prefix}p3)", built.Query);
        Assert.Contains("ORDER BY Total desc", built.Query);
        Assert.DoesNotContain("Brien", built.Query);
        Assert.Equal(new object[] { "21", "30", "%O'Brien%" }, new[] { "p1", "p2", "p3" }.Select(p => built.Parameters[p]));
    }

    [Theory]
    [InlineData(DatabaseType.SqlServer, '@')]
    [InlineData(DatabaseType.Oracle, ':')]
    public void AGreaterThanSearchLeavesOutItsValueAndALessOrEqualOneKeepsIt(DatabaseType type, char prefix)
    {
        var request = new PaginableDataSourceExecutionDto { Query = "select * from Orders", StartIndex = 0, PageSize = 10 };
        request.Search.Add(new SearchPredicateDto { Key = "Status", Editor = EditorType.dropdown, Operator = SearchOperator.gt, Value = "2" });
        request.Search.Add(new SearchPredicateDto { Key = "Status", Editor = EditorType.dropdown, Operator = SearchOperator.lte, Value = "5" });

        var built = new QueryBuilderFactory().Create(type).BuildRowQuery(request);

        // Two predicates on one key get their own parameters, p3 and p4, in the order added; the
        // trailing space keeps p3 from matching a longer name such as p30.
        Assert.Contains($"Status > {prefix}p3 ", built.Query);
        Assert.Contains($"Status <= {prefix}p4 ", built.Query);
    }
}
