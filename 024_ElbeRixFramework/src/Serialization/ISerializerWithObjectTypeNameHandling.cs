using System.IO;

namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// Extends <see cref="ISerializer"/> by supporting object type name handling.
    /// </summary>
    public interface ISerializerWithObjectTypeNameHandling : ISerializer
    {
        // object type name handling should be enabled in the constructor
    }
}
