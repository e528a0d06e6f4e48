namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// Marks types that are written and read by a registered
    /// <see cref="Manual.IJsonTypeConverter"/> rather than by packing.
    /// </summary>
    public interface ITypeConvertable
    {
    }
}
