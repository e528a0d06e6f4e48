/*
 * Carries a lane's packed identity, its mode and its list of offline datasets, each stored exactly
 * as its setter receives it, with no validation.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedLane : PackingContainer
    {
        public PackedString Identity
        {
            get
            {
                return this.identity;
            }
            set
            {
                this.identity = value;
            }
        }
        public PackedString Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }
        /// <summary>
        /// PackedList carries no element type here, so this class does not constrain what the
        /// offline dataset entries are.
        /// </summary>
        public PackedList OfflineDatasets
        {
            get
            {
                return this.offlineDatasets;
            }
            set
            {
                this.offlineDatasets = value;
            }
        }
        private PackedString identity;
        private PackedString mode;
        private PackedList offlineDatasets;
    }
}
