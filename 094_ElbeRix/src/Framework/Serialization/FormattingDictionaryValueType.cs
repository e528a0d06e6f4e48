/*
 * Enum of value kinds a formatting dictionary can hold under one key.
 */
namespace ElbeRix.Framework.Serialization {
	public enum FormattingDictionaryValueType {
		String, Boolean,
		List, Dictionary, DefaultSerializedObject,

		Object, Null
	}
}
