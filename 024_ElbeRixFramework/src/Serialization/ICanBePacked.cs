namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// An interface defining types that are able to pack themselves into a persistent state
    /// that's isolated from further changes in the original instance.
    /// </summary>
    public interface ICanBePacked
    {
        /// <summary>
        /// Should pack the instance, isolating it from further changes.
        /// </summary>
        /// <param name="packingContext">The context of the packing operation, giving access to packers for different types.</param>
        /// <returns>A packed version of the instance.</returns>
        PackingContainer Pack(PackingContext packingContext);
    }
}
