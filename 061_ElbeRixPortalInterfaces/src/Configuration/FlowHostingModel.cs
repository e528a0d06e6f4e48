/*
 * Holds two settings for hosting a flow: an on/off switch and a minimum height.
 */
namespace ElbeRix.Portal.Interfaces.Configuration
{
    public class FlowHostingModel
    {
        public bool Enabled { get; set; }

        public int MinHeightWhileActive { get; set; }
    }
}
