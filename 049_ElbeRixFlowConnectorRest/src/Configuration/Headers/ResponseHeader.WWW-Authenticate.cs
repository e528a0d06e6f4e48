using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    /// <inheritdoc />
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    public class WWWAuthenticate : ResponseHeader
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public WWWAuthenticate()
        {
            // Name must match the "WWW-Authenticate" case in the ResponseHeaders indexer, or lookups return
            // null and assignments are ignored.
            Name = "WWW-Authenticate";
            IsMandatory = false;
        }

        /// <inheritdoc />
        public override ResponseHeader Clone()
        {
            // Id and RequestedToBeIncludedInOutput are carried over, so the copy keeps its
            // identity and its output flag, which decides whether it survives saving.
            return new WWWAuthenticate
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
