/*
 * Converts a connection between user steps. The object holds a version tag, the condition
 * template, the target step id, the localized text and two flags. Reading is split in two.
 * FromJsonToContainer only parses the values into a UserStepConnectionContainer and leaves the
 * target as a Guid. FromJson goes further and resolves that Guid to a step through the Workflow on
 * top of the PackingContext. UserStepTypeConverter uses the container path when it reads its
 * connection list.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    // Json data:
    // 		{
    //          c: TemplateString of condition,
    //          t: Guid for target step,
    //          tx: LocalizedTemplateString of text,
    //          i: isDefault bool,
    //          a: isAlwaysEnabled bool
    // 		}
    public class UserStepConnectionTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string CONDITION_NAME = "c";
        private const string TARGET_NAME = "t";
        private const string TEXT_NAME = "tx";
        private const string IS_DEFAULT_NAME = "i";
        private const string IS_ALWAYS_ENABLED_NAME = "a";


        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var container = await FromJsonToContainer(reader, context);

            // This needs a Workflow on the context that already contains the target step, and the
            // lookup happens only after every field has been read.
            return new UserStepConnection(
                container.Text,
                container.Condition,
                context.Peek<Workflow>().FindWorkflowStep(container.TargetId),
                container.IsDefault,
                container.IsAlwaysEnabled);
        }

        /// <summary>
        /// Does not touch the context's Workflow, so it works without a Workflow on the context
        /// stack.
        /// </summary>
        public async ValueTask<UserStepConnectionContainer> FromJsonToContainer(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            var condition = TemplateString.Parse(reader.ReadStringProperty(CONDITION_NAME));
            // The target must be a Guid string, or Guid.Parse throws FormatException.
            var targetId = Guid.Parse(reader.ReadStringProperty(TARGET_NAME));
            var text = await reader.ReadKnownObject<LocalizedTemplateString>(TEXT_NAME, context);

            return new UserStepConnectionContainer(
                condition,
                targetId,
                text,
                reader.ReadBoolProperty(IS_DEFAULT_NAME),
                reader.ReadBoolProperty(IS_ALWAYS_ENABLED_NAME));
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var connection = (UserStepConnection)canBeParsed;

			writer.WriteVersionTag(VERSION);
            // A missing condition is written as null, and on reading the string goes straight to
            // TemplateString.Parse.
            writer.WriteStringProperty(CONDITION_NAME, connection.Condition?.ToString());
            writer.WriteStringProperty(TARGET_NAME, connection.Target.Identity.ToString());
            await writer.WriteKnownObjectAsync(TEXT_NAME, connection.Text, context);
            writer.WriteBoolProperty(IS_DEFAULT_NAME, connection.IsDefault);
            writer.WriteBoolProperty(IS_ALWAYS_ENABLED_NAME, connection.IsAlwaysEnabled);
        }
    }
}
