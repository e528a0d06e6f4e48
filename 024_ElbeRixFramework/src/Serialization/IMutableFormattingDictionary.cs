using System.Collections.Generic;

namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// An interface for a formatting dictionary that allows setting values.  
    /// </summary>
    public interface IMutableFormattingDictionary : IFormattingDictionary
    {
        /// <summary>
        /// Sets the key/value pair.
        /// If the key is already present in the dictionary, the existing value will be overwritten.
        /// </summary>
        /// <param name="key">The key</param>
        /// <param name="value">The value</param>
        void WriteString(string key, string value);

        /// <summary>
        /// Sets the key/value pair.
        /// If the key is already present in the dictionary, the existing value will be overwritten.
        /// </summary>
        /// <param name="key">The key</param>
        /// <param name="value">The value</param>
        void WriteBoolean(string key, bool value);

        /// <summary>
        /// Serializes the given object to a format that other serializers can interpret. As long as a default «serialize object» and «deserialize object»
        /// method exist, this method can be used to store a previously serialized object into a dictionary.
        /// </summary>
        /// <param name="key">The key for the serialized value</param>
        /// <param name="value">The value to serialize</param>
        void WriteDefaultSerializedObject(string key, object value);

        /// <summary>
        /// Associates a typed dictionary of the same dictionary type to a given key.
        /// </summary>
        /// <param name="key">The key for the dictionary</param>
        /// <param name="value">The dictionary to associate to the key</param>
        void WriteDictionary(string key, IReadOnlyDictionary<string, IFormattingDictionary> value);

        /// <summary>
        /// Associates a list to a given key.
        /// </summary>
        /// <param name="key">The key for the list</param>
        /// <param name="value">The list to associate to the key</param>
        void WriteList(string key, IEnumerable<IFormattingDictionary> value);

        /// <summary>
        /// Sets the parent object of this formatting dictionary
        /// </summary>
        /// <param name="parent">The parent formatting dictionary</param>
        void WriteParent(IFormattingDictionary parent);

        /// <summary>
        /// Stores a nested formatting dictionary as an object value under the key, which reads back
        /// through ReadObject.
        /// </summary>
        void WriteObject(string key, IFormattingDictionary obj);
    }
}
