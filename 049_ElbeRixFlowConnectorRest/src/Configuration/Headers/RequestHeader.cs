namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    #region Using statements

    using System.Runtime.Serialization;

    #endregion

    /// <summary>
    /// Base for request headers; each subclass supplies its own typed Clone.
    /// </summary>
    [DataContract(Namespace = ConfigurationVersion.Namespace, IsReference = true)]
    public abstract class RequestHeader : Header
    {
        /// <summary>
        /// Create a clone of this header, with the same values for all properties, but still a distinct entity.
        /// All concrete header classes must implement this method.
        /// </summary>
        /// <returns>A clone of this header instance.</returns>
        public abstract RequestHeader Clone();
        /// <summary>
        /// Input is requested when Value is non-empty, the type is Computed, or AllowOverride is
        /// set; all three operands are evaluated.
        /// </summary>
        public override bool RequestedToBeIncludedInInput => !string.IsNullOrEmpty(Value) | ParameterType == ParameterType.Computed | AllowOverride;
        /// <summary>
        /// Request headers never appear in output.
        /// </summary>
        public override bool RequestedToBeIncludedInOutput => false;

        protected RequestHeader()
        {
        }
    }
}
