/*
 * Serializable base for problems recorded on an operation's configuration, carrying an id,
 * messages and severity, plus the recovery actions a subclass can report. GetValidationIssues
 * copies only the message and severity into validation issues.
 */
namespace Elberix.Connector.ApiConnector.Shared.DesignTime
{
    using System;
    using System.Runtime.Serialization;
    using Elberix.Connector.Shared.DesignTime.Model;

    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/service/designtime/1.0")]
    [KnownType(typeof(MissingKeyIssue))]
    public abstract class OperationConfigurationIssue : IExtensibleDataObject
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string DetailedInformation { get; set; }

        [DataMember]
        public Severity Severity { get; set; }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Not a data member, so it is never serialized; each subclass returns a fixed action, as
        /// MissingKeyIssue does.
        /// </summary>
        public abstract RecoverAction RecoverAction { get; }
    }

    [DataContract(Namespace = "http://elberix.se/connector/service/designtime/1.0")]
    public enum RecoverAction
    {
        [EnumMember]
        RequiresRecoveryUi,

        [EnumMember]
        ManualInTaskUi,

        [EnumMember]
        CanBeDismissed,

        [EnumMember]
        MustBeManuallyConfirmed,

        [EnumMember]
        NotRecoverable
    }
}
