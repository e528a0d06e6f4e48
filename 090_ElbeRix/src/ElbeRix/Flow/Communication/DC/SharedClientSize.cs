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

        // Sizes the newer clients use; appended so the values above stay.

        /// <summary>
        /// Shown with no display
        /// </summary>
        NoDisplay,
        /// <summary>
        /// A regular, not large, device
        /// </summary>
        Regular,
        /// <summary>
        /// A medium-sized client
        /// </summary>
        Medium,
        /// <summary>
        /// A phone
        /// </summary>
        Phone,
        /// <summary>
        /// A tablet
        /// </summary>
        Tablet,
        /// <summary>
        /// A desktop computer
        /// </summary>
        Desktop
    }
}
