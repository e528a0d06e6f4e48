/*
 * Models a workflow step that carries an ordered list of assignments and one outgoing connection.
 * Every constructor copies the assignments into a private array, so later changes to the caller's
 * collection do not reach the step. Run-time work is left to AssignmentStepInstance, which
 * receives the step itself. Packing keeps the assignments in order, and unpacking rebuilds them in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class AssignmentStep : SingleConnectionStep, ICanBePacked
    {
        private readonly Assignment[] assignments;

        public AssignmentStep(Workflow workflow, IEnumerable<Assignment> assignments)
            : base(workflow)
        {
            if (assignments == null)
            {
                throw new ArgumentNullException("assignments");
            }
            // The sequence is enumerated once here. An empty sequence gives a step with no
            // assignments.
            this.assignments = assignments.ToArray();
        }

        /// <summary>
        /// The single assignment is wrapped in a one-element sequence, so the main constructor does
        /// the null check and the copying.
        /// </summary>
        public AssignmentStep(Workflow workflow, Assignment singleAssignment)
            : this(workflow, Enumerable.Repeat(singleAssignment, 1))
        {
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return new AssignmentStepInstance(this);
        }

        public IEnumerable<Assignment> Assignments
        {
            get { return assignments; }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedAssignmentStep
            {
                Assignments = Packer.PackMany(Assignments.Cast<ICanBePacked>(), packingContext),
            };

            return packed.WithParent(PackSingleConnectionStep(packingContext));
        }

        public AssignmentStep(PackedAssignmentStep packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // The array is rebuilt from the packed list, keeping the order the assignments were
            // packed in.
            this.assignments = Unpacker.UnpackMany<Assignment>(packed.Assignments, packingContext).ToArray();
        }
    }
}
