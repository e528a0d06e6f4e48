/*
 * Extends the query contract with disposal, plus per-type table creation and dropping.
 */
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public interface ICrudConnection : ICrudQueryable, IDisposable
    {
        void CreateTable<T>() where T: new();

        void DropTable<T>() where T: new();
    }
}
