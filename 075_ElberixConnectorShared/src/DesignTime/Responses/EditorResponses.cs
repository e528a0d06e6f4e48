/*
 * Replies to the design-time requests; each inherits HasFailed and ErrorMessage from ResponseBase,
 * and only the initialize and ping replies add members of their own.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.DesignTime.Responses
{
    /// <summary>
    /// How a task editor started: whether its task is complete, a trigger, reversible.
    /// </summary>
    [DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
    public class InitializeResponse : ResponseBase
    {
        /// <summary>
        /// Whether the configuration the editor started with can already be accepted as it stands.
        /// </summary>
        [DataMember]
        public bool IsAcceptable { get; set; }

        [DataMember]
        public bool IsTrigger { get; set; }

        [DataMember]
        public bool IsReversible { get; set; }
    }

    [DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
    public class PingResponse : ResponseBase
    {
        [DataMember]
        public bool IsAlive { get; set; }
    }

    /// <summary>
    /// The four classes below carry nothing beyond the inherited failure fields, so a caller learns
    /// only whether the request failed and why.
    /// </summary>
    [DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
    public class ManagementInitializeResponse : ResponseBase { }

    [DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
    public class ManagementCompletedResponse : ResponseBase { }

    [DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
    public class HostingEnvironmentChangeResponse : ResponseBase { }

    [DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
    public class StateChangeResponse : ResponseBase { }
}
