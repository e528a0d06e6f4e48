/*
 * Reads and writes log entries through any context derived from ConnectorDbContextBase, always
 * working on the LogEntryBase set. Add and delete calls save at once, so each call is its own unit
 * of work. The single-entry delete then announces the removed entry over the event aggregator.
 */
using Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.DBModel;
using Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.Events;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.Repositories;

internal class LogEntryRepository<T> : ILogEntryRepository where T : ConnectorDbContextBase
{
    private readonly T context;
    private readonly IEventAggregator eventAggregator;
    public LogEntryRepository(T context, IEventAggregator eventAggregator)
    {
        this.context = context;
        this.eventAggregator = eventAggregator;
    }

    public async Task<LogEntryBase?> GetByIdAsync(Guid id, CancellationToken cancellationToken)
    {
        // FindAsync returns an already tracked entity with this key without querying, otherwise
        // loads it; the result is null when no row exists.
        return await context.Set<LogEntryBase>().FindAsync(new object[] { id }, cancellationToken);
    }

    public async Task<IQueryable<LogEntryBase>> ListAsync(Guid configId, CancellationToken cancellationToken)
    {
        await Task.Delay(0, cancellationToken);
        // The query is returned unexecuted, so the ConfigurationId filter runs only when the
        // caller enumerates it, and the context must still be alive then.
        return context.Set<LogEntryBase>().Where(le => le.ConfigurationId == configId).AsQueryable();
    }

    public async Task<int> AddAsync(LogEntryBase logEntry, CancellationToken cancellationToken)
    {
        await context.Set<LogEntryBase>().AddAsync(logEntry, cancellationToken);
        // The returned count covers every state entry written, including related rows such as
        // Request, Tags or Parameters added along with the entry.
        return await context.SaveChangesAsync(cancellationToken);
    }

    public async Task<int> DeleteAsync(LogEntryBase logEntry, CancellationToken cancellationToken)
    {
        context.Set<LogEntryBase>().Remove(logEntry);
        var saved = await context.SaveChangesAsync(cancellationToken);
        // Subscribers hear of the delete only after the save wrote at least one row.
        if (saved > 0)
        {
            eventAggregator.GetEvent<LogDeletedEvent>().Publish(logEntry);
        }
        return saved;
    }

    public async Task<int> DeleteAsync(IEnumerable<LogEntryBase> obj, CancellationToken cancellationToken)
    {
        context.Set<LogEntryBase>().RemoveRange(obj);
        return await context.SaveChangesAsync(cancellationToken);
    }
}
