namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Defines all the possible scopes of a custom property.
    /// </summary>
    public enum SharedCustomPropertyScope
    {
        /// <summary>
        /// Global scope.
        /// </summary>
        Global,
        /// <summary>
        /// User scope.
        /// </summary>
        User
    }
}
