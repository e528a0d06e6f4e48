using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    /// <summary>
    /// Represents a header of a HTTP response.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    public abstract class ResponseHeader : Header
    {
        /// <summary>
        /// Clone method.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        public abstract ResponseHeader Clone();

        /// <inheritdoc />
        public override bool RequestedToBeIncludedInInput => false;

        /// <summary>
        /// Default constructor.
        /// </summary>
        protected ResponseHeader()
        {
        }
    }
}
