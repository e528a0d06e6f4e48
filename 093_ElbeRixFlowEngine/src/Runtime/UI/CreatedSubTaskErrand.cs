/*
 * An errand made from a finished sub-workflow execution, holding its result, blurbs, a removable
 * flag and the execution's identity. Revert reopens that execution so the user can return to it,
 * and Clone copies the errand under a new ItemCreationSubTask parent. Pack and the unpacking
 * constructors carry the flag and the identity.
 */
using Newtonsoft.Json;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class CreatedSubTaskErrand : Errand, ICanBePacked, ITypeConvertable
    {
        public CreatedSubTaskErrand(string text, RecordTrinket result, IEnumerable<SubworkflowErrandBlurb> blurbs, bool isRemovable, Guid executionIdentity, OutputSubTask parent)
            : base(text, result, blurbs, parent)
        {
            IsRemovable = isRemovable;
            ExecutionIdentity = executionIdentity;
        }

        public bool IsRemovable { get; private set; }

        public Guid? ExecutionIdentity { get; private set; }

        /// <summary>
        /// Needs ExecutionIdentity to have a value, since .Value throws otherwise. Text, result,
        /// blurbs and the removable flag carry over; only the parent changes.
        /// </summary>
        public CreatedSubTaskErrand Clone(ItemCreationSubTask newParent)
        {
            return new CreatedSubTaskErrand(Text, ResultOrNull, Blurbs, IsRemovable, ExecutionIdentity.Value, newParent);
        }

        /// <summary>
        /// Reads the existing execution with a context built from the parent's workflow version. If
        /// the execution has ended or its previous state is a user step, it moves back to that
        /// previous state's user step instance. Otherwise the execution is returned in its current
        /// state.
        /// </summary>
        public async ValueTask<UserWorkflowExecution> Revert(IWorkflowSupplier workflowSupplier, ICanCreateExecutionContexts contextCreator, bool preventGoBack, bool preventToPause)
        {
            var execution = await UserWorkflowExecution.Read(
                await contextCreator.CreateExecutionContext(ParentSubTask.WorkflowVersion, ExecutionIdentity.Value, null, workflowSupplier, preventGoBack, preventToPause));

            if (execution.State.IsEnd() || execution.State.PreviousState.IsUser())
            {
                execution.MoveBack(execution.State.PreviousState.AsUser().UserStepInstance);
            }

            return execution;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedCreatedSubTaskErrand
            {
                IsRemovable = IsRemovable,
                ExecutionIdentity = ExecutionIdentity.HasValue ? (PackedString)ExecutionIdentity.Value : null
            }.WithParent(base.Pack(packingContext));
        }

        public CreatedSubTaskErrand(PackedCreatedSubTaskErrand packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            IsRemovable = packed.IsRemovable;
            ExecutionIdentity = (Guid)packed.ExecutionIdentity;
        }

        internal CreatedSubTaskErrand(CreatedSubTaskErrandContainer container, PackingContext context) : base(container.Parent, context)
        {
            IsRemovable = container.IsRemovable;
            ExecutionIdentity = container.ExecutionIdentity;
        }
    }
}
