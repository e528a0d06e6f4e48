using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Process
{
    public class CrudProcessSource : IProcessSource, ITableDeclarant
    {
        public CrudProcessSource( ICrudStore store )
        {
            Store = store;
        }

        public ICrudStore Store { get; private set; }

        public IEnumerable<TableDeclaration> DeclareTables()
        {
            // Only the process table is registered, so ProcessRecord is the only row type this
            // source touches.
            yield return this.Declare<ProcessRecord>();
        }

        public ICrudStore Archive { get; private set; }
        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            return new List<TableDeclaration>();
        }

        public ServerProcess GetOrNull( Guid identity )
        {
            // The lookup is by primary key, so at most one row is expected, and an absent row
            // becomes null rather than an exception.
            return From( process => process.When( p => p.ProcessIdentity ).IsEqualTo( identity )
                .QuerySingle()
                .Select( p => p.ToDomain() )
                .Otherwise( () => null ) );
        }

        public List<ServerProcess> GetProcesses()
        {
            return From( process => process
                .QueryAll()
                .Select( p => p.ToDomain() )
                .ToList() );
        }

        public void Remove( Guid identity )
        {
            // Deletes by key; if no row matches, nothing is removed.
            On( process => process
                .When( p => p.ProcessIdentity ).IsEqualTo( identity )
                .Delete() );
        }

        public void InsertOrReplace( ServerProcess process )
        {
            // The domain object is flattened first, so the participant list is stored as one
            // comma-joined string.
            On( processes => processes.InsertOrReplace( ProcessRecord.FromDomain( process ) ) );
        }

        private T From<T>( Func<CrudTable<ProcessRecord>, T> func ) =>
            Store.From( func );

        private void On( Action<CrudTable<ProcessRecord>> action ) =>
            Store.On( action );
    }
}
