/*
 * Runtime instance of a component step that exposes the step's component id. One constructor
 * builds it from the model step, and the other restores it from serialized container state.
 */
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using System;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Runtime.Step {
    class ComponentStepInstance : SingleConnectionStepInstance, ITypeConvertable {

        private readonly ComponentStep _step;

        public ComponentStepInstance(ComponentStep step) : base(step) {
            _step = step;
        }

        internal ComponentStepInstance(WorkflowStepInstanceContainer container, PackingContext packingContext, WorkflowStep workflowStep) : base(container, packingContext, workflowStep) {
            // A step that is not a ComponentStep leaves _step null.
            _step = workflowStep as ComponentStep;
        }

        public Guid ComponentId => _step.ComponentId;
    }
}
