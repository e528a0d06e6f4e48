namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// An interface defining a unit that is able to create <see cref="PackingContext"/> instances.
    /// </summary>
    public interface IPackingKit 
    {
        /// <summary>
        /// Instantiates a new packing context
        /// </summary>
        /// <returns>A new packing context</returns>
        PackingContext CreatePackingContext();
    }
}
