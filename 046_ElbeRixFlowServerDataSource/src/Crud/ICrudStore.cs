/*
 * Declares one method that opens a disposable ICrudConnection for the caller to own.
 */
using System.Linq.Expressions;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public interface ICrudStore
    {
        ICrudConnection Connect();
    }
}
