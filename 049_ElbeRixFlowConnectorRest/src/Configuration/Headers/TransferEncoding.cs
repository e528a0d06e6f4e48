/*
 * Models the optional Transfer-Encoding general header. It has a fixed name and a method for
 * independent copies.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    #region Using statements

    using System.Runtime.Serialization;

    #endregion

    [DataContract(Namespace = ConfigurationVersion.Namespace, IsReference = true)]
    public class TransferEncoding : GeneralHeader
    {
        public TransferEncoding()
        {
            // The hyphenated name is what the GeneralHeaders indexer matches for the
            // TransferEncoding slot, so it must stay exactly this text.
            Name = "Transfer-Encoding";
            IsMandatory = false;
        }

        /// <summary>
        /// Copies each setting and RequestedToBeIncludedInOutput. The computed code is a fresh
        /// object keeping the Code text, or an empty string when missing, and given a newly
        /// generated identifier so the copy is separate from the source.
        /// </summary>
        public override GeneralHeader Clone()
        {
            return new TransferEncoding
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
