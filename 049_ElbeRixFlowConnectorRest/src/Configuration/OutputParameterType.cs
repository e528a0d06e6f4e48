namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// None is zero, so an unset output converts to ParameterType.None.
    /// </summary>
    public enum OutputParameterType
    {
        None = ParameterType.None,
        Array = ParameterType.Array,
        Boolean = ParameterType.Boolean,
        Integer = ParameterType.Integer,
        Number = ParameterType.Number,
        Object = ParameterType.Object,
        String = ParameterType.String,
        File = ParameterType.File,
        FileGallery = ParameterType.FileGallery,
        /// <summary>
        /// No parameter type reads as this: the response headers are returned by the operation's
        /// output, not as output parameters.
        /// </summary>
        Header = -1,
    }
}
