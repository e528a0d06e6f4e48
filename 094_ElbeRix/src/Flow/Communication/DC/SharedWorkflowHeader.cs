/*
 * A data holder for a workflow's header: its identity and version, an optional seed workflow
 * version and key name, display data (colour, icon, multilanguage title and description), the
 * roles allowed to start it, and flags for swimlanes, starting without parameters, starting
 * offline and SQLite table use. It has no logic beyond its two constructors. The parameterless one
 * only creates the suitcase list. The full one copies every argument into a property.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedWorkflowHeader
    {
        /// <summary>
        /// Only the suitcase list is created here, so RolesWhichCanStartWorkflow, Title and
        /// Description stay null until they are set.
        /// </summary>
        public SharedWorkflowHeader() { SuitcaseVersionIdentifiers = new List<Guid>(); }
        /// <summary>
        /// Arguments are positional and their order differs from the assignment order below; for
        /// example, the seed version comes before the seed key name, so keep callers in step when
        /// adding parameters.
        /// </summary>
        public SharedWorkflowHeader(Guid identity,
            Guid version,
            Guid seedVersionOrEmpty,
            String seedKeyName,
            String themeColor,
            String iconIdentifier,
            SharedMultilanguageString title,
            SharedMultilanguageString description,
            List<String> roles,
            bool hasSwimlanes,
            List<Guid> suitcaseVersionIdentifiers,
            bool canBeStartedWithoutParameters,
            bool startsInOfflineSwimlane,
            bool useSQLiteTables,
            Guid applicationPackageId)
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
            // A null argument becomes an empty list, so SuitcaseVersionIdentifiers is non-null
            // after either constructor.
            SuitcaseVersionIdentifiers = suitcaseVersionIdentifiers ?? new List<Guid>();
            CanBeStartedWithoutParameters = canBeStartedWithoutParameters;
            // The argument startsInOfflineSwimlane is stored under the shorter property name
            // StartsInOfflineLane.
            StartsInOfflineLane = startsInOfflineSwimlane;
            UseSQLiteTables = useSQLiteTables;
            ApplicationPackageID = applicationPackageId;
        }

        public List<Guid> SuitcaseVersionIdentifiers { get; set; }
        public Guid Identity { get; set; }
        public Guid Version { get; set; }
        public Guid SeedWorkflowVersionOrEmpty { get; set; }
        public String SeedKeyName { get; set; }
        public List<String> RolesWhichCanStartWorkflow { get; set; }
        public bool HasSwimlanes { get; set; }
        public bool CanBeStartedWithoutParameters { get; set; }
        public bool StartsInOfflineLane { get; set; }
        public String ThemeColor { get; set; }
        public String IconIdentifier { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public SharedMultilanguageString Description { get; set; }
        public bool UseSQLiteTables { get; set; }
        public Guid ApplicationPackageID { get; set; }
    }
}
