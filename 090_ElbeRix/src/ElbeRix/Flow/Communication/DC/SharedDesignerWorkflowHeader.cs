/*
 * Header data for one workflow version: identity and version, seed workflow link, roles allowed to
 * start it, lane flags, start and output schema variables, predefined input, output type, SQLite
 * flag, application package and connector instances. The parameterless constructor sets only
 * CanBeStartedWithoutParameters, while the full constructor copies every argument into its
 * property.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{

	public class SharedDesignerWorkflowHeader
	{
		/// <summary>
		/// Defaults CanBeStartedWithoutParameters to true; every other property keeps its type
		/// default, such as null lists and empty Guids.
		/// </summary>
		public SharedDesignerWorkflowHeader()
		{
			CanBeStartedWithoutParameters = true;
		}

        /// <summary>
        /// Argument order differs from the order properties are declared in; seedVersionOrEmpty
        /// maps to SeedWorkflowVersionOrEmpty, roles to RolesWhichCanStartWorkflow and
        /// seedConnectorInstance to SeedConnectorInstances.
        /// </summary>
        public SharedDesignerWorkflowHeader(Guid identity, Guid version, Guid seedVersionOrEmpty, string seedKeyName, List<string> roles, bool hasSwimlanes,
	        bool canBeStartedWithoutParameters, List<Guid> suitcaseVersionIdentifiers, bool startsInOfflineLane, bool startsInMachineLane, string workflowName, string startParametersSchemaVariable,
	        string outputVariableCollectionSchemaVariable, SharedPredefinedWorkflowInput predefinedWorkflowInput,
	        SharedWorkflowOutputType workflowOutputType, bool useSQLiteTables, Guid applicationPackageId, List<SharedConnectorInstance> runTimeConnectorInstances, List<SharedConnectorInstance> seedConnectorInstance)
        {
	        Identity = identity;
	        Version = version;
	        SeedWorkflowVersionOrEmpty = seedVersionOrEmpty;
	        SeedKeyName = seedKeyName;
	        RolesWhichCanStartWorkflow = roles;
	        HasSwimlanes = hasSwimlanes;
	        SuitcaseVersionIdentifiers = suitcaseVersionIdentifiers;
	        // This constructor does not chain to the parameterless one, so the true default does
	        // not apply and the passed value is used as is.
	        CanBeStartedWithoutParameters = canBeStartedWithoutParameters;
	        StartsInOfflineLane = startsInOfflineLane;
	        StartsInMachineLane = startsInMachineLane; 
	        WorkflowName = workflowName;
	        StartParametersSchemaVariable = startParametersSchemaVariable;
	        OutputVariableCollectionSchemaVariable = outputVariableCollectionSchemaVariable;
	        PredefinedWorkflowInput = predefinedWorkflowInput;
	        WorkflowOutputType = workflowOutputType;
	        UseSQLiteTables = useSQLiteTables;
	        ApplicationPackageId = applicationPackageId;
	        // Both connector instance lists are kept by reference, not copied.
	        RunTimeConnectorInstances = runTimeConnectorInstances;
	        SeedConnectorInstances = seedConnectorInstance;
        }

		public List<Guid> SuitcaseVersionIdentifiers { get; set; }

	    public Guid Identity { get; set; }

		public Guid Version { get; set; }

		public Guid SeedWorkflowVersionOrEmpty { get; set; }

	    public string SeedKeyName { get; set; }

	    public List<string> RolesWhichCanStartWorkflow { get; set; }

	    public bool HasSwimlanes { get; set; }

	    public bool CanBeStartedWithoutParameters { get; set; }

        public bool StartsInOfflineLane { get; set; }

        public bool StartsInMachineLane { get; set; }

        public Guid ApplicationPackageId { get; set; }

        public string WorkflowName { get; set; }

    	public string StartParametersSchemaVariable { get; set; }

		public string OutputVariableCollectionSchemaVariable { get; set; }

    	public SharedPredefinedWorkflowInput PredefinedWorkflowInput { get; set; }

        public SharedWorkflowOutputType WorkflowOutputType { get; set; }

	    public bool UseSQLiteTables { get; set; }

        public List<SharedConnectorInstance> RunTimeConnectorInstances { get; set; }

        public List<SharedConnectorInstance> SeedConnectorInstances { get; set; }
    }
}
