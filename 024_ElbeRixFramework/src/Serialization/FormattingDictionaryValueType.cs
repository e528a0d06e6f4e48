namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// An enum with values representing different value types stored in an implementation of <see cref="IFormattingDictionary"/>.
    /// </summary>
    public enum FormattingDictionaryValueType
    {
        /// <summary>
        /// Value is a string
        /// </summary>
        String,

        /// <summary>
        /// Value is a boolean
        /// </summary>
        Boolean,

        /// <summary>
        /// Value is a list of other <see cref="IFormattingDictionary"/> instances
        /// </summary>
        List,

        /// <summary>
        /// Value is a dictionary containing string keys with <see cref="IFormattingDictionary"/> values.
        /// </summary>
        Dictionary,

        /// <summary>
        /// Value is a serialized object that was not serialized by the same serializer that's used to read the
        /// <see cref="IFormattingDictionary"/>. The use of this type should be reserved to scenarios where mixing
        /// serializers work together within the same dictionary.
        /// </summary>
        DefaultSerializedObject,

        /// <summary>
        /// Value is a serializable object with a type specified by the type name <see cref="IFormattingDictionary.UnpackedTypeName"/>.
        /// </summary>
        Object,

        /// <summary>
        /// Value is set to null.
        /// </summary>
        Null,

        /// <summary>
        /// Value is an integer
        /// </summary>
        Integer
    }
}
