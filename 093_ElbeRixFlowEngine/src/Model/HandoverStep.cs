/*
 * Models a workflow step that hands work over to whichever step its single connection leads to. It
 * holds the roles, a flag and text for group push notifications, a task name, and optional user
 * and role override expressions. The connection's target decides whether the handover goes to a
 * machine lane, which lane identity it points at, and whether the next step is a pickup step. At
 * run time it produces a HandoverStepInstance carrying the roles. Pack writes a
 * PackedHandoverStep, and two constructors rebuild the step from that packed form or from a
 * HandoverStepContainer.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model
{
    public class HandoverStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Filled once at construction and exposed only as an IEnumerable through Roles.
        /// </summary>
        readonly List<string> roles;

        /// <summary>
        /// The base gets an empty data node sequence, so this step declares no data sources of its
        /// own. ToList builds a new list, so later changes to the caller's sequence do not reach
        /// the step.
        /// </summary>
        public HandoverStep(Workflow workflow, IEnumerable<string> roles, bool sendGroupPushNotifications, LocalizedTemplateString groupPushNotification, LocalizedTemplateString taskName, TemplateString userOverrideOrNull, TemplateString roleOverrideOrNull) : base(workflow, Enumerable.Empty<DataNode>())
        {
            this.roles = roles.ToList();

            SendGroupPushNotifications = sendGroupPushNotifications;
            GroupPushNotification = groupPushNotification;
            TaskName = taskName;
            UserOverrideExpressionOrNull = userOverrideOrNull;
            RoleOverrideExpressionOrNull = roleOverrideOrNull;
        }

        public IEnumerable<string> Roles => roles;

        /// <summary>
        /// False when there is no connection; true only when the connected target's lane has
        /// Machine mode.
        /// </summary>
        public bool HandoverToMachine => HasConnections
            && Connection.Target.Lane.Mode == LaneMode.Machine;

        public bool SendGroupPushNotifications { get; private set; }

        public LocalizedTemplateString GroupPushNotification { get; private set; }

        /// <summary>
        /// Searches every step that AllDownstreamSteps returns, not just the adjacent one, and is
        /// true if any of them is a JoinStep.
        /// </summary>
        public bool MightJoin()
        {
            return AllDownstreamSteps().OfType<JoinStep>().Any();
        }

        public LocalizedTemplateString TaskName { get; private set; }

        /// <summary>
        /// Null when the step has no connection; otherwise the target lane's Guid identity rendered
        /// with ToString.
        /// </summary>
        public string TargetSwimlaneIdentityOrNull
        {
            get
            {
                if (!HasConnections)
                {
                    return null;
                }

                return Connection.Target.Lane.Identity.ToString();
            }
        }

        public TemplateString UserOverrideExpressionOrNull { get; private set; }

        public TemplateString RoleOverrideExpressionOrNull { get; private set; }

        /// <summary>
        /// Neither trinkets nor runtimeContext is read here; the instance gets the step and its
        /// roles, and the task is already complete when returned.
        /// </summary>
        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return Task.FromResult<WorkflowStepInstance>(new HandoverStepInstance(this, Roles));
        }

        /// <summary>
        /// Null both when there is no connection and when the direct target is not a PickupStep,
        /// because the as cast yields null.
        /// </summary>
        public PickupStep AdjacentPickupStepOrNull
        {
            get
            {
                if (!HasConnections)
                {
                    return null;
                }

                return Connection.Target as PickupStep;
            }
        }

        /// <summary>
        /// Lazily yields names in a fixed order: task name, group push notification, role override,
        /// then user override. Duplicates across templates are not removed.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var n in TaskName.GetNamesOfUsedVariables())
            {
                yield return n;
            }

            foreach (var n in GroupPushNotification.GetNamesOfUsedVariables())
            {
                yield return n;
            }

            foreach (var n in RoleOverrideExpressionOrNull.GetNamesOfUsedVariables())
            {
                yield return n;
            }

            foreach (var n in UserOverrideExpressionOrNull.GetNamesOfUsedVariables())
            {
                yield return n;
            }
        }

        #region Pack/Unpack
        /// <summary>
        /// Both localized templates go through packingContext.Pack, while the override expressions
        /// are stored as strings, or null when absent. The base single-connection data is packed
        /// separately and attached with WithParent.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedHandoverStep()
            {
                Roles = roles,
                SendGroupPushNotifications = SendGroupPushNotifications,
                GroupPushNotification = packingContext.Pack(GroupPushNotification),
                TaskName = packingContext.Pack(TaskName),
                RoleOverrideExpression = RoleOverrideExpressionOrNull?.ToString(),
                UserOverrideExpression = UserOverrideExpressionOrNull?.ToString()
            }.WithParent(PackSingleConnectionStep(packingContext));
        }

        public HandoverStep(PackedHandoverStep packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // Packed data without roles yields an empty list rather than null.
            roles = packed.Roles ?? new List<string>();

            SendGroupPushNotifications = packed.SendGroupPushNotifications;
            GroupPushNotification = packingContext.Unpack<LocalizedTemplateString>(packed.GroupPushNotification);
            TaskName = packingContext.Unpack<LocalizedTemplateString>(packed.TaskName);
            // The null-conditional keeps an override null when the packed form has none.
            UserOverrideExpressionOrNull = packed.UserOverrideExpression?.Value;
            RoleOverrideExpressionOrNull = packed.RoleOverrideExpression?.Value;
        }

        public HandoverStep(HandoverStepContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            // The container's list is assigned directly, with no ToList call.
            roles = container.Roles;
            SendGroupPushNotifications = container.SendGroupPushNotifications;
            GroupPushNotification = container.GroupPushNotification;
            TaskName = container.TaskName;
            UserOverrideExpressionOrNull = container.UserOverrideExpression;
            RoleOverrideExpressionOrNull = container.RoleOverrideExpression;
        }
        #endregion
    }
}
