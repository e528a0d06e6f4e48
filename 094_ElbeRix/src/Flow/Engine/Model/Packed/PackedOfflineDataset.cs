/*
 * Pairs a dataset name with a suitcase identifier, both packed strings, and stores each exactly as
 * it is set.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    /// <summary>
    /// Derives from the plain PackingContainer rather than a step layer, so it carries none of the
    /// typing that the step classes have.
    /// </summary>
    public class PackedOfflineDataset : PackingContainer
    {
        public PackedString Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public PackedString SuitcaseIdentifier
        {
            get
            {
                return this.suitcaseIdentifier;
            }
            set
            {
                this.suitcaseIdentifier = value;
            }
        }
        private PackedString name;
        private PackedString suitcaseIdentifier;
    }
}
