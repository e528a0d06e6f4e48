/*
 * Reads and writes the part shared by single-connection steps: a version tag, the identity of the
 * connection's target as a string, and then a nested parent section handled by
 * WorkflowStepAbstractConverter. Step converters call it through ReadParentAsync and
 * WriteParentAsync and receive a SingleConnectionStepContainer on reading.
 */
namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
    using ElbeRix.Framework.Serialization;
    using ElbeRix.Framework.Serialization.Manual;
    using System.Threading.Tasks;

    public class SingleConnectionStepAbstractConverter
    {
        #region Private Constants

        private const int VERSION = 1;
        private const string CONNECTION_TARGET_IDENTITY_NAME = "c";

        #endregion

        public async ValueTask<SingleConnectionStepContainer> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            string connectionTargetIdentity = reader.ReadStringProperty(CONNECTION_TARGET_IDENTITY_NAME);
            WorkflowStepContainer stepContainer = await reader.ReadParentAsync(() => new WorkflowStepAbstractConverter().FromJson(reader, context));
            return new SingleConnectionStepContainer(connectionTargetIdentity, stepContainer);
        }

        public async ValueTask ToJson(SingleConnectionStep step, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);

            // A step with no connection writes a null identity. The ?. stops only at Connection,
            // so Target is expected to be non-null whenever Connection is set.
            writer.WriteStringProperty(CONNECTION_TARGET_IDENTITY_NAME, step.Connection?.Target.Identity.ToString());
            await writer.WriteParentAsync(() => new WorkflowStepAbstractConverter().ToJson(step, writer, context));
        }
    }
}
