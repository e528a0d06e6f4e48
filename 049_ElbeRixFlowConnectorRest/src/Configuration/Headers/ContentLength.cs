/*
 * Models the optional Content-Length entity header. It has a preset name and a Clone that returns
 * a distinct instance.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    #region Using statements

    using System.Runtime.Serialization;

    #endregion

    [DataContract(Namespace = ConfigurationVersion.Namespace, IsReference = true)]
    public class ContentLength : EntityHeader
    {
        public ContentLength()
        {
            // The header text comes only from this constructor, and the copy made by Clone relies
            // on it.
            Name = "Content-Length";
            IsMandatory = false;
        }

        /// <summary>
        /// Copies each setting along with DefaultValue. The computed code is recreated with the
        /// same Code, defaulting to empty when missing, and a newly generated identifier so no two
        /// copies share one.
        /// </summary>
        public override EntityHeader Clone()
        {
            return new ContentLength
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
                DefaultValue = DefaultValue,
                ComputedParameterCode = new ComputedParameterCode { Code = ComputedParameterCode?.Code ?? string.Empty, Identifier = "ComputedParameter_" + System.Guid.NewGuid().ToString("N") },
            };
        }
    }
}
