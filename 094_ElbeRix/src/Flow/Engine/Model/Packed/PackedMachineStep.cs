/*
 * Describes a machine step in packed form. It holds the connector task id and connector name, an
 * offline script, a list of parameter templates, a client message container, a reversibility flag
 * and a target variable name. It sits on the single-connection step layer, like the script step,
 * which also carries Script and TargetVariableName strings. Each property only reads or replaces
 * its field, and nothing here checks the values or keeps them consistent with one another.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedMachineStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedString ConnectorTaskId
        {
            get
            {
                return this.connectorTaskId;
            }
            set
            {
                this.connectorTaskId = value;
            }
        }
        public PackedString OfflineScript
        {
            get
            {
                return this.offlineScript;
            }
            set
            {
                this.offlineScript = value;
            }
        }
        public PackedString ConnectorName
        {
            get
            {
                return this.connectorName;
            }
            set
            {
                this.connectorName = value;
            }
        }
        /// <summary>
        /// The list carries no element type, so nothing in this class limits what its template
        /// entries are.
        /// </summary>
        public PackedList ParameterTemplates
        {
            get
            {
                return this.parameterTemplates;
            }
            set
            {
                this.parameterTemplates = value;
            }
        }
        /// <summary>
        /// ClientMessage is a bare PackingContainer reference, so it stays null until something
        /// sets it.
        /// </summary>
        public PackingContainer ClientMessage
        {
            get
            {
                return this.clientMessage;
            }
            set
            {
                this.clientMessage = value;
            }
        }
        public PackedBoolean IsReversible
        {
            get
            {
                return this.isReversible;
            }
            set
            {
                this.isReversible = value;
            }
        }
        public PackedString TargetVariableName
        {
            get
            {
                return this.targetVariableName;
            }
            set
            {
                this.targetVariableName = value;
            }
        }
        private PackedString connectorTaskId;
        private PackedString offlineScript;
        private PackedString connectorName;
        private PackedList parameterTemplates;
        private PackingContainer clientMessage;
        private PackedBoolean isReversible;
        private PackedString targetVariableName;
    }
}
