/*
 * Write side of a formatting dictionary: each Write method stores a value under a key and mirrors
 * a Read method of IFormattingDictionary.
 */
using System.Collections.Generic;

namespace ElbeRix.Framework.Serialization {
	public interface IMutableFormattingDictionary : IFormattingDictionary {
		void WriteString(string key, string value);
		void WriteBoolean(string key, bool value);
		void WriteDefaultSerializedObject(string key, object value);
		void WriteDictionary(string key, IDictionary<string, IFormattingDictionary> value);
		void WriteList(string key, IEnumerable<IFormattingDictionary> value);

		/// <summary>
		/// The parent takes no key, unlike every other written value.
		/// </summary>
		void WriteParent(IFormattingDictionary parent);
		void WriteObject(string key, IFormattingDictionary obj);
	}
}
