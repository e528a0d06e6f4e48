/*
 * Owns the session for a unit of work and offers flush, commit, rollback and disposal over it;
 * derived classes set the protected session field.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Repositories;
using NHibernate;

public abstract class UnitOfWorkBase : IDisposable
{
    protected bool disposed;
    protected ISession? session;

    /// <summary>
    /// Disposes the session only on the first call, because disposed is true after that.
    /// </summary>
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

    public ISession? GetSession()
    {
        return session;
    }

    public void Flush()
    {
        // Flush, Commit and Rollback assume that session has been set.
        session!.Flush();
    }

    /// <summary>
    /// Throws when no transaction is active, for example after an earlier Commit or Rollback has
    /// ended it.
    /// </summary>
    public void Commit()
    {
        if (!session!.Transaction.IsActive)
            throw new InvalidOperationException("No active transation");
        session.Transaction.Commit();
    }

    public void Rollback()
    {
        if (session!.Transaction.IsActive)
        {
            session.Transaction.Rollback();
        }
    }
}
