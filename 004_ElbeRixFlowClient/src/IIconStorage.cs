namespace ElbeRix.Flow.Client
{
    using Remote;

    /// <summary>
    /// Local icon cache, keyed by icon name and scale.
    /// </summary>
    public interface IIconStorage
    {
        /// <summary>
        /// Gets the native icon path.
        /// </summary>
        /// <param name="iconName">The icon name.</param>
        /// <param name="scale">The scale.</param>
        /// <returns></returns>
        string GetNativeIconPath(string iconName, float scale);

        /// <summary>
        /// Checks existence of the icon.
        /// </summary>
        /// <param name="iconName">The icon name.</param>
        /// <param name="scale">The scale.</param>
        bool Exists(string iconName, float scale);

        /// <summary>
        /// Fetches an icon.
        /// </summary>
        /// <param name="iconName">The icon name.</param>
        /// <param name="remoteChannel">The remote channel.</param>
        /// <param name="scale">The scale.</param>
        void FetchIcon(string iconName, IRemoteChannel remoteChannel, float scale);

        /// <summary>
        /// Size of the icons.
        /// </summary>
        int IconSize { get; set; }
    }
}
