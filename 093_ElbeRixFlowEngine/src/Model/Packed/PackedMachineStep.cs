/*
 * Packed machine step: connector task id, connector name, offline script, parameter templates, a
 * client message container, a reversible flag and a target variable name.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedMachineStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedString ConnectorTaskId { get; set; }
        public PackedString OfflineScript { get; set; }
        public PackedString ConnectorName { get; set; }
        public PackedList ParameterTemplates { get; set; }
        public PackingContainer ClientMessage { get; set; }
        public PackedBoolean IsReversible { get; set; }
        public PackedString TargetVariableName { get; set; }
    }
}
