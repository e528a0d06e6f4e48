/*
 * Stores external providers and their scopes in two tables of one CRUD store. Writes go through
 * On, which opens a connection and runs the action inside a transaction. Reads go through From,
 * which opens a connection without a transaction. Saving replaces a provider's scopes wholesale:
 * the old scope rows are deleted, the provider row is written, and the current scopes are inserted
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.ExternalProvider;

public class CrudExternalProviderSource(ICrudStore store) : IExternalProviderSource, ITableDeclarant
{
    public ICrudStore Store { get; } = store;

    public IEnumerable<TableDeclaration> DeclareTables()
    {
        yield return this.Declare<ExternalProviderRecord>();
        yield return this.Declare<ScopeRecord>();
    }
    public ICrudStore Archive { get; }

    /// <summary>
    /// No archive tables are declared for these records.
    /// </summary>
    public IEnumerable<TableDeclaration> DeclareArchives()
    {
        return new List<TableDeclaration>();
    }
    public void DeleteExternalProvider(SharedExternalProvider sharedExternalProvider)
    {
        On((providers, scopes) =>
        {
            // Both deletes match on the same provider id inside one transaction, so the provider
            // and its scopes go together.
            providers.When(p => p.Id).IsEqualTo(sharedExternalProvider.Id).Delete();
            scopes.When(s => s.ExternalProviderId).IsEqualTo(sharedExternalProvider.Id).Delete();
        });
    }

    public IEnumerable<SharedExternalProvider> GetExternalProviders()
    {
        return From<List<SharedExternalProvider>>((providers, scopes) =>
        {
            // All scope rows are loaded once and filtered in memory per provider, rather than
            // queried once for each provider.
            var allScopes = scopes.QueryAll().ToList();
            return providers.ConvertAll(p => p.ToDomain(allScopes.Where(s => s.ExternalProviderId == p.Id)));
        });
    }

    public bool? SaveExternalProvider(SharedExternalProvider sharedExternalProvider)
    {
        On((providers, scopes) =>
        {
            var record = ExternalProviderRecord.FromDomain(sharedExternalProvider);
            // Scopes are replaced, not merged: every existing row for this provider id is removed
            // first.
            scopes.When(s => s.ExternalProviderId).IsEqualTo(record.Id).Delete();
            // An id of -1 marks a new provider, so the row is inserted and the auto-increment key
            // supplies its id.
            if (record.Id == -1)
            {
                providers.Insert(record);
            }
            else
            {
                providers.InsertOrReplace(record);
            }
            // The id is copied back so the caller's object and the new scope rows use the stored
            // id.
            sharedExternalProvider.Id = record.Id;
            scopes.InsertMany(sharedExternalProvider.Scopes.Select(s => ScopeRecord.FromDomain(s, record.Id)));
        });
        // The result is true whenever the transaction completes without throwing.
        return true;
    }

    private void On(System.Action<CrudTable<ExternalProviderRecord>, CrudTable<ScopeRecord>> action)
    {
        using (var connection = Store.Connect())
        {
            // The transaction keeps the provider and scope changes together as one unit.
            connection.InTransaction(() =>
            {
                action(connection.Table<ExternalProviderRecord>(), connection.Table<ScopeRecord>());
            });
        }
    }

    private T From<T>(System.Func<CrudTable<ExternalProviderRecord>, CrudTable<ScopeRecord>, T> query)
    {
        using (var connection = Store.Connect())
        {
            return query(
                connection.Table<ExternalProviderRecord>(),
                connection.Table<ScopeRecord>()
            );
        }
    }
}
