namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// Defines the supported types of the backup value options
    /// </summary>
    public enum SharedValueType
    {
        /// <summary>
        /// Members get implicit values from their order, so new types must be appended.
        /// </summary>
        Text,
        Number,
        /// <summary>
        /// The name the Flow server data source uses for Number.
        /// </summary>
        Numeric = Number,
        /// <summary>
        /// The exporter's name for Text.
        /// </summary>
        String = Text
    }
}
