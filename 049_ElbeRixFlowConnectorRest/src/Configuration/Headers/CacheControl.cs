/*
 * Models the optional Cache-Control general header. It has a fixed header name and can make an
 * independent copy of itself.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    #region Using statements

    using System.Runtime.Serialization;

    #endregion

    [DataContract(Namespace = ConfigurationVersion.Namespace, IsReference = true)]
    public class CacheControl : GeneralHeader
    {
        public CacheControl()
        {
            // The GeneralHeaders indexer matches this exact text, so renaming it breaks lookup and
            // assignment by header.
            Name = "Cache-Control";
            IsMandatory = false;
        }

        /// <summary>
        /// Copies every setting except Name, which the constructor sets again. The computed code
        /// becomes a new object with the same Code, or an empty string when the source has none,
        /// and a new "ComputedParameter_" identifier built from a fresh GUID.
        /// </summary>
        public override GeneralHeader Clone()
        {
            return new CacheControl
            {
                ClassName = ClassName,
                Value = Value,
                AllowOverride = AllowOverride,
                Inherited = Inherited,
                DisplayName = DisplayName,
                ParameterType = ParameterType,
                IsMandatory = IsMandatory,
                ParameterFormat = ParameterFormat,
                ValueRestrictions = ValueRestrictions,
                RequestedToBeIncludedInOutput = RequestedToBeIncludedInOutput,
                ComputedParameterCode = new ComputedParameterCode { Code = ComputedParameterCode?.Code ?? string.Empty, Identifier = "ComputedParameter_" + System.Guid.NewGuid().ToString("N") }
            };
        }
    }
}
