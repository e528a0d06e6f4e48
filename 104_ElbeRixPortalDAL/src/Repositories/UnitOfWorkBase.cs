/*
 * Base for units of work that own one NHibernate session: it exposes, flushes and disposes that
 * session, and commits or rolls back its current transaction.
 */
using System;
using NHibernate;

namespace ElbeRix.Portal.DAL.Repositories
{
	public abstract class UnitOfWorkBase : IDisposable
	{
		protected bool disposed;
		protected ISession session;

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					session?.Dispose();
				}
			}
			disposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public ISession GetSession()
		{
			return session;
		}

		public void Flush()
		{
			session.Flush();
		}

		public void Commit()
		{
			// Committing without an active transaction throws, whereas Rollback below does nothing
			// in that case.
			if (!session.Transaction.IsActive)
			{
				throw new InvalidOperationException("No active transation");
			}
			session.Transaction.Commit();
		}

		public void Rollback()
		{
			if (session.Transaction.IsActive)
			{
				session.Transaction.Rollback();
			}
		}
	}
}
