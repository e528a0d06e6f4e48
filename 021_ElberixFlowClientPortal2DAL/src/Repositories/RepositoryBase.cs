/*
 * Wraps a session with generic add, update, delete, lookup and query operations for one entity
 * type. Changes go to the session and reach the database when it flushes or its transaction
 * commits.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Repositories;

using NHibernate;
using System.Collections.Generic;
using System.Linq;

public class RepositoryBase<T> : IRepositoryBase<T> where T : class
{
    private readonly ISession session;

    public RepositoryBase(ISession session)
    {
        this.session = session ?? throw new ArgumentNullException(nameof(session));
    }

    /// <summary>
    /// Always returns true; a failed save surfaces as an exception from the session.
    /// </summary>
    public bool Add(T entity)
    {
        session.Save(entity);
        return true;
    }

    public bool Add(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            session.Save(item);
        }
        return true;
    }

    public bool Update(T entity)
    {
        session.Update(entity);
        return true;
    }

    public bool Delete(T entity)
    {
        session.Delete(entity);
        return true;
    }

    public bool Delete(IEnumerable<T> entities)
    {
        foreach (var item in entities)
        {
            session.Delete(item);
        }
        return true;
    }

    /// <summary>
    /// Get returns null when no row has this id, and the id's type must match the mapped identifier
    /// type.
    /// </summary>
    public T? GetById(int id)
    {
        return session.Get<T>(id);
    }
    public T? GetById(Guid id)
    {
        return session.Get<T>(id);
    }

    /// <summary>
    /// Returns a deferred LINQ query that runs only when it is enumerated.
    /// </summary>
    public IQueryable<T> Get()
    {
        return session.Query<T>();
    }
}
