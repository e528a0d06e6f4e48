/*
 * Converts a MachineStep to and from the engine's manual JSON format. The step's own fields come
 * first: client message, connector task id and name, offline script, target variable name,
 * reversible flag and parameter templates. A nested parent section for the single-connection part
 * of the step follows them. FromJson reads the fields in the same order ToJson writes them. It
 * then packs them, with the container returned by SingleConnectionStepAbstractConverter, into a
 * MachineStepContainer, which the MachineStep constructor takes along with the packing context.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class MachineStepTypeConverter : IJsonTypeConverter
    {
        #region Private Constants

        /// <summary>
        /// Format tag written by ToJson. FromJson accepts data only when its tag equals this value,
        /// so changing it shuts out data tagged 1 unless a branch is added, as
        /// ScriptStepTypeConverter has.
        /// </summary>
        private const int VERSION = 1;
        /// <summary>
        /// Short property keys shared by FromJson and ToJson, so both sides change together.
        /// </summary>
        private const string CLIENT_MESSAGE_NAME = "cm";
        private const string CONNECTOR_TASK_ID_NAME = "ct";
        private const string CONNECTOR_NAME_NAME = "cn";
        private const string OFFLINE_SCRIPT_NAME = "o";
        private const string TARGET_VARIABLE_NAME_NAME = "t";
        private const string IS_REVERSIBLE_NAME = "i";
        private const string PARAMETER_TEMPLATES_NAME = "p";

        #endregion

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // The client message is read as a nested object and cast to LocalizedTemplateString; a
            // non-null object of another type makes the cast throw InvalidCastException.
            LocalizedTemplateString clientMessage = (LocalizedTemplateString)await reader.ReadObject(CLIENT_MESSAGE_NAME, context);
            string connectorTaskId = reader.ReadStringProperty(CONNECTOR_TASK_ID_NAME);
            string connectorName = reader.ReadStringProperty(CONNECTOR_NAME_NAME);
            string offlineScript = reader.ReadStringProperty(OFFLINE_SCRIPT_NAME);
            string targetVariableName = reader.ReadStringProperty(TARGET_VARIABLE_NAME_NAME);
            bool isReversible = reader.ReadBoolProperty(IS_REVERSIBLE_NAME);
            IEnumerable<Machine.TaskParameterTemplate> parameterTemplates = await reader.ReadMany<Machine.TaskParameterTemplate>(PARAMETER_TEMPLATES_NAME, context);
            // The parent section comes last, matching ToJson. It holds the connection target and
            // the workflow-step data that SingleConnectionStepAbstractConverter reads.
            SingleConnectionStepContainer stepContainer = await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            return new MachineStep(new MachineStepContainer(clientMessage, connectorTaskId, connectorName, offlineScript, targetVariableName, isReversible, parameterTemplates, stepContainer), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            MachineStep machineStep = (MachineStep)canBeParsed;
            writer.WriteVersionTag(VERSION);

            await writer.WriteObject(CLIENT_MESSAGE_NAME, machineStep.ClientMessage, context);
            writer.WriteStringProperty(CONNECTOR_TASK_ID_NAME, machineStep.ConnectorTaskId);
            writer.WriteStringProperty(CONNECTOR_NAME_NAME, machineStep.ConnectorName);
            writer.WriteStringProperty(OFFLINE_SCRIPT_NAME, machineStep.OfflineScript);
            writer.WriteStringProperty(TARGET_VARIABLE_NAME_NAME, machineStep.TargetVariableName);
            writer.WriteBoolProperty(IS_REVERSIBLE_NAME, machineStep.IsReversible);
            // The templates are upcast to ITypeConvertable to match WriteMany's element type;
            // FromJson reads them back typed as TaskParameterTemplate.
            await writer.WriteMany(PARAMETER_TEMPLATES_NAME, machineStep.ParameterTemplates.Cast<ITypeConvertable>(), context);
            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(machineStep, writer, context));
        }
    }
}
