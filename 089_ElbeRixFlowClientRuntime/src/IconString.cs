namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// An icon identifier as workflow headers carry it. The server names one rendering of the icon
    /// by the identifier and the side length in pixels.
    /// </summary>
    public class IconString
    {
        private readonly string value;

        public IconString(string value)
        {
            this.value = value;
        }

        public override string ToString() => value;

        /// <summary>
        /// The icon name for one side length, as sent in ICON_NAME.
        /// </summary>
        public string ToString(int sideLength) => $"{value}_{sideLength}";
    }
}
