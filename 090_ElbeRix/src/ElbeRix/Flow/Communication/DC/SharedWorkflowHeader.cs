/*
 * Describes one version of a workflow as data: identity and version, an optional seed workflow
 * version and key name, display settings, and the roles that may start it. It also holds lane and
 * start flags, suitcase versions, a package, variable names, the output type, and run-time and
 * seed authentication definitions. The full constructor substitutes empty lists for null suitcase
 * and authentication lists. The parameterless one creates only the suitcase list, so which
 * constructor was used decides which lists are guaranteed non-null.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedWorkflowHeader
    {
        /// <summary>
        /// Only SuitcaseVersionIdentifiers gets a list. Both authentication lists, the roles and
        /// the variable names stay null after this constructor.
        /// </summary>
        public SharedWorkflowHeader()
        {
            SuitcaseVersionIdentifiers = new List<Guid>();
        }

        /// <summary>
        /// Several parameter names differ from their properties. seedVersionOrEmpty goes to
        /// SeedWorkflowVersionOrEmpty, roles to RolesWhichCanStartWorkflow, startsInOfflineSwimlane
        /// to StartsInOfflineLane, and workflowVariableNames to WorkflowVariablesNameAndType.
        /// </summary>
        public SharedWorkflowHeader(
            Guid identity,
            Guid version,
            Guid seedVersionOrEmpty,
            string seedKeyName,
            string themeColor,
            string iconIdentifier,
            SharedMultilanguageString title,
            SharedMultilanguageString description,
            List<string> roles,
            bool hasSwimlanes,
            List<Guid> suitcaseVersionIdentifiers,
            bool canBeStartedWithoutParameters,
            bool startsInOfflineSwimlane,
            bool startsInMachineLane,
            bool useSQLiteTables,
            Guid applicationPackageId,
            List<string> workflowVariableNames,
            SharedWorkflowOutputType workflowOutputType,
            List<SharedClientAuthenticationDefinition> runTimeAuthenticationDefinitions,
            List<SharedClientAuthenticationDefinition> seedAuthenticationDefinitions)
        {
            Identity = identity;
            Version = version;
            SeedKeyName = seedKeyName;
            SeedWorkflowVersionOrEmpty = seedVersionOrEmpty;
            ThemeColor = themeColor;
            IconIdentifier = iconIdentifier;
            Title = title;
            Description = description;
            // Stores the caller's own list instance, so later changes to that list show here, and
            // a null stays null.
            RolesWhichCanStartWorkflow = roles;
            HasSwimlanes = hasSwimlanes;
            // Null becomes a new empty list, so this property is non-null after either constructor
            // unless it is reassigned.
            SuitcaseVersionIdentifiers = suitcaseVersionIdentifiers ?? new List<Guid>();
            CanBeStartedWithoutParameters = canBeStartedWithoutParameters;
            StartsInOfflineLane = startsInOfflineSwimlane;
            StartsInMachineLane = startsInMachineLane;
            UseSQLiteTables = useSQLiteTables;
            ApplicationPackageID = applicationPackageId;
            WorkflowVariablesNameAndType = workflowVariableNames;
            WorkflowOutputType = workflowOutputType;
            // Both authentication lists get the same null-to-empty substitution. Roles and
            // workflow variable names get no such substitution and may be null.
            RunTimeAuthenticationDefinitions = runTimeAuthenticationDefinitions ?? new List<SharedClientAuthenticationDefinition>();
            SeedAuthenticationDefinitions = seedAuthenticationDefinitions ?? new List<SharedClientAuthenticationDefinition>();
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
        public string ThemeColor { get; set; }
        public string IconIdentifier { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public SharedMultilanguageString Description { get; set; }
        public bool UseSQLiteTables { get; set; }
        
        public Guid ApplicationPackageID { get; set; }
        public List<string> WorkflowVariablesNameAndType { get; set; }
        public SharedWorkflowOutputType WorkflowOutputType { get; set; }
        public List<SharedClientAuthenticationDefinition> RunTimeAuthenticationDefinitions { get; set; }
        public List<SharedClientAuthenticationDefinition> SeedAuthenticationDefinitions { get; set; }
    }
}
