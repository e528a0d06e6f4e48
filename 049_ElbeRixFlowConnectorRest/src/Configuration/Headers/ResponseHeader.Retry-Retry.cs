/*
 * Describes the optional Retry-Retry response header as a configuration object that can produce a
 * separate copy of itself.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    /// <inheritdoc />
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    public class RetryRetry : ResponseHeader
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public RetryRetry()
        {
            // ResponseHeaders switches on this exact string, "Retry-Retry", to pick this slot;
            // Clone relies on the constructor to set it.
            Name = "Retry-Retry";
            IsMandatory = false;
        }

        /// <inheritdoc />
        public override ResponseHeader Clone()
        {
            // Id and all settings, the output request included, are copied into a new RetryRetry,
            // the concrete type ResponseHeaders casts to.
            return new RetryRetry
            {
                Id = Id,
                ClassName = ClassName,
                Value = Value,
                AllowOverride = AllowOverride,
                Inherited = Inherited,
                DisplayName = DisplayName,
                ParameterType = ParameterType,
                IsMandatory = IsMandatory,
                ParameterFormat = ParameterFormat,
                ValueRestrictions = ValueRestrictions,
                RequestedToBeIncludedInOutput = RequestedToBeIncludedInOutput
            };
        }
    }
}
