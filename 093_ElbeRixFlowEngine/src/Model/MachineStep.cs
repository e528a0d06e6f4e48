/*
 * Models a step that runs a connector task. It holds the task id, connector name, parameter
 * templates, a localized client message, a reversibility flag, a target variable name and an
 * optional offline script. When an instance is created, the client message is resolved against the
 * trinkets in the run's language and handed to the MachineStepInstance. Variable names are
 * gathered from the parameter templates, the message and the offline script. Pack writes a
 * PackedMachineStep, and two constructors rebuild the step from that packed form or from a
 * MachineStepContainer.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Machine;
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
    public class MachineStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
    {
        readonly string connectorTaskId;
        readonly string connectorName;
        readonly string offlineScript;
        readonly string targetVariableName;
        readonly TaskParameterTemplate[] parameterTemplates;

        public LocalizedTemplateString ClientMessage { get; private set; }

        /// <summary>
        /// parameterTemplates is copied into an array. isReversible is kept as IsReversible, and
        /// the remaining strings are stored as given.
        /// </summary>
        public MachineStep(Workflow workflow, string connectorTaskId, string connectorName, 
            LocalizedTemplateString clientMessage,
            IEnumerable<TaskParameterTemplate> parameterTemplates, bool isReversible,
            string targetVariableName, string offlineScript, IEnumerable<DataNode> dataSources):
            base(workflow, dataSources)
        {
            this.connectorTaskId = connectorTaskId;
            this.connectorName = connectorName;
            ClientMessage = clientMessage;
            this.parameterTemplates = parameterTemplates.ToArray();
            IsReversible = isReversible;
            this.targetVariableName = targetVariableName;
            this.offlineScript = offlineScript;
        }

        public string ConnectorTaskId => connectorTaskId;

        public string ConnectorName => connectorName;

        public bool IsReversible { get; private set; }

        public string OfflineScript => offlineScript;

        /// <summary>
        /// False for both a null and an empty script.
        /// </summary>
        public bool HasOfflineScript => !string.IsNullOrEmpty(OfflineScript);

        public string TargetVariableName => targetVariableName;
        public IEnumerable<TaskParameterTemplate> ParameterTemplates => parameterTemplates;

        /// <summary>
        /// The message is resolved once, when the instance is created, so the instance holds plain
        /// text in the language code of the run's context.
        /// </summary>
        protected override async Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            var message = await ClientMessage.ResolveToString(trinkets, runtimeContext.LanguageCode);
            return new MachineStepInstance(this, message);
        }

        /// <summary>
        /// Names come in order: parameter templates, client message, then the offline script. A
        /// null template array counts as empty, and duplicates are not removed.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() 
        {   
            foreach (var n in parameterTemplates?.SelectMany(p => p.TemplateString.GetNamesOfUsedVariables()) ?? Enumerable.Empty<string>())
            {
                yield return n;
            }

            foreach (var n in ClientMessage.GetNamesOfUsedVariables())
            {
                yield return n;
            }

            if (!string.IsNullOrEmpty(offlineScript))
            {
                // The script is wrapped in a TemplateString with FlowScriptVersion.Orig only so
                // its variable names can be read.
                var templateString = new TemplateString(offlineScript, FlowScriptVersion.Orig);
                foreach (var n in templateString.GetNamesOfUsedVariables())
                {
                    yield return n;
                }
            }
        }



        #region Pack/Unpack
        public MachineStep(PackedMachineStep packed, PackingContext context) : base(packed.Parent, context)
        {
            connectorTaskId = packed.ConnectorTaskId;
            IsReversible = packed.IsReversible;
            targetVariableName = packed.TargetVariableName;
            connectorName = packed.ConnectorName;
            offlineScript = packed.OfflineScript;
            // The client message and the parameter templates are unpacked through the same
            // context, as counterparts of ClientMessage.Pack and PackMany in Pack.
            ClientMessage = packed.ClientMessage.Unpack<LocalizedTemplateString>(context);
            parameterTemplates = packed.ParameterTemplates.UnpackMany<TaskParameterTemplate>(context).ToArray();
        }

        public MachineStep(MachineStepContainer container, PackingContext context) : base(container.Parent, context)
        {
            connectorTaskId = container.ConnectorTaskId;
            IsReversible = container.IsReversible;
            targetVariableName = container.TargetVariableName;
            connectorName = container.ConnectorName;
            offlineScript = container.OfflineScript;
            ClientMessage = container.ClientMessage;
            // The container's templates are copied into a new array.
            parameterTemplates = container.ParameterTemplates.ToArray();
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedMachineStep()
            {
                ClientMessage = ClientMessage.Pack(packingContext),
                ConnectorTaskId = ConnectorTaskId,
                ConnectorName = ConnectorName,
                OfflineScript = offlineScript,
                TargetVariableName = targetVariableName,
                IsReversible = IsReversible,
                ParameterTemplates = ParameterTemplates.Cast<ICanBePacked>().PackMany(packingContext)
            }.WithParent(PackSingleConnectionStep(packingContext));
        }
        #endregion
    }
}
