using System.IO;

namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// Interface that defines a reversible transformation between types deriving from the type <see cref="PackingContainer"/>
    /// and a logic interpretable data string.
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// Serializes the supplied object into the supplied writer
        /// </summary>
        /// <param name="obj">The object to be serialized</param>
        /// <param name="writer">The writer to which the serialized object should be written</param>
        void Serialize(object obj, TextWriter writer);

        /// <summary>
        /// Deserializes the object embedded in the <see cref="reader"/> into a given type.
        /// </summary>
        /// <typeparam name="T">The target type of the deserialization</typeparam>
        /// <param name="reader">The origin of the data to deserialize</param>
        /// <returns>The <see cref="T"/>-instance represented by the data</returns>
        T Deserialize<T>(TextReader reader);

        /// <summary>
        /// Deserializes the object embedded in the <see cref="reader"/> into a given type.
        /// </summary>
        /// <param name="reader">The origin of the data to deserialize</param>
        /// <param name="objectType">The target type of the deserialization</param>
        /// <returns>The instance of type <see cref="objectType"/> represented by the data</returns>
        object Deserialize(TextReader reader, System.Type objectType);
    }
}
