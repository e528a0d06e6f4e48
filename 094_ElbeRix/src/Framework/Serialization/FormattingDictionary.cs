using System.Collections.Generic;

namespace ElbeRix.Framework.Serialization
{
	/// <summary>
	/// Represents a format-agnostic dictionary.
	/// </summary>
	public interface IFormattingDictionary
	{
		///// <summary>
		///// Gets the keys of the dictionary.
		///// </summary>
		///// <value>The keys.</value>
		IEnumerable<string> Keys
		{
			// In the JSON implementation this lists every property, including markers such as
			// "$parent", "$packedType" and "$unpackedType".
			get;
		}
		
		///// <summary>
		///// Gets the type of the value with the specified key.
		///// </summary>
		///// <param name="key">The key of the value.</param>
		///// <returns>A <see cref="FormattingDictionaryValueType"/> value that represents the type of the value with the specified key.</returns>
		FormattingDictionaryValueType GetValueType(string key);

		///// <summary>
		///// Reads the string value stored in the dictionary under the specified key.
		///// </summary>
		///// <param name="key">The key.</param>
		///// <returns>The string value stored under the specified key.</returns>
		string ReadString(string key);

		///// <summary>
		///// Reads the boolean value stored in the dictionary under the specified key.
		///// </summary>
		///// <param name="key">The key.</param>
		///// <returns>The boolean value stored under the specified key.</returns>
		bool ReadBoolean(string key);

		///// <summary>
		///// Reads the default serialized object stored in the dictionary under the specified key.
		///// </summary>
		///// <param name="key">The key.</param>
		///// <returns>The default serialized object stored under the specified key.</returns>
		object ReadDefaultSerializedObject(string key);

		///// <summary>
		///// Reads the list of dictionaries stored in the dictionary under the specified key.
		///// </summary>
		///// <param name="key">The key.</param>
		///// <returns>The list of dictionaries stored under the specified key.</returns>
		IEnumerable<IFormattingDictionary> ReadList(string key);
		
		///// <summary>
		///// Reads the dictionary of dictionaries stored in the dictionary under the specified key.
		///// </summary>
		///// <param name="key">The key.</param>
		///// <returns>The dictionary of dictionaries stored under the specified key.</returns>
		Dictionary<string, IFormattingDictionary> ReadDictionary(string key);

		/// <summary>
		/// Gets the name of the packed type.
		/// </summary>
		/// <value>A string that represents the name of the packed type.</value>
		string PackedTypeName { get; }

		///// <summary>
		///// Gets the name of the unpacked type.
		///// </summary>
		///// <value>A string that represents the name of the unpacked type.</value>
		string UnpackedTypeName { get; }

		/// <summary>
		/// Gets a value indicating whether this instance has parent.
		/// </summary>
		/// <value><c>true</c> if this instance has parent; otherwise, <c>false</c>.</value>
		bool HasParent { get; }

		/// <summary>
		/// Reads the parent.
		/// </summary>
		/// <returns>The parent dictionary if any or null.</returns>
		IFormattingDictionary ReadParent();

		/// <summary>
		/// Reads the object stored in the dictionary under the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The object dictionary stored under the specified key.</returns>
		IFormattingDictionary ReadObject( string key );
	}

    /// <summary>
	/// Represents a format-agnostic dictionary that supports write operations.
	/// </summary>
	public interface IMutableFormattingDictionary : IFormattingDictionary
	{
		/// <summary>
		/// Adds a string value to the dictionary under the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		void WriteString(string key, string value);

		/// <summary>
		/// Adds a boolean value to the dictionary under the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		void WriteBoolean(string key, bool value);

		/// <summary>
		/// Adds a default serialized object to the dictionary under the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		void WriteDefaultSerializedObject(string key, object value);

		/// <summary>
		/// Adds a list of dictionaries to the dictionary under the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		void WriteList(string key, IEnumerable<IFormattingDictionary> value);

		/// <summary>
		/// Adds the dictionary of dictionaries to the dictionary under the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		void WriteDictionary(string key, IDictionary<string, IFormattingDictionary> value);

		/// <summary>
		/// Writes the parent.
		/// </summary>
		/// <param name="parent">The parent.</param>
		void WriteParent(IFormattingDictionary parent);

		/// <summary>
		/// Adds the object to the dictionary under the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="obj">The object.</param>
		void WriteObject( string key, IFormattingDictionary obj ); 
	}
}
