#if !WINRT
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.Packed.Visitors;
using ElbeRix.Flow.Engine.Model.Visitors;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;

using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Exceptions;

namespace ElbeRix.Flow.Engine.Model
{
	public class Workflow : Executable, ICanBePacked
	{
		public Workflow(IEnumerable<Lane> lanes) : base()
		{
			if (!lanes.Any())
				throw new System.ArgumentException("Lanes can not be empty.");

			this.lanes = lanes.ToList();
		}
		
		public Workflow(LaneMode singleLaneMode)
		{
			lanes = new List<Lane>
			{
				new Lane(singleLaneMode)
			};
		}

		public Workflow() : this(LaneMode.OnlineOnly) {}

		public Workflow(System.Guid identity, IEnumerable<Lane> lanes) : base(identity)
		{
			this.lanes = lanes.ToList();
		}

		public Workflow(System.Guid identity, System.Guid version, IEnumerable<Lane> lanes) 
			: this(identity, version, identity, version, lanes) { }

		public Workflow(System.Guid identity, System.Guid version, System.Guid mainIdentity, System.Guid mainVersion, IEnumerable<Lane> lanes)
			: base(identity, version)
		{
			this.lanes = lanes.ToList();
			MainVersion = mainVersion;
			MainIdentity = mainIdentity;
		}

		public Workflow(string workflowName, IEnumerable<SharedLanguage> languages, System.Guid identity, System.Guid version, IEnumerable<Lane> lanes) 
			: this(identity, version, lanes)
		{
			WorkflowName = workflowName;
			Languages = languages.Select(l => l.Code).ToList();
		}

		public bool IsMultiUser { get { return Lanes.Count() > 1; } }

		readonly List<Lane> lanes;
		public IEnumerable<Lane> Lanes { get { return lanes; } }
		public Lane DefaultLane { get { return Lanes.First(); } }

		public Lane FindLane(System.Guid laneIdentity)
		{
			var lane = lanes.FirstOrDefault(l => l.Identity == laneIdentity);
			if (lane == null)
				throw new ProgrammerSanityException("Cannot find a lane with the given identity.");
			return lane;
		}

		readonly List<WorkflowEntryPoint> entryPoints = new List<WorkflowEntryPoint>();
		public IEnumerable<WorkflowEntryPoint> EntryPoints { get { return entryPoints; } }

		public void EmbedWorkflow(Workflow subworkflow)
		{
			embeddedWorkflows.Add(subworkflow);
		}

		readonly List<Workflow> embeddedWorkflows = new List<Workflow>();

		public IEnumerable<Workflow> EmbeddedWorkflows { get { return embeddedWorkflows; } }

		public WorkflowEntryPoint AddEntryPoint(WorkflowEntryPoint entryPoint)
		{
			entryPoints.Add(entryPoint);
			return entryPoint;
		}

		public bool CanBeStarted(IEnumerable<string> roles)
		{
			return FindMatchingEntryPoints(roles).Any();
		}

		public IEnumerable<UserEntryPoint> FindUserEntryPoints(IEnumerable<string> roles)
		{
			var eps = FindMatchingEntryPoints(roles).ToArray();
			if (!eps.Any())
				throw new ProgrammerSanityException("There is no matching entry point for the list of roles.");
			return eps;
		}

		IEnumerable<UserEntryPoint> FindMatchingEntryPoints(IEnumerable<string> roles)
		{
			return EntryPoints.OfType<UserEntryPoint>().Where(e => !e.Roles.Any() || e.Roles.Intersect(roles).Any());
		}

		readonly Dictionary<System.Guid, WorkflowStep> steps = new Dictionary<System.Guid, WorkflowStep>();

		public List<ComplexVariable> GlobalTypeSpace { get; set; }

		public IEnumerable<PublicPropertyTemplate> PublicProperties
		{
			get { return publicPropertyTemplates; }
			set
			{
				publicPropertyTemplates.Clear();
				publicPropertyTemplates.AddRange(value);
			}
		}

		public WorkflowStep FindWorkflowStep(System.Guid identity)
		{
			if (steps.ContainsKey(identity))
				return steps[identity];

			throw new ProgrammerSanityException("Cannot find workflow step with the given key.");
		}

		public IEnumerable<WorkflowStep> AllSteps { get { return steps.Values; } }
		public System.Guid MainIdentity { get; private set; }
		public System.Guid MainVersion { get; private set; }
		public string WorkflowName { get; private set; }
		public List<string> Languages { get; private set; } 

		readonly List<PublicPropertyTemplate> publicPropertyTemplates = new List<PublicPropertyTemplate>();

		public WorkflowStep FindWorkflowStepOrNull(System.Guid identity)
		{
			if (steps.ContainsKey(identity))
				return steps[identity];

			return null;
		}

		internal void RegisterStep(WorkflowStep step)
		{
			steps.Add(step.Identity, step);
		}

		internal void UnregisterStep(WorkflowStep step)
		{
			steps.Remove(step.Identity);
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new Model.Packed.PackedWorkflow {
				Identity = Identity,
				Version = Version,
				Lanes = Lanes.Cast<ICanBePacked>().PackMany(packingContext),

				MainVersion = MainVersion,
				MainIdentity = MainIdentity,
				WorkflowName = WorkflowName ?? string.Empty,
				EmbeddedWorkflows = EmbeddedWorkflows.Cast<ICanBePacked>().PackMany(packingContext),
				Steps = steps.Values.Cast<ICanBePacked>().PackMany(packingContext),
				PublicPropertyTemplates = publicPropertyTemplates.Cast<ICanBePacked>().PackMany(packingContext),
				Languages = Languages ?? new List<string>(),
				GlobalTypeSpace = GlobalTypeSpace != null ? VariableSchema.Create(GlobalTypeSpace.Cast<WorkflowVariable>()) : ""
			};
		}

		public Workflow(Model.Packed.PackedWorkflow packed, PackingContext packingContext)
			: this(((string)packed.Identity).ParseGuid(), ((string)packed.Version).ParseGuid(), Enumerable.Empty<Lane>())
		{
			MainVersion = ((string)(packed.MainVersion ?? packed.Version)).ParseGuid();
			MainIdentity = ((string)(packed.MainIdentity ?? packed.Identity)).ParseGuid();
			WorkflowName = packed.WorkflowName;

			GlobalTypeSpace = (Monads.IfNotNull(packed.GlobalTypeSpace, x => VariableSchema.Parse(x.Value ?? "")) ?? Enumerable.Empty<WorkflowVariable>()).OfType<ComplexVariable>().ToList();	

			lanes = (packed.Lanes.UnpackMany<Lane>(packingContext) ?? EnumerableExtensions.One(new Lane(LaneMode.OnlineOnly))).ToList();

			var unpackedSteps = packed.Steps.UnpackMany<WorkflowStep, Workflow>(packingContext, this).ToArray();

			PublicProperties = packed.PublicPropertyTemplates.UnpackMany<PublicPropertyTemplate>(packingContext);
			embeddedWorkflows = packed.EmbeddedWorkflows.UnpackMany<Workflow>(packingContext).ToList();

			Languages = packed.Languages != null ? packed.Languages.Thing : new List<string>();
		}
	}
}
#endif
