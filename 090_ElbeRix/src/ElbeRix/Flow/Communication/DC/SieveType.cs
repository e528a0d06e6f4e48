namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// The type of value indicating how it is configured
    /// Seed means the initial value is configured
    /// Handover means it will have the value of another value
    /// </summary>
    public enum SieveType
    {
        /// <summary>
        /// The initial value is configured
        /// </summary>
        Seed,
        /// <summary>
        /// It has the same value as another having a link to a subsurface
        /// </summary>
        Handover
    }
}
