using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Vault;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Workflow
{
    public class CrudWorkflowSource : IWorkflowSource, ITableDeclarant
    {
        public CrudWorkflowSource(ICrudStore store, ICrudStoreSerializer serializer, WorkflowVault vault)
        {
            Store = store;
            Serializer = serializer;
            Vault = vault;
        }

        public ICrudStore Store { get; }

        public IEnumerable<TableDeclaration> DeclareTables()
        {
            // The store learns both record types from these declarations: publications first, then
            // headers.
            yield return this.Declare<WorkflowPublicationRecord>();
            yield return this.Declare<WorkflowHeaderRecord>();
        }

        public ICrudStore Archive { get; }

        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            return new List<TableDeclaration>();
        }

        private ICrudStoreSerializer Serializer { get; }
        private WorkflowVault Vault { get; }

        public void DeleteWorkflowHeader(Guid versionIdentifier)
        {
            // This matches the indexed Version column rather than the Identity key, so the
            // argument is a version identifier and every header row with that version is removed.
            On((headers, _) =>
            {
                headers.When(h => h.Version).IsEqualTo(versionIdentifier)
                    .Delete();
            });
        }

        public SharedDesignerWorkflowHeader GetSharedWorkflowHeaderByIdentityOrNull(Guid identity)
        {
            // Identity is the header table's primary key, so at most one row can match here.
            return From((headers, _) =>
                headers.When(h => h.Identity).IsEqualTo(identity).ConvertSingle(ToDomain));
        }

        public SharedDesignerWorkflowHeader GetSharedWorkflowHeaderByVersionOrNull(Guid version)
        {
            // Version is only indexed, not a key, so this lookup goes through the index rather
            // than the primary key.
            return From((headers, _) =>
                headers.When(h => h.Version).IsEqualTo(version).ConvertSingle(ToDomain));
        }

        public List<SharedDesignerWorkflowHeader> GetSharedWorkflowHeaders()
        {
            return From((headers, _) => headers.ConvertAll(ToDomain));
        }

        public List<SharedDesignerWorkflowHeader> GetSharedWorkflowHeadersByIdentities(List<Guid> identities)
        {
            // All identities are filtered in one query. Identities with no header row are simply
            // absent from the returned list.
            return From((headers, _) => headers.When(h => h.Identity).IsEqualToAny(identities).ConvertAll(ToDomain));
        }

        public ServerWorkflowPublication GetWorkflowPublicationByVersionOrNull(Guid version)
        {
            return From((_, publications) =>
                publications.When(p => p.Version).IsEqualTo(version).ConvertSingle(ToDomain));
        }

        public List<ServerWorkflowPublication> GetWorkflowPublications()
        {
            return From((_, publications) => publications.ConvertAll(ToDomain));
        }

        public void InsertOrReplaceWorkflowHeader(SharedDesignerWorkflowHeader sharedWorkflowHeader)
        {
            On((headers, _) =>
            {
                // Replacement is by the Identity key, so storing a header with a new Version for
                // the same identity overwrites the earlier row instead of adding one.
                headers.InsertOrReplace(WorkflowHeaderRecord.FromSharedDesignerWorkflowHeader(sharedWorkflowHeader, Serializer));
            });
        }

        public void InsertOrReplaceWorkflowPublication(ServerWorkflowPublication workflowPublication)
        {
            On((_, publications) =>
            {
                // The publication key is Version, so republishing the same version replaces its
                // row.
                publications.InsertOrReplace(WorkflowPublicationRecord.FromDomain(workflowPublication));
            });
        }

        public ValueTask SaveSerializedConnectorTasks(Guid workflowVersionId, string serializedConnectorTasks)
        {
            // Workflow bodies bypass the CRUD tables. The vault's ValueTask is returned without
            // awaiting, so completion and any failure surface to the caller.
            return Vault.WriteConnectorTasks(workflowVersionId, serializedConnectorTasks);
        }

        public ValueTask SaveSerializedWorkflowData(Guid workflowVersionId, string serializedWorkflow)
        {
            return Vault.WriteWorkflowData(workflowVersionId, serializedWorkflow);
        }

        public ValueTask<string?> GetSerializedConnectorTasksOrNull(Guid workflowVersionId)
        {
            return Vault.ReadConnectorTasks(workflowVersionId);
        }

        public ValueTask<string?> GetSerializedWorkflowDataOrNull(Guid workflowVersionId)
        {
            return Vault.ReadWorkflowData(workflowVersionId);
        }

        /// <summary>
        /// Header conversion needs the serializer to decode its list columns; publication
        /// conversion needs nothing extra.
        /// </summary>
        private SharedDesignerWorkflowHeader ToDomain(WorkflowHeaderRecord record) => record.ToSharedDesignerWorkflowHeader(Serializer);
        private ServerWorkflowPublication ToDomain(WorkflowPublicationRecord record) => record.ToDomain();

        /// <summary>
        /// The tuple order is fixed as header table first, publication table second, which is why
        /// each caller discards the position it does not use.
        /// </summary>
        private void On(Action<CrudTable<WorkflowHeaderRecord>, CrudTable<WorkflowPublicationRecord>> action) => Store.On(action);
        private T From<T>(Func<CrudTable<WorkflowHeaderRecord>, CrudTable<WorkflowPublicationRecord>, T> func) => Store.From(func);
    }
}
