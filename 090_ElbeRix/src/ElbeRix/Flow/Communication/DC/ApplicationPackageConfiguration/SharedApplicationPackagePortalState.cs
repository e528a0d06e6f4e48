namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    /// <summary>
    /// State of a package's portal site; Alive is the default zero value.
    /// </summary>
    public enum SharedApplicationPackagePortalState
    {
        Alive,
        /// <summary>
        /// Site is alive but it is not accessible by non administrative users due to uninitialized pages
        /// </summary>
        NotAccessible, 
        /// <summary>
        /// Appended last; changing the order would shift existing values.
        /// </summary>
        NotAlive,
    }
}
