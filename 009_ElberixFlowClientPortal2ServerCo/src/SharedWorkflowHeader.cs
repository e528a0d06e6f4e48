/*
 * Carries the header data of one workflow version: identity and version GUIDs, seed version and
 * key, titles and descriptions in several languages, theme color, icon, the roles allowed to start
 * it, lane flags, suitcase version identifiers, package id and variable names. Both constructors
 * guarantee only SuitcaseVersionIdentifiers is non-null; every other list is whatever the caller
 * supplies.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Server.Communication
{
    public class SharedWorkflowHeader
    {
        public SharedWorkflowHeader()
        {
            SuitcaseVersionIdentifiers = new();
        }

        /// <summary>
        /// Parameter names differ from property names. roles fills RolesWhichCanStartWorkflow,
        /// startsInOfflineSwimlane fills StartsInOfflineLane and workflowVariableNames fills
        /// WorkflowVariablesNameAndType. seedVersionOrEmpty comes before seedKeyName in the
        /// parameter list.
        /// </summary>
        public SharedWorkflowHeader(Guid identity, Guid version, Guid seedVersionOrEmpty, string seedKeyName, string themeColor, string iconIdentifier, SharedMultilanguageString title, SharedMultilanguageString description, List<string> roles, bool hasSwimlanes, List<Guid> suitcaseVersionIdentifiers, bool canBeStartedWithoutParameters, bool startsInOfflineSwimlane, bool startsInMachineLane, bool useSQLiteTables, Guid applicationPackageId, List<string> workflowVariableNames)
        {
            Identity = identity;
            Version = version;
            SeedKeyName = seedKeyName;
            SeedWorkflowVersionOrEmpty = seedVersionOrEmpty;
            ThemeColor = themeColor;
            IconIdentifier = iconIdentifier;
            Title = title;
            Description = description;
            RolesWhichCanStartWorkflow = roles;
            HasSwimlanes = hasSwimlanes;
            // A null argument becomes an empty list; the roles and variable-name lists are stored
            // as the same references the caller passed.
            SuitcaseVersionIdentifiers = suitcaseVersionIdentifiers ?? new();
            CanBeStartedWithoutParameters = canBeStartedWithoutParameters;
            StartsInOfflineLane = startsInOfflineSwimlane;
            StartsInMachineLane = startsInMachineLane;
            UseSQLiteTables = useSQLiteTables;
            ApplicationPackageID = applicationPackageId;
            WorkflowVariablesNameAndType = workflowVariableNames;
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
    }
}
