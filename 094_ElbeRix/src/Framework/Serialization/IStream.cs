using System.IO;

namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// Serialization primitive.
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// Serializes the specified object to the specified <see cref="TextWriter"/>.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="writer">The <see cref="TextWriter"/>.</param>
        void Serialize( object obj, TextWriter writer );

        /// <summary>
        /// Deserializes an object of the specified type from the specified <see cref="TextReader"/>.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="reader">The <see cref="TextReader"/>.</param>
        /// <returns>The object deserialized.</returns>
        T Deserialize<T>( TextReader reader );
    }

    /// <summary>
    /// Extends <see cref="ISerializer"/> by supporting object type name handling.
    /// </summary>
    public interface ISerializerWithObjectTypeNameHandling : ISerializer
    {
        // object type name handling should be enabled in the constructor
    }
}
