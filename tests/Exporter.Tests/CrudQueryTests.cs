/*
 * Runs CrudExecutionSource queries against an in-memory SQLite store. The first test inserts tasks
 * that differ in role, status, reservation and pegged user, then asks GetAvailableByRoles for two
 * roles. Only assigned, unreserved tasks of a requested role whose pegged user is null or empty
 * come back. The second test inserts six tasks, the last one finished, and pages them by waiting
 * time. It checks both the total left after filtering and which rows fall on the second page.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution;
using ElbeRix.Flow.Server.DataSource.FileBased.Crud;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Json;

namespace Exporter.Tests;

public class CrudQueryTests
{
    // Roles go through a subquery, the status is an enum, an unset reservation is NULL, and the
    // pegged user is an OR group that must keep its parentheses.
    [Fact]
    public void AvailableByRolesKeepsOnlyUnreservedUnpeggedAssignedTasksOfTheRole()
    {
        var store = SqliteCrudStore.InMemory();
        // The archive store and the last argument are null here. Initialize is called before the
        // first insert.
        var source = new CrudExecutionSource(store, null, new CrudStoreSerializer(new JsonDotNetSerializer()), null);
        source.Initialize();
        // Each task gets exactly one role row through InsertHandoverRoles, and those rows are what
        // the role filter matches against.
        Guid Add(string role, SharedExecutionStatus status, string reservedBy, string pegged)
        {
            var id = Guid.NewGuid();
            source.InsertHandover(new ServerExecutionInfo { HandoverIdentity = id, Status = status, ReservedBy = reservedBy, PeggedUser = pegged, CreationDate = DateTime.Now });
            source.InsertHandoverRoles(id, new[] { role });
            return id;
        }
        // An empty pegged user and a null one both count as unpegged; these two tasks are the
        // expected result.
        var emptyPeg = Add("Sales", SharedExecutionStatus.Assigned, null, "");
        var nullPeg = Add("Sales", SharedExecutionStatus.Assigned, null, null);
        // The pegged, reserved, handled and other-role tasks each fail one condition and must be
        // left out.
        Add("Sales", SharedExecutionStatus.Assigned, null, "JDOE");
        Add("Sales", SharedExecutionStatus.Assigned, "JDOE", null);
        Add("Sales", SharedExecutionStatus.Handled, null, null);
        Add("Other", SharedExecutionStatus.Assigned, null, null);

        // Audit matches no task, so asking for it as well must neither add nor drop rows.
        var found = source.GetAvailableByRoles(new[] { "Sales", "Audit" }, false).Select(e => e.HandoverIdentity);

        // Both sides are sorted because the query's row order is not part of this check.
        Assert.Equal(new[] { emptyPeg, nullPeg }.OrderBy(g => g), found.OrderBy(g => g));
    }

    // Ascending waiting time means newest first; page 2 of size 2 skips two rows, and a finished
    // task is left out before paging.
    [Fact]
    public void PagedTasksOrderByWaitingTimeAndSkipWholePages()
    {
        var store = SqliteCrudStore.InMemory();
        var source = new CrudExecutionSource(store, null, new CrudStoreSerializer(new JsonDotNetSerializer()), null);
        source.Initialize();
        var ids = new List<Guid>();
        // Creation day rises with the loop, and only day 6 is Finished; the rest are Unknown.
        for (int day = 1; day <= 6; day++)
        {
            var id = Guid.NewGuid();
            var status = day == 6 ? SharedExecutionStatus.Finished : SharedExecutionStatus.Unknown;
            source.InsertHandover(new ServerExecutionInfo { HandoverIdentity = id, Status = status, CreationDate = new DateTime(2024, 1, day) });
            ids.Add(id);
        }
        var request = new SharedMonitoringTasksRequest { PageSize = 2, PageNumber = 2 };
        // Ascending waiting time puts the newest creation date first. The five kept tasks are
        // ordered days 5, 4, 3, 2, 1, so page 2 of size 2 skips days 5 and 4 and holds days 3 and
        // 2, which are ids[2] and ids[1].
        request.OrderByFields.Add(new SharedOrderByField { Name = "WaitingTime", Asc = true });

        var page = source.GetPagedExecutions(request, 1);

        // Five of the six, because the finished task is filtered out before counting and paging.
        Assert.Equal(5, page.TotalCount);
        Assert.Equal(new[] { ids[2], ids[1] }, page.QueryResult.Select(t => t.HandoverIdentity));
    }
}
