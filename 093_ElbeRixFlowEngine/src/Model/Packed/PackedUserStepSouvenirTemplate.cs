/*
 * Packs a user step souvenir as a text container plus a list of blurbs, where each blurb is a pair
 * of title and value containers.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedUserStepSouvenirBlurbTemplate : PackingContainer
	{
        public PackingContainer Title { get; set; }
        public PackingContainer Value { get; set; }
    }

    public class PackedUserStepSouvenirTemplate : PackingContainer
    {
        public PackingContainer Text { get; set; }

        public PackedList Blurbs { get; set; }
    }
}
