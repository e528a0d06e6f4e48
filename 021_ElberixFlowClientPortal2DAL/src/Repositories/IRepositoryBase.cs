using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.DAL.Repositories
{
    /// <summary>
    /// Declares generic CRUD over T with bool results, GetById overloads for int and Guid keys, and
    /// Get, which returns an IQueryable for LINQ.
    /// </summary>
    public interface IRepositoryBase<T>
    {
        bool Add(T entity);
        bool Add(IEnumerable<T> items);
        bool Update(T entity);
        bool Delete(T entity);
        bool Delete(IEnumerable<T> entities);
        T GetById(int id);
        T GetById(Guid id);
        IQueryable<T> Get();
    }
}
