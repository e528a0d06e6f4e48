/*
 * Generic repository that forwards each write to the NHibernate session it was given and exposes
 * reads as LINQ queries over that same session. Changes reach the database when the session
 * flushes or its transaction commits, as done through UnitOfWorkBase.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;

namespace ElbeRix.Portal.DAL.Repositories
{
	public class RepositoryBase<T> : IRepositoryBase<T> where T : class
	{
		private readonly ISession _session;

		public RepositoryBase(ISession session)
		{
			_session = session;
		}

		public bool Add(T entity)
		{
			_session.Save(entity);
			// The write methods always return true; a failure in the session surfaces as an
			// exception, not as false.
			return true;
		}

		public bool Add(IEnumerable<T> items)
		{
			foreach (var entity in items)
			{
				_session.Save(entity);
			}
			return true;
		}

		public bool Merge(T entity)
		{
			_session.Merge(entity);
			return true;
		}

		public bool Update(T entity)
		{
			_session.Update(entity);
			return true;
		}

		public bool Save(T entity)
		{
			_session.Save(entity);
			return true;
		}

		public bool Delete(T entity)
		{
			_session.Delete(entity);
			return true;
		}

		public bool Delete(IEnumerable<T> entities)
		{
			foreach (var entity in entities)
			{
				_session.Delete(entity);
			}
			return true;
		}

		public T GetById(int id)
		{
			// Get returns null, not an exception, when no row has this id.
			return _session.Get<T>(id);
		}

		public T GetById(Guid id)
		{
			return _session.Get<T>(id);
		}

		public IQueryable<T> Get()
		{
			return _session.Query<T>();
		}

		public T FindBy(Expression<Func<T, bool>> expression)
		{
			// Single throws when no row matches or when more than one row matches.
			return FilterBy(expression).Single();
		}

		public IQueryable<T> FilterBy(Expression<Func<T, bool>> expression)
		{
			// The filter is translated into the query, so it runs in the database rather than in
			// memory.
			return Get().Where(expression).AsQueryable();
		}
	}
}
