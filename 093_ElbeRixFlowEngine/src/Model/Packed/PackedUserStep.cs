using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    /// <summary>
    /// Packed user step: a souvenir template, connections, interaction items and the reload,
    /// auto-forward and going-back settings.
    /// </summary>
    public class PackedUserStep : PackingContainer<PackedWorkflowStep>
    {
        public PackingContainer SouvenirTemplate { get; set; }

        public PackedList Connections { get; set; }

        public PackedList InteractionItems { get; set; }

        public PackedBoolean AllowReloading { get; set; }

        public PackedBoolean AllowAutoForward { get; set; }

        /// <summary>
        /// The delay is stored as a string and parsed back on unpacking.
        /// </summary>
        public PackedString AutoForwardDelay { get; set; }

        public PackingContainer AutoForwardTemplate { get; set; }

        public PackedBoolean PreventGoingBack { get; set; }
    }
}
