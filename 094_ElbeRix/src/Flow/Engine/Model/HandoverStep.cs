/*
 * Models a step that hands work over to the lane of the step it connects to. It carries roles, a
 * task name, group push notification settings and optional user and role override expressions. Its
 * single connection drives the derived answers: whether the target lane runs in machine mode, the
 * target lane identity as text, and whether the target is a pickup step. Each of these falls back
 * to false or null when there is no connection. CreateInstance passes only the roles to the
 * runtime instance. Pack and the packed constructor round-trip the settings, storing override
 * expressions in their string form.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Text;


namespace ElbeRix.Flow.Engine.Model
{
    public class HandoverStep : SingleConnectionStep, ICanBePacked
    {
        private readonly List<string> roles;

        public HandoverStep(Workflow workflow, IEnumerable<string> roles, bool sendGroupPushNotifications, LocalizedTemplateString groupPushNotification, LocalizedTemplateString taskName, TemplateString userOverrideOrNull, TemplateString roleOverrideOrNull)
            : base(workflow)
        {
            // ToList copies the roles, so later changes to the caller's sequence are not seen.
            this.roles = roles.ToList();
            SendGroupPushNotifications = sendGroupPushNotifications;
            GroupPushNotification = groupPushNotification;
            TaskName = taskName;
            UserOverrideExpressionOrNull = userOverrideOrNull;
            RoleOverrideExpressionOrNull = roleOverrideOrNull;
        }

        public IEnumerable<string> Roles { get { return roles; } }

        public bool HandoverToMachine
        {
            get
            {
                // HasConnections is checked first, so Connection is only read when it exists. An
                // unconnected step answers false.
                return HasConnections && Connection.Target.Lane.Mode == LaneMode.Machine;
            }
        }

        public bool SendGroupPushNotifications { get; private set; }

        public LocalizedTemplateString GroupPushNotification { get; private set; }

        public bool MightJoin()
        {
            // Any stops at the first JoinStep that AllDownstreamSteps yields.
            return AllDownstreamSteps().OfType<JoinStep>().Any();
        }
        public LocalizedTemplateString TaskName { get; private set; }

        public string TargetSwimlaneIdentityOrNull
        {
            // Returns null instead of touching Connection when there is none.
            get { return HasConnections ? Connection.Target.Lane.Identity.ToString() : null; }
        }

        public TemplateString UserOverrideExpressionOrNull { get; private set; }

        public TemplateString RoleOverrideExpressionOrNull { get; private set; }

        public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            // Only the roles reach the instance. The notification and override settings are read
            // from the step itself.
            return new HandoverStepInstance(this, Roles);
        }
        public PickupStep AdjacentPickupStepOrNull
        {
            get
            {
                // The as-cast gives null both when the step is unconnected and when the target is
                // some other kind of step.
                return HasConnections ? Connection.Target as PickupStep : null;
            }
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        #region ICanBePacked Members

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedHandoverStep
            {
                Roles = roles,
                SendGroupPushNotifications = SendGroupPushNotifications,
                GroupPushNotification = packingContext.Pack(GroupPushNotification),
                TaskName = packingContext.Pack(TaskName),
                RoleOverrideExpression = RoleOverrideExpressionOrNull != null ? RoleOverrideExpressionOrNull.ToString() : null,
                UserOverrideExpression = UserOverrideExpressionOrNull != null ? UserOverrideExpressionOrNull.ToString() : null
            }.WithParent(PackSingleConnectionStep(packingContext));
        }

        public HandoverStep(PackedHandoverStep packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // Missing roles unpack to an empty list, so Roles is never null after unpacking.
            roles = packed.Roles ?? new List<string>();
            SendGroupPushNotifications = packed.SendGroupPushNotifications;
            GroupPushNotification = packingContext.Unpack<LocalizedTemplateString>(packed.GroupPushNotification);
            TaskName = packingContext.Unpack<LocalizedTemplateString>(packed.TaskName);
            // A present override is restored from the packed expression's Value. An absent one
            // stays null.
            UserOverrideExpressionOrNull = packed.UserOverrideExpression != null ? packed.UserOverrideExpression.Value : null;
            RoleOverrideExpressionOrNull = packed.RoleOverrideExpression != null ? packed.RoleOverrideExpression.Value : null;
        }
        #endregion
    }
}
