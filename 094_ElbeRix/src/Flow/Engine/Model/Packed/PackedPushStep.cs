using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    /// <summary>
    /// Push step that starts another flow with variable mappings and then follows its single
    /// connection.
    /// </summary>
    public class PackedPushStep : PackingContainer<PackedSingleConnectionStep>
    {
        /// <summary>
        /// Untyped PackedList, so the mapping items are not checked here.
        /// </summary>
        public PackedList StartVariableMappings
        {
            get
            {
                return this.startVariableMappings;
            }
            set
            {
                this.startVariableMappings = value;
            }
        }
        private PackedList startVariableMappings;

        /// <summary>
        /// The target version as a Guid string; absent when the step names no version.
        /// </summary>
        public PackedString VersionId
        {
            get
            {
                return this.versionId;
            }
            set
            {
                this.versionId = value;
            }
        }
        private PackedString versionId;
    }
}
