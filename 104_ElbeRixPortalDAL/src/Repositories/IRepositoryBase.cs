/*
 * Generic repository contract. Add, Merge, Update, Save and Delete each return a bool. Entities
 * can be looked up by int or Guid id. Get and FilterBy return an IQueryable for further querying,
 * and FindBy returns a single entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using NHibernate;
using NHibernate.Criterion;

namespace ElbeRix.Portal.DAL.Repositories
{
    public interface IRepositoryBase<T>
    {
        bool Add(T entity);
        bool Add(IEnumerable<T> items);
        bool Merge(T entity);
        bool Update(T entity);
        bool Save(T entity);
        bool Delete(T entity);
        bool Delete(IEnumerable<T> entities);
        T GetById(int id);
        T GetById(Guid id);
        IQueryable<T> Get();
        T FindBy(Expression<Func<T, bool>> expression);
        IQueryable<T> FilterBy(Expression<Func<T, bool>> expression);
    }
}
