using System.Collections.Generic;

namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// An interface for a dictionary type that's used to store serialized key value pairs
    /// </summary>
    public interface IFormattingDictionary
    {
        /// <summary>
        /// Should give access to the fully qualified type name of the original packed object.
        /// </summary>
        string PackedTypeName { get; }

        /// <summary>
        /// Should give access to the fully qualified type name of the stored object. This might be
        /// the same as <see cref="PackedTypeName"/>, unless the object that was packed was an instance
        /// of a subtype of the first.
        /// </summary>
        string UnpackedTypeName { get; }

        /// <summary>
        /// The keys stored in the dictionary
        /// </summary>
        IEnumerable<string> Keys { get; }

        /// <summary>
        /// Returns the value type of the identified value
        /// </summary>
        /// <param name="key">The key identifying the value</param>
        /// <returns>The value type of the identified value</returns>
        FormattingDictionaryValueType GetValueType(string key);

        /// <summary>
        /// Read the string value at the identified <see cref="key"/>
        /// </summary>
        /// <param name="key">The key identifying the string value</param>
        /// <returns>The string value at the identified <see cref="key"/></returns>
        string ReadString(string key);

        /// <summary>
        /// Read the boolean value at the identified <see cref="key"/>
        /// </summary>
        /// <param name="key">The key identifying the boolean value</param>
        /// <returns>The boolean value at the identified <see cref="key"/></returns>
        bool ReadBoolean(string key);

        /// <summary>
        /// Returns a serialized object that has been serialized by a serializer that differs from this. This allows
        /// different objects serialized by different serializers to work together.
        /// 
        /// Should return null if no value exist at the given <see cref="key"/> or at any other reason where this operation
        /// would fail.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        object ReadDefaultSerializedObject(string key);

        /// <summary>
        /// Reads the list stored at the identified <see cref="key"/>
        /// </summary>
        /// <param name="key">The key identifying the list</param>
        /// <returns>The list stored at the identified <see cref="key"/></returns>
        IEnumerable<IFormattingDictionary> ReadList(string key);

        /// <summary>
        /// Reads the dictionary stored at the identified <see cref="key"/>
        /// </summary>
        /// <param name="key">The key identifying the dictionary</param>
        /// <returns>The dictionary stored at the identified <see cref="key"/></returns>
        Dictionary<string, IFormattingDictionary> ReadDictionary(string key);

        /// <summary>
        /// Reads the object stored at the identified <see cref="key"/>
        /// </summary>
        /// <param name="key">The key identifying the object</param>
        /// <returns>The object stored at the identified <see cref="key"/></returns>
        IFormattingDictionary ReadObject(string key);

        /// <summary>
        /// Identifies whether a parent object exist.
        /// </summary>
        bool HasParent { get; }

        /// <summary>
        /// Returns the parent object of the dictionary.
        /// </summary>
        /// <returns>The parent <see cref="IFormattingDictionary"/> or null if no parent exist.</returns>
        IFormattingDictionary ReadParent();
    }
}
