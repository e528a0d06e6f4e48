/*
 * Defines the row layout of the workflow header table and converts between it and the shared
 * designer header. Scalar fields copy across directly, and the predefined-input enum is kept as
 * its integer value. Start roles, suitcase version ids, and run-time and seed connector instances
 * are stored as text produced and read back through the injected serializer. A header therefore
 * round-trips only when it is written and read with the same serializer format.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Workflow
{
    [Table("DBWorkflowHeader")]
    public class WorkflowHeaderRecord
    {
        /// <summary>
        /// This is the only key, so the table holds one header per workflow identity; Version is
        /// indexed for lookups and deletes by version.
        /// </summary>
        [PrimaryKey] public Guid Identity { get; set; }
        [Indexed] public Guid Version { get; set; }
        public Guid SeedWorkflowVersionOrEmpty { get; set; }
        public string SeedKeyName { get; set; }
        /// <summary>
        /// This holds the serializer's text form of a list of role names, not a single role.
        /// </summary>
        public string? RolesWhichCanStartWorkflow { get; set; }
        public bool HasSwimlanes { get; set; }
        public bool CanBeStartedWithoutParameters { get; set; }
        public bool StartsInOfflineLane { get; set; }
        public bool StartsInMachineLane { get; set; }
        /// <summary>
        /// This holds the serializer's text form of a list of Guids.
        /// </summary>
        public string? SuitcaseVersionIdentifiers { get; set; }
        public string? WorkflowName { get; set; }
        public string? StartParametersSchemaVariable { get; set; }
        public string? OutputVariableCollectionSchemaVariable { get; set; }
        /// <summary>
        /// The enum travels as its numeric value, so renumbering or reordering
        /// SharedPredefinedWorkflowInput members changes the meaning of rows already stored.
        /// </summary>
        public int PredefinedWorkflowInput { get; set; }
        public bool UseSQLiteTables { get; set; }
        public Guid ApplicationPackageId { get; set; }
        public string? SerializedRunTimeConnectorInstances { get; set; }
        public string? SerializedSeedConnectorInstances { get; set; }

        /// <summary>
        /// Each serialized column is decoded with the same serializer that
        /// FromSharedDesignerWorkflowHeader used to encode it.
        /// </summary>
        public SharedDesignerWorkflowHeader ToSharedDesignerWorkflowHeader(ICrudStoreSerializer serializer)
        {
            // Null handling differs by column. Roles text goes to the serializer exactly as
            // stored. A null suitcase column is read as an empty string. Both connector lists
            // become new empty lists when the serializer returns null, so the returned header
            // never has null connector lists.
            return new SharedDesignerWorkflowHeader
            {
                Identity = Identity,
                Version = Version,
                SeedWorkflowVersionOrEmpty = SeedWorkflowVersionOrEmpty,
                SeedKeyName = SeedKeyName,
                RolesWhichCanStartWorkflow = serializer.Deserialize<List<string>>(RolesWhichCanStartWorkflow),
                HasSwimlanes = HasSwimlanes,
                CanBeStartedWithoutParameters = CanBeStartedWithoutParameters,
                SuitcaseVersionIdentifiers = serializer.Deserialize<List<Guid>>(SuitcaseVersionIdentifiers ?? string.Empty),
                StartsInOfflineLane = StartsInOfflineLane,
                StartsInMachineLane = StartsInMachineLane,
                WorkflowName = WorkflowName,
                StartParametersSchemaVariable = StartParametersSchemaVariable,
                OutputVariableCollectionSchemaVariable = OutputVariableCollectionSchemaVariable,
                PredefinedWorkflowInput = (SharedPredefinedWorkflowInput) PredefinedWorkflowInput,
                UseSQLiteTables = UseSQLiteTables,
                ApplicationPackageId = ApplicationPackageId,
                RunTimeConnectorInstances = serializer.Deserialize<List<SharedConnectorInstance>>(SerializedRunTimeConnectorInstances) ?? new List<SharedConnectorInstance>(),
                SeedConnectorInstances = serializer.Deserialize<List<SharedConnectorInstance>>(SerializedSeedConnectorInstances) ?? new List<SharedConnectorInstance>()
            };
        }

        /// <summary>
        /// This builds a fresh record from the shared header; the serializer must match the one
        /// later passed to ToSharedDesignerWorkflowHeader.
        /// </summary>
        public static WorkflowHeaderRecord FromSharedDesignerWorkflowHeader(SharedDesignerWorkflowHeader sharedWorkflowHeader, ICrudStoreSerializer serializer)
        {
            // When the serializer returns null, the connector columns fall back to an empty
            // string. The roles and suitcase columns keep whatever the serializer returns, null
            // included.
            return new WorkflowHeaderRecord
            {
                Identity = sharedWorkflowHeader.Identity,
                Version = sharedWorkflowHeader.Version,
                SeedWorkflowVersionOrEmpty = sharedWorkflowHeader.SeedWorkflowVersionOrEmpty,
                SeedKeyName = sharedWorkflowHeader.SeedKeyName,
                CanBeStartedWithoutParameters = sharedWorkflowHeader.CanBeStartedWithoutParameters,
                RolesWhichCanStartWorkflow = serializer.Serialize(sharedWorkflowHeader.RolesWhichCanStartWorkflow),
                HasSwimlanes = sharedWorkflowHeader.HasSwimlanes,
                SuitcaseVersionIdentifiers = serializer.Serialize(sharedWorkflowHeader.SuitcaseVersionIdentifiers),
                StartsInOfflineLane = sharedWorkflowHeader.StartsInOfflineLane,
                StartsInMachineLane = sharedWorkflowHeader.StartsInMachineLane,
                WorkflowName = sharedWorkflowHeader.WorkflowName,
                StartParametersSchemaVariable = sharedWorkflowHeader.StartParametersSchemaVariable,
                OutputVariableCollectionSchemaVariable = sharedWorkflowHeader.OutputVariableCollectionSchemaVariable,
                PredefinedWorkflowInput = (int) sharedWorkflowHeader.PredefinedWorkflowInput,
                UseSQLiteTables = sharedWorkflowHeader.UseSQLiteTables,
                ApplicationPackageId = sharedWorkflowHeader.ApplicationPackageId,
                SerializedRunTimeConnectorInstances = serializer.Serialize(sharedWorkflowHeader.RunTimeConnectorInstances) ?? string.Empty,
                SerializedSeedConnectorInstances = serializer.Serialize(sharedWorkflowHeader.SeedConnectorInstances) ?? string.Empty
            };
        }
    }
}
