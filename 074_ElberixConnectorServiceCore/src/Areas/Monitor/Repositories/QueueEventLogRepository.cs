/*
 * Reads the queue event log for monitoring queries. Each method opens its own async service scope
 * and resolves the TDb context from it. It runs one query and disposes the scope when the method
 * returns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Service.Core.Areas.Monitor.DBModel;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Monitor.Repositories;


public class QueueEventLogRepository<TDb> : IQueueEventLogRepository
    where TDb : ConnectorDbContextBase
{
    private readonly IServiceScopeFactory serviceScopeFactory;

    public QueueEventLogRepository(
        IServiceScopeFactory serviceScopeFactory)
    {
        this.serviceScopeFactory = serviceScopeFactory;
    }
    
    public async Task<List<string>> GetQueueNames(CancellationToken cancellationToken)
    {
        await using var scope = this.serviceScopeFactory.CreateAsyncScope();
        var db = scope.ServiceProvider.GetService<TDb>();
        // Names are deduplicated inside the query, and because QueueName is nullable, a stored
        // null can appear among the results.
        return await db.QueueEventLog
            .Select(s => s.QueueName)
            .Distinct()                
            .ToListAsync(cancellationToken);
    }

    public async Task<List<QueueLengthChangedEvent>> GetEventsForQueue(string queueName,
        DateTime? startDate,
        DateTime? endDate,
        CancellationToken cancellationToken)
    {
        await using var scope = this.serviceScopeFactory.CreateAsyncScope();
        var db = scope.ServiceProvider.GetService<TDb>();
        var q = db.QueueEventLog.AsNoTracking()
            .Where(q => q.QueueName == queueName);
        // Each bound is optional and exclusive, so with startDate at 10:00 an event recorded at
        // exactly 10:00 is left out.
        if (startDate.HasValue)
        {
            q = q.Where(x => x.At > startDate);
        }
        if (endDate.HasValue)
        {
            q = q.Where(x => x.At < endDate);
        }
   
        
        // No ordering is applied, so rows come back in whatever order the database yields them.
        return await q.ToListAsync(cancellationToken);
    }
}
