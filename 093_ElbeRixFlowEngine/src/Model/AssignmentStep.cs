/*
 * Defines a workflow step that holds a fixed, ordered list of assignments. The list is copied into
 * an array whether the step is built directly, unpacked from PackedAssignmentStep or taken from a
 * converted container. The array is exposed read-only through Assignments. Packing writes each
 * assignment as a packed item alongside the shared single-connection step data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class AssignmentStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
    {
        #region Construction

        /// <summary>
        /// A null sequence throws; ToArray takes a snapshot, so later changes to the caller's
        /// collection do not reach the step.
        /// </summary>
        public AssignmentStep(Workflow workflow, IEnumerable<Assignment> assignments, IEnumerable<DataNode> dataSources) :
            base(workflow, dataSources)
        {
            if (assignments == null)
            {
                throw new System.ArgumentNullException("assignments");
            }
            _assignments = assignments.ToArray();
        }

        /// <summary>
        /// Wraps one assignment in a one-element array and passes no data sources.
        /// </summary>
        public AssignmentStep(Workflow workflow, Assignment singleAssignment) :
            this(workflow, new[] {singleAssignment}, Enumerable.Empty<DataNode>())
        {}

        /// <summary>
        /// Lists only the variables that the expressions read, in assignment order; the assigned
        /// variable names are not included, and duplicates stay.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() => 
            _assignments?.SelectMany(assignment => assignment.Expression.GetNamesOfUsedVariables()) ?? Enumerable.Empty<string>();

        #endregion

        #region Protected

        protected override Task<WorkflowStepInstance> CreateInstance(
            ITrinketSpace trinkets,
            IExecutionContext runtimeContext)
        {
            return Task.FromResult<WorkflowStepInstance>(new AssignmentStepInstance(this));
        }

        #endregion

        #region Properties

        public IEnumerable<Assignment> Assignments => _assignments;

        #endregion

        #region Fields

        private readonly Assignment[] _assignments;

        #endregion

        #region Packing
        
        /// <summary>
        /// The cast lets PackMany take the array as generic packable items.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext) => new PackedAssignmentStep
        {
            Assignments = Packer.PackMany(_assignments.Cast<ICanBePacked>(), packingContext)
        }.WithParent(PackSingleConnectionStep(packingContext));

        public AssignmentStep(PackedAssignmentStep packed, PackingContext packingContext) :
            base(packed.Parent, packingContext)
        {
            _assignments = Unpacker.UnpackMany<Assignment>(packed.Assignments, packingContext).ToArray();
        }
        
        #endregion

        public AssignmentStep(AssignmentStepContainer container, PackingContext context) :
            base(container.Parent, context)
        {
            _assignments = container.Assignments.ToArray();
        }
    }
}
