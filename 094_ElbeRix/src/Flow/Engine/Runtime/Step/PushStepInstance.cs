using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Util.Monads;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;

namespace ElbeRix.Flow.Engine.Runtime.Step {
	/// <summary>
	/// Represents a running push step.
	/// </summary>
	[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	public class PushStepInstance : SingleConnectionStepInstance, ICanBePacked {
		/// <summary>
		/// Provides a new push-step instance with the specified trinkets initialized.
		/// </summary>
		/// <param name="step">Step to create instance from.</param>
		/// <param name="trinkets">Initial trinkets.</param>
		public PushStepInstance(PushStep step, ITrinketSpace trinkets, ITableTrinketFactory tableFactory)
			: base(step) {
			var savedTrinkets = new TrinketDictionary(trinkets);
			// Ensures the snapshot has its primary entry, built with the table factory, before it
			// is stored.
			savedTrinkets.EnsurePrimary(tableFactory);

			SavedTrinkets = savedTrinkets; //a snapshot of all trinkets before we shield them for the push.
		}
		
		/// <summary>
		/// The data model of the instance.
		/// </summary>
		public PushStep PushStep {
			get { return (PushStep)Step; }
		}

		internal override WorkflowTransitionOrFailure Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, TimeMeasurement measurement) {
			// Only the mapped start variables cross into the inner scope; with no mappings the
			// inner scope starts empty.
			var filteredTrinkets = PushStep.StartVariableMappings.Return(m => m.ToTrinketDictionary(trinkets), EmptyTrinketSpace.Instance);
			
			return new WorkflowTransitionOrFailure(new WorkflowTransition(PushStep.Connection.Target, filteredTrinkets.ToReadOnlyDictionary()));
		}

		/// <summary>
		/// A snapshot of all trinkets before we shielded them for the push.
		/// </summary>
		public TrinketDictionary SavedTrinkets { get; private set; }
		/// <summary>
		/// Replaces the snapshot that the matching pop step will restore.
		/// </summary>
		internal void SetSavedTrinkets(TrinketDictionary trinkets) {
			SavedTrinkets = trinkets;
		}


		#region Serialization support
		#pragma warning disable 618
		public PushStepInstance(PackedPushStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext) {
			SavedTrinkets = Unpacker.Unpack<TrinketDictionary>(packed.SavedTrinkets, packingContext);
		}

		PackingContainer ICanBePacked.Pack(PackingContext packingContext) {
			return new PackedPushStepInstance {
				SavedTrinkets = Packer.Pack(SavedTrinkets, packingContext),
			}.WithParent(Pack(packingContext));
		}
		#pragma warning restore
		#endregion

		/// <summary>
		/// Called by the matching pop step once it has taken the snapshot; afterwards the pop falls
		/// back to an empty dictionary.
		/// </summary>
		internal void ClearSavedTrinkets() {
			SavedTrinkets = null;
		}
	}
}
