/*
 * Converts handover steps to and from JSON under version tag 1, which FromJson asserts. ToJson
 * writes the roles, the group-push flag, two localized template strings (group push notification
 * and task name) through the generic object writer, the two optional override expressions as text,
 * and then the single-connection step fields. FromJson reads the same keys and assembles a
 * HandoverStepContainer.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class HandoverStepTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string ROLES_NAME = "r";
        private const string SEND_GROUP_PUSH_NOTI_NAME = "s";
        private const string GROUP_PUSH_NOTI_NAME = "g";
        private const string TASK_NAME_NAME = "t";
        private const string ROLE_OVERRIDE_EXPRESSION_NAME = "ro";
        private const string USER_OVERRIDE_EXPRESSION_NAME = "uo";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var roles = reader.ReadStringArrayProperty(ROLES_NAME).ToList();
            var sendGroupPushNotifications = reader.ReadBoolProperty(SEND_GROUP_PUSH_NOTI_NAME);
            // ReadObject returns an untyped result that is cast back. The cast throws if the
            // stored object is not a LocalizedTemplateString, and a null result passes through as
            // null.
            var groupPushNotification = (LocalizedTemplateString) await reader.ReadObject(GROUP_PUSH_NOTI_NAME, context);
            var taskName = (LocalizedTemplateString) await reader.ReadObject(TASK_NAME_NAME, context);
            // The override expressions come back as the strings written by ToString in ToJson, and
            // the container receives them unparsed.
            var userOverrideExpression = reader.ReadStringProperty(USER_OVERRIDE_EXPRESSION_NAME);
            var roleOverrideExpression = reader.ReadStringProperty(ROLE_OVERRIDE_EXPRESSION_NAME);
            var singleConnectionStepContainer =
                await reader.ReadParentAsync<SingleConnectionStepContainer>(() =>
                    new SingleConnectionStepAbstractConverter().FromJson(reader, context));

            return new HandoverStep(
                new HandoverStepContainer(
                    roles, 
                    sendGroupPushNotifications,
                    groupPushNotification,
                    taskName,
                    userOverrideExpression,
                    roleOverrideExpression,
                    singleConnectionStepContainer),
                context
            );
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var handoverStep = (HandoverStep)canBeParsed;

            writer.WriteVersionTag(VERSION);
            // Roles are stored as a plain string array and are read back into a List in FromJson.
            writer.WriteStringArrayProperty(ROLES_NAME, handoverStep.Roles.ToArray());
            writer.WriteBoolProperty(SEND_GROUP_PUSH_NOTI_NAME, handoverStep.SendGroupPushNotifications);
            await writer.WriteObject(GROUP_PUSH_NOTI_NAME, handoverStep.GroupPushNotification, context);
            await writer.WriteObject(TASK_NAME_NAME, handoverStep.TaskName, context);
            // Each override is written as its ToString text, or as null when the step has no
            // override.
            writer.WriteStringProperty(USER_OVERRIDE_EXPRESSION_NAME, handoverStep.UserOverrideExpressionOrNull?.ToString());
            writer.WriteStringProperty(ROLE_OVERRIDE_EXPRESSION_NAME, handoverStep.RoleOverrideExpressionOrNull?.ToString());
            await writer.WriteParentAsync(() =>
                new SingleConnectionStepAbstractConverter().ToJson(handoverStep, writer, context));
        }
    }
}
