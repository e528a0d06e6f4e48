namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// Status of a device
    /// </summary>
    public enum SharedDeviceStatus
    {
        /// <summary>
        /// New device, awaiting authorisation 
        /// </summary>
        New,
        /// <summary>
        /// Device is allowed to connect
        /// </summary>
        Approved,
        /// <summary>
        /// Device is blocked from connecting
        /// </summary>
        Blocked,
        /// <summary>
        /// The exporter's name for a newly registered device; it is New.
        /// </summary>
        Registered = New
    }
}
