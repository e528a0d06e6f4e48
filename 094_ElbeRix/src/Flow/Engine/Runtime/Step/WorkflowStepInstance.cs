using System;
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using System.Globalization;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	/// <summary>
	/// Instance of a workflow step.
	/// </summary>
	public abstract class WorkflowStepInstance {
		/// <summary>
		/// Identifies this step instance.
		/// </summary>
		public Guid Identity {
			get;
			private set;
		}
		public virtual bool IsReversible {
			get {
				return true;
			}
		}
		/// <summary>
		/// Produces a workflow transition.
		/// </summary>
		/// <param name="trinkets">Variables in scope.</param>
		/// <param name="context">Current execution context.</param>
		/// <param name="neighborhood">Neighborhood of other workflows.</param>
		/// <param name="trail">Trail of steps that have been executed up until the current step.</param>
		internal abstract WorkflowTransitionOrFailure Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, TimeMeasurement measurement);
		/// <summary>
		/// Gets the step model.
		/// </summary>
		public WorkflowStep Step {
			get;
			private set;
		}
		/// <summary>
		/// Gets the timestamps for when this step was passed. (Local time)
		/// </summary>
		public DateTime Timestamp {
			get;
			private set;
		}
		public virtual bool KeepWhenDelivering {
			get {
				return false;
			}
		}
		public virtual void Minify() {}
		/// <summary>
		/// Timestamp, model and a fresh identity are set here; the unpacking constructor calls this
		/// first and then overwrites identity and timestamp with the stored values.
		/// </summary>
		protected WorkflowStepInstance(WorkflowStep step) {
			if (step == null) {
				throw new ArgumentNullException("step");
			}
			Timestamp = DateTime.Now;
			Step = step;
			Identity = Guid.NewGuid();
		}
		protected PackedWorkflowStepInstance Pack(PackingContext packingContext)
		{
			// The timestamp is stored as invariant-culture text so that unpacking on a device with
			// another culture parses it back the same way.
			return new PackedWorkflowStepInstance() {
				StepIdentity = Step.Identity,
				InstanceIdentity = Identity,
				Timestamp = Timestamp.ToString(CultureInfo.InvariantCulture),
			};
		}
		/// <summary>
		/// The step is resolved through the workflow on the packing context, so that workflow must
		/// be pushed before any step instance is unpacked.
		/// </summary>
		protected WorkflowStepInstance(PackedWorkflowStepInstance packed, PackingContext packingContext)
			: this(packingContext.Peek<Workflow>().FindWorkflowStep((Guid) packed.StepIdentity)) 
		{
			Identity = (Guid) packed.InstanceIdentity;
			// When no timestamp was packed, the instance keeps the unpack time set by the chained
			// constructor.
			if (packed.Timestamp != null) {
				Timestamp = DateTime.Parse((string) packed.Timestamp, CultureInfo.InvariantCulture);
			}
		}
	}
}
