/*
 * Describes a workflow: its identity and version, an optional seed version and key, the roles that
 * may start it, swimlane, offline-lane and SQLite flags, start and output schema variable names,
 * predefined input and application package. The full constructor copies each argument into the
 * matching property one to one. The parameterless constructor leaves every property at its
 * default, except that it marks the workflow as startable without parameters.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedDesignerWorkflowHeader
    {
        private List<Guid> _suitcaseVersionIdentifiers;

        public SharedDesignerWorkflowHeader()
        {
            // Without this line a default-constructed header would report false, since bool
            // defaults to false; the full constructor takes the value from its argument instead.
            CanBeStartedWithoutParameters = true;
        }

        public SharedDesignerWorkflowHeader(Guid identity, Guid version, Guid seedVersionOrEmpty, string seedKeyName,
            List<string> roles, bool hasSwimlanes, bool canBeStartedWithoutParameters, List<Guid> suitcaseVersionIdentifiers, bool startsInOfflineLane,
            string workflowName, string startParametersSchemaVariable, string outputVariableCollectionSchemaVariable, SharedPredefinedWorkflowInput predefinedWorkflowInput, bool useSQLiteTables, Guid applicationPackageId)
        {
            Identity = identity;
            Version = version;
            SeedWorkflowVersionOrEmpty = seedVersionOrEmpty;
            SeedKeyName = seedKeyName;
            // The roles and suitcase lists are stored by reference, not copied, so later changes
            // the caller makes to those lists show through the header.
            RolesWhichCanStartWorkflow = roles;
            HasSwimlanes = hasSwimlanes;
            this.SuitcaseVersionIdentifiers = suitcaseVersionIdentifiers;
            CanBeStartedWithoutParameters = canBeStartedWithoutParameters;
            this.StartsInOfflineLane = startsInOfflineLane;
            this.WorkflowName = workflowName;
            this.StartParametersSchemaVariable = startParametersSchemaVariable;
            this.OutputVariableCollectionSchemaVariable = outputVariableCollectionSchemaVariable;
            this.PredefinedWorkflowInput = predefinedWorkflowInput;
            this.UseSQLiteTables = useSQLiteTables;
            this.ApplicationPackageId = applicationPackageId;
        }

        /// <summary>
        /// A plain wrapper over the backing field; it behaves like the auto properties around it.
        /// </summary>
        public List<Guid> SuitcaseVersionIdentifiers { get { return _suitcaseVersionIdentifiers; } set { _suitcaseVersionIdentifiers = value; } }

        public Guid Identity { get; set; }

        public Guid Version { get; set; }

        public Guid SeedWorkflowVersionOrEmpty { get; set; }

        public string SeedKeyName { get; set; }

        public List<string> RolesWhichCanStartWorkflow { get; set; }

        public bool HasSwimlanes { get; set; }

        public bool CanBeStartedWithoutParameters { get; set; }

        public bool StartsInOfflineLane { get; set; }

        public Guid ApplicationPackageId { get; set; }

        public string WorkflowName { get; set; }

        public string StartParametersSchemaVariable { get; set; }

        public string OutputVariableCollectionSchemaVariable { get; set; }

        public SharedPredefinedWorkflowInput PredefinedWorkflowInput { get; set; }

        public bool UseSQLiteTables { get; set; }
    }
}
