namespace ElbeRix.Flow.Client.Runtime.Menu
{
    /// <summary>
    /// Resumable work flow types define what to look for in the database, hand over or seed transactions.
    /// </summary>
    public enum ResumableWorkflowType
    {
        /// <summary>
        /// Transactions another user passed over to this device.
        /// </summary>
        HandedOver,

        Seed
    }
}
