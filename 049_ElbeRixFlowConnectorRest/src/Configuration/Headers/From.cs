/*
 * Defines the From request header as a data contract. The constructor fixes its name and makes it
 * optional, and Clone copies its settings into a new instance.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    /// <inheritdoc />
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    public class From : RequestHeader
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public From()
        {
            // Clone does not copy Name, so this constructor also supplies the name on every copy.
            Name = "From";
            IsMandatory = false;
        }

        /// <inheritdoc />
        public override RequestHeader Clone()
        {
            // Initializer values run after the constructor, so the source's IsMandatory replaces
            // the default false. The computed code gets a fresh Identifier, "ComputedParameter_"
            // plus 32 hex digits, and an empty Code when the source has none.
            return new From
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
                ComputedParameterCode = new ComputedParameterCode
                {
                    Code = ComputedParameterCode?.Code ?? string.Empty,
                    Identifier = "ComputedParameter_" + System.Guid.NewGuid().ToString("N")
                }
            };
        }
    }
}
