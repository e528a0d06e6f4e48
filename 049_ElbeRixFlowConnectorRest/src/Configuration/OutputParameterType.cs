namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// None is zero, so an unset output converts to ParameterType.None.
    /// </summary>
    public enum OutputParameterType
    {
        None = (int)ParameterType.None,
        Array = (int)ParameterType.Array,
        Boolean = (int)ParameterType.Boolean,
        Integer = (int)ParameterType.Integer,
        Number = (int)ParameterType.Number,
        Object = (int)ParameterType.Object,
        String = (int)ParameterType.String,
        File = (int)ParameterType.File,
        FileGallery = (int)ParameterType.FileGallery,
        /// <summary>
        /// No parameter type reads as this: the response headers are returned by the operation's
        /// output, not as output parameters.
        /// </summary>
        Header = -1,
    }
}
