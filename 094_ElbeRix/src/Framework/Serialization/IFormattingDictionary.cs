/*
 * Read-only view of a keyed, nested record: callers list Keys, ask GetValueType for each key, then
 * call the matching Read method; nested values come back as further dictionaries.
 */
using System.Collections.Generic;

namespace ElbeRix.Framework.Serialization {
	public interface IFormattingDictionary {
		string PackedTypeName { get; }
		string UnpackedTypeName { get; }

		IEnumerable<string> Keys { get; }
		FormattingDictionaryValueType GetValueType(string key);

		string ReadString(string key);
		bool ReadBoolean(string key);
		object ReadDefaultSerializedObject(string key);
		IEnumerable<IFormattingDictionary> ReadList(string key);
		Dictionary<string, IFormattingDictionary> ReadDictionary(string key);
		IFormattingDictionary ReadObject(string key);

		/// <summary>
		/// HasParent reports whether a parent record exists for ReadParent to return.
		/// </summary>
		bool HasParent { get; }
		IFormattingDictionary ReadParent();
	}
}
