using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    /// <summary>
    /// Packed user step: a souvenir template, connections and interaction items.
    /// </summary>
    public class PackedUserStep : PackingContainer<PackedWorkflowStep>
    {
        public PackingContainer SouvenirTemplate { get; set; }

        public PackedList Connections { get; set; }

        public PackedList InteractionItems { get; set; }
    }
}
