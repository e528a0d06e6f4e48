/*
 * Adds to InteractionItemTemplate the name of the variable that an input item writes, marks such
 * items as not read-only, and requires subclasses to describe that variable through
 * GetOutputVariable. Packing wraps the output name around the base record as its parent. The
 * unpacking constructor restores the base from packed.Parent before it sets the name.
 */
using System;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Workflow;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Model.UI.Packed;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public abstract class InputInteractionItemTemplate : InteractionItemTemplate
    {
        public abstract WorkflowVariable GetOutputVariable(WorkflowVariableCollection input);

        protected InputInteractionItemTemplate(string outputVariableName, Guid identity)
            : base(identity)
        {
            OutputVariableName = outputVariableName;
        }

        /// <summary>
        /// Each template built this way gets a fresh random identity from Guid.NewGuid, while the
        /// other constructor keeps the identity it is given.
        /// </summary>
        protected InputInteractionItemTemplate(string outputVariableName)
            : this(outputVariableName, Guid.NewGuid())
        {
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public string OutputVariableName { get; set; }

        protected PackedInputInteractionItemTemplate Pack(PackingContext context)
        {
            return new PackedInputInteractionItemTemplate
            {
                OutputVariableName = OutputVariableName
            }.WithParent(base.Pack(context));
        }

        protected InputInteractionItemTemplate(PackedInputInteractionItemTemplate packed, PackingContext context)
            : base(packed.Parent)
        {
            OutputVariableName = packed.OutputVariableName;
        }
    }
}
