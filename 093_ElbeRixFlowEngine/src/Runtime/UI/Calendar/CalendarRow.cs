namespace ElbeRix.Flow.Engine.Runtime.UI.Calendar
{
    /// <summary>
    /// Simple reference to evaluate calendar timeline events on local device.
    /// </summary>
    public class CalendarRow
    {
        /// <summary>
        /// Holds two texts and nothing else, so evaluating it on the device needs no other workflow
        /// state.
        /// </summary>
        public CalendarRow(string largeText, string smallText)
        {
            LargeText = largeText;
            SmallText = smallText;
        }

        public string LargeText { get; private set; }
        public string SmallText { get; private set; }
    }
}
