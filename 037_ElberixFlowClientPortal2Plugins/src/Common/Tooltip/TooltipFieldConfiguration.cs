/*
 * One field shown in a tooltip: its column, editor, length and position.
 */
#nullable enable
namespace Elberix.Flow.Client.Portal2.Plugins.Common.Tooltip
{
    public class TooltipFieldConfiguration
    {
        public TooltipFieldConfiguration()
        {
            this.DatabaseColumn = null;
            this.Editor         = null;
            // Position is not set here, so it also starts at 0.
            this.Length         = 0;
        }

        public string DatabaseColumn { get; set; }
        public string Editor         { get; set; }
        public int    Length         { get; set; }
        public int    Position       { get; set; }
    }
}
