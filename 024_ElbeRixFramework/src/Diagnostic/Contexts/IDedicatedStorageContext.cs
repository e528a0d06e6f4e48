namespace ElbeRix.Framework.Diagnostic.Contexts
{
    /// <summary>
    /// An interface that defines a context as using a dedicated storage
    /// </summary>
    public interface IDedicatedStorageContext
    {
        /// <summary>
        /// Gets the dedicated storage containing information specific to this context.
        /// </summary>
        /// <returns>The dedicated storage name</returns>
        string GetDedicatedStorageName();

        /// <summary>
        /// Gets the number of days old a file can be from <see cref="System.DateTime.Now"/> 
        /// until it gets deleted during the next context start.
        /// </summary>
        /// <returns>Number of days after which a file will be deleted during the next context start.</returns>
        int GetNumberOfDaysAfterWhichDeleteOldFiles();
    }
}
