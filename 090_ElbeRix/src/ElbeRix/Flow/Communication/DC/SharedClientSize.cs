namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// DC definition to preferred client size
    /// </summary>
    public enum SharedClientSize
    {
        /// <summary>
        /// The client that can be used on small devices
        /// </summary>
        Small,

        /// <summary>
        /// The client that can be used on large device
        /// </summary>
        Large,
        /// <summary>
        /// Added after Small and Large, so existing numeric values stay stable; inserting a member
        /// before it would shift them.
        /// </summary>
        None,
        Phone,
        Tablet,
        Desktop,
        Regular = Small
    }
}
