/*
 * Models a workflow definition: its lanes, entry points, steps keyed by identity, public property
 * templates, embedded sub-workflows, language codes and a global type space of complex variables.
 * Instances come from the factory methods and the lane-based constructor, from a PackedWorkflow,
 * or from a WorkflowContainer, and Pack turns the state back into a PackedWorkflow. Steps are not
 * added through a public method: the internal RegisterStep and UnregisterStep are the only writers
 * of the steps dictionary. The packed constructor unpacks steps with this workflow passed along
 * and discards the result, so any registration has to happen during that unpacking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Model
{
    public class Workflow : Executable, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Order matters: the first lane is DefaultLane, and more than one lane makes the workflow
        /// multi-user.
        /// </summary>
        private readonly List<Lane> lanes;

        /// <summary>
        /// For a standalone workflow the main identity and version are the workflow's own identity
        /// and version.
        /// </summary>
        public static Workflow Create(Guid identity, Guid version,
            IEnumerable<Lane> lanes)
        {
            return Create(identity, version, identity, version, lanes);
        }

        public static Workflow Create(Guid identity, Guid version,
         Guid mainIdentity, Guid mainVersion,
         IEnumerable<Lane> lanes)
        {
            // The name is empty, both prevent flags are false and there are no languages; the
            // object initializer then overwrites the MainVersion and MainIdentity that the
            // constructor set from version and identity.
            return new Workflow(String.Empty, false, false, Enumerable.Empty<SharedLanguage>(),
                identity, version, lanes)
            {
                MainVersion = mainVersion,
                MainIdentity = mainIdentity
            };
        }

        private readonly List<WorkflowEntryPoint> entryPoints = new List<WorkflowEntryPoint>();
        private readonly Dictionary<Guid, WorkflowStep> steps = new Dictionary<Guid, WorkflowStep>();
        private readonly List<PublicPropertyTemplate> publicPropertyTemplates = new List<PublicPropertyTemplate>();
        private readonly List<Workflow> embeddedWorkflows = new List<Workflow>();

        public Workflow(String workflowName, bool preventUserGoBack, bool preventUserToPause,
            IEnumerable<SharedLanguage> languages, Guid identity, Guid version,
            IEnumerable<Lane> lanes) : base(identity, version)
        {
            // An empty lane list is rejected, so DefaultLane's First cannot fail for objects built
            // here. The sequence is enumerated twice, once here and once by ToList.
            if (!lanes.Any())
            {
                throw new ArgumentException("There must be at least one lane.");
            }

            MainVersion = version;
            MainIdentity = identity;

            PreventUserGoBack = preventUserGoBack;
            PreventUserToPause = preventUserToPause;
            WorkflowName = workflowName;
            // Only each language's Code is kept.
            Languages = languages.Select(l => l.Code).ToList();
            this.lanes = lanes.ToList();
        }

        public Guid MainIdentity { get; private set; }
        public Guid MainVersion { get; private set; }

        /// <summary>
        /// This workflow's version as an app version.
        /// </summary>
        public global::Client.Glossary.AppVersion AppVersion => new global::Client.Glossary.AppVersion(Version);
        public bool PreventUserGoBack { get; private set; }
        public bool PreventUserToPause { get; private set; }
        public String WorkflowName { get; private set; }
        public List<String> Languages { get; private set; }

        public List<ComplexVariable> GlobalTypeSpace { get; set; }

        public bool IsMultiUser
        {
            // Two lanes give true, one lane gives false.
            get { return Lanes.Count() > 1; }
        }

        public IEnumerable<Lane> Lanes
        {
            get { return lanes; }
        }

        public Lane DefaultLane
        {
            get { return Lanes.First(); }
        }

        public Lane FindLane(Guid laneIdentity)
        {
            // If several lanes share an identity, the first one wins; a missing lane throws rather
            // than returning null.
            var lane = lanes.FirstOrDefault(l => l.Identity == laneIdentity);
            if (lane == null)
            {
                throw new ProgrammerSanityException("Cannot find a lane with the given identity.");
            }
            return lane;
        }

        public IEnumerable<WorkflowEntryPoint> EntryPoints
        {
            get { return entryPoints; }
        }

        public void EmbedWorkflow(Workflow subworkflow)
        {
            embeddedWorkflows.Add(subworkflow);
        }

        public IEnumerable<Workflow> EmbeddedWorkflows
        {
            get { return embeddedWorkflows; }
        }

        public WorkflowEntryPoint AddEntryPoint(WorkflowEntryPoint entryPoint)
        {
            entryPoints.Add(entryPoint);
            return entryPoint;
        }

        /// <summary>
        /// True when at least one user entry point accepts the given roles, using the same rule as
        /// FindUserEntryPoints but without throwing.
        /// </summary>
        public bool CanBeStarted(IEnumerable<String> roles)
        {
            return FindMatchingEntryPoints(roles).Any();
        }

        public IEnumerable<UserEntryPoint> FindUserEntryPoints(IEnumerable<String> roles)
        {
            // The result is materialized so the emptiness check and the caller see the same items.
            var results = FindMatchingEntryPoints(roles).ToArray();
            if (!results.Any())
            {
                throw new ProgrammerSanityException("There is no matching entry point for the list of roles.");
            }
            return results;
        }

        private IEnumerable<UserEntryPoint> FindMatchingEntryPoints(IEnumerable<String> roles)
        {
            // An entry point with no roles is open to everyone; otherwise one shared role is
            // enough, so roles ["Clerk"] matches an entry with ["Admin","Clerk"]. Intersect uses
            // default string equality, which is case-sensitive. Entry points that are not
            // UserEntryPoint are ignored.
            return EntryPoints.OfType<UserEntryPoint>().Where(e => !e.Roles.Any() || e.Roles.Intersect(roles).Any());
        }
        public WorkflowStep FindWorkflowStep(Guid identity)
        {
            WorkflowStep step;
            // A missing key throws; use FindWorkflowStepOrNull when absence is expected.
            if (!steps.TryGetValue(identity, out step))
            {
                throw new ProgrammerSanityException("Cannot find workflow step with the given key.");
            }
            return step;
        }

        public IEnumerable<PublicPropertyTemplate> PublicProperties
        {
            get
            {
                return publicPropertyTemplates;
            }
            set
            {
                // The setter replaces the contents of the existing list rather than swapping the
                // instance, so references obtained from the getter see the new templates.
                publicPropertyTemplates.Clear();
                publicPropertyTemplates.AddRange(value);
            }
        }

        public IEnumerable<WorkflowStep> AllSteps
        {
            get { return steps.Values; }
        }
        public WorkflowStep FindWorkflowStepOrNull(Guid identity)
        {
            WorkflowStep step;
            if (!steps.TryGetValue(identity, out step))
            {
                return null;
            }
            return step;
        }

        internal void RegisterStep(WorkflowStep step)
        {
            // Indexer assignment means registering a second step with the same identity replaces
            // the first instead of throwing.
            steps[step.Identity] = step;
        }

        internal void UnregisterStep(WorkflowStep step)
        {
            // Removing an unknown identity is a no-op, since Dictionary.Remove just returns false.
            steps.Remove(step.Identity);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Nulls are replaced with empty defaults (empty name, empty language list, empty
            // schema string), so the packed form never carries these as null.
            return new PackedWorkflow
            {
                Identity = Identity,
                Version = Version,
                Lanes = Lanes.Cast<ICanBePacked>().PackMany(packingContext),
                MainVersion = MainVersion,
                MainIdentity = MainIdentity,
                WorkflowName = WorkflowName ?? String.Empty,
                EmbeddedWorkflows = EmbeddedWorkflows.Cast<ICanBePacked>().PackMany(packingContext),
                Steps = steps.Values.Cast<ICanBePacked>().PackMany(packingContext),
                PublicPropertyTemplates = publicPropertyTemplates.Cast<ICanBePacked>().PackMany(packingContext),
                Languages = Languages ?? new List<String>(),
                GlobalTypeSpace = GlobalTypeSpace != null ? VariableSchema.Create(GlobalTypeSpace.Cast<WorkflowVariable>()) : ""
            };
        }

        public Workflow(PackedWorkflow packed, PackingContext packingContext)
            : base(Guid.Parse(packed.Identity), Guid.Parse(packed.Version))
        {
            // Packed data without main fields falls back to the workflow's own identity and
            // version.
            MainVersion = Guid.Parse(packed.MainVersion ?? packed.Version);
            MainIdentity = Guid.Parse(packed.MainIdentity ?? packed.Identity);
            WorkflowName = packed.WorkflowName;
            // A null GlobalTypeSpace or a null schema value yields an empty list; parsed variables
            // that are not ComplexVariable are dropped.
            GlobalTypeSpace = (packed.GlobalTypeSpace.IfNotNull(x => VariableSchema.Parse(x.Value ?? "")) ?? Enumerable.Empty<WorkflowVariable>()).OfType<ComplexVariable>().ToList();
            // When no lanes can be unpacked, a single online-only lane is used, so DefaultLane
            // still has a lane to return.
            lanes = (packed.Lanes.UnpackMany<Lane>(packingContext) ?? new Lane(LaneMode.OnlineOnly).One()).ToList();
            // ToArray only forces the lazy unpacking of the steps; the resulting array is not
            // kept.
            packed.Steps.UnpackMany<WorkflowStep, Workflow>(packingContext, this).ToArray();
            // This goes through the PublicProperties setter, which fills the field's existing
            // list.
            PublicProperties = packed.PublicPropertyTemplates.UnpackMany<PublicPropertyTemplate>(packingContext);
            embeddedWorkflows = packed.EmbeddedWorkflows.UnpackMany<Workflow>(packingContext).ToList();
            Languages = packed.Languages != null ? packed.Languages.Thing : new List<String>();
        }

        public Workflow(WorkflowContainer container, PackingContext context)
            : base(container.Identity, container.Version)
        {
            MainVersion = container.MainVersion;
            MainIdentity = container.MainIdentity;
            WorkflowName = container.WorkflowName;
            PreventUserToPause = container.PreventToPause;
            PreventUserGoBack = container.PreventGoBack;
            // Uses the same rule as the packed path: a missing schema gives an empty list, and
            // only complex variables are kept.
            GlobalTypeSpace = (container.GlobalTypeSpace != null ? VariableSchema.Parse(container.GlobalTypeSpace) : Enumerable.Empty<WorkflowVariable>()).OfType<ComplexVariable>().ToList();
            // A null lane list falls back to one online-only lane, the same default as the packed
            // constructor.
            lanes = (container.Lanes ?? new Lane(LaneMode.OnlineOnly).One()).ToList();
            PublicProperties = container.PublicProperties;
            embeddedWorkflows = container.EmbeddedWorkflows.ToList();
            Languages = container.Languages != null ? container.Languages.ToList() : new List<String>();

        }
    }
}
