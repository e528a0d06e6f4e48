/*
 * Contracts for health checks. HealthCheck describes one check with tags, parameters and nested
 * sub-checks. HealthCheckParameter describes one input, and HealthCheckResult records one run with
 * times, a failure flag, details, a result type and nested results. The two computed flags are
 * marked IgnoreDataMember, so they are never sent; each side recomputes them from the serialized
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Misc.Model
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class HealthCheck : IExtensibleDataObject
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public IList<string> Tags { get; set; }

        [DataMember]
        public IList<HealthCheckParameter> Parameters { get; set; }

        /// <summary>
        /// When Parameters is null, ?. yields null, and null == true is false, so a check with no
        /// parameter list needs no input. Example: parameters {Optional=false, DefaultValue=null}
        /// and {Optional=true} give true because of the first.
        /// </summary>
        [IgnoreDataMember]
        public bool RequiresInput => this.Parameters?.Any(parameter => parameter.UserMustProvideValue) == true;

        /// <summary>
        /// Sub-checks are HealthCheck objects themselves, so checks nest into a tree. IsReference
        /// keeps a node that is shared by two parents as a single instance.
        /// </summary>
        [DataMember]
        public IList<HealthCheck> SubChecks { get; set; }
        public ExtensionDataObject ExtensionData { get; set; }
    }

    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class HealthCheckParameter : IExtensibleDataObject
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool Optional { get; set; }

        /// <summary>
        /// Typed as object, so any value may sit here. Only whether it is null affects
        /// UserMustProvideValue.
        /// </summary>
        [DataMember]
        public object DefaultValue { get; set; }

        [DataMember]
        public object Value { get; set; }

        /// <summary>
        /// Only a required parameter without a default needs a value. Optional=false with
        /// DefaultValue=null gives true, while Optional=false with DefaultValue=5, or
        /// Optional=true, gives false.
        /// </summary>
        [IgnoreDataMember]
        public bool UserMustProvideValue => this.Optional == false && this.DefaultValue == null;
        
        public ExtensionDataObject ExtensionData { get; set; }
    }

    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class HealthCheckResult : IExtensibleDataObject
    {
        [DataMember]
        public HealthCheck HealthCheck { get; set; }

        [DataMember]
        public bool HasFailed { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime EndTime { get; set; }

        [DataMember]
        public string ResultDetails { get; set; }

        [DataMember]
        public TestResultType ResultType { get; set; }

        /// <summary>
        /// An array rather than the IList used by HealthCheck.SubChecks, so each level of results
        /// mirrors one level of checks.
        /// </summary>
        [DataMember]
        public HealthCheckResult[] SubChecks { get; set; }
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
