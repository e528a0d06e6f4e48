using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Framework.Json.JsonWrappers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using Newtonsoft.Json;
using static ElbeRix.Framework.Json.Manual.PackedJsonConstants;

namespace ElbeRix.Framework.Json.Manual
{
    /// <summary>
    ///     Provides an interface for custom ITypeConvertable implementations to read
    ///     objects from a packed JSON stream without worrying about the underlying
    ///     details.
    /// </summary>
    public class PackedJsonReader : JsonReaderWrapper, IJsonReader, IJsonTokenReader
    {
        /// <summary>
        /// Wraps a Newtonsoft reader; every read helper expects the reader to sit just before the
        /// token it names and leaves it on the last token it consumed.
        /// </summary>
        public PackedJsonReader(JsonReader reader) : base(reader)
        {
            // Date strings stay strings, so type names, version text and embedded serialized
            // payloads are never rewritten as DateTime values.
            reader.DateParseHandling = DateParseHandling.None;
            // Deep parent and child nesting would otherwise hit the reader's default depth limit.
            reader.MaxDepth = 32767;
        }

        /// <summary>
        /// Consumes the version property name and its value; throws when the next token is not the
        /// version field or its value is not an int32.
        /// </summary>
        public int ReadVersionTag()
        {
            Read();

            if (Value as string != VERSION_FIELD_NAME)
            {
                throw new InvalidOperationException("Version is not the next property");
            }

            var version = ReadAsInt32();

            if (!version.HasValue)
            {
                throw new FormatException("Version could not be read as int32");
            }

            return version.Value;
        }

        public void AssertVersionTag(int expectedVersion)
        {
            // Value here is the version token just read, so the message shows the found number.
            if (ReadVersionTag() != expectedVersion)
                throw new InvalidOperationException(
                    $"Incorrect JSON version, expected: {expectedVersion}, found: {Value}");
        }

        public ValueTask<ITypeConvertable?> ReadObject(string name,
            PackingContext context)
        {
            ReadPropertyName(name);
            return ReadObject(context);
        }

        /// <summary>
        /// Call this with the reader just before the object's StartObject. A JSON null returns null
        /// after consuming only that token.
        /// </summary>
        public async ValueTask<ITypeConvertable?> ReadObject(PackingContext context)
        {
            Read();
            if (TokenType == JsonTokenWrapper.Null)
            {
                return null;
            }

            // The type field must be the first property, because the writer always emits it right
            // after StartObject.
            var typeField = ReadTypeField();

            var ret = await context.TypeConverterResolver
                                   .ResolveTypeConverter(typeField)
                                   .FromJson(this, context);

            // move to the EndObject of this ITypeConvertable.
            Read();

            return ret;
        }

        /// <summary>
        /// Reads the type property name and then its value. A non-string value yields null.
        /// </summary>
        public string ReadTypeField()
        {
            Read();

            if (Value as string != TYPE_FIELD_NAME)
            {
                throw new InvalidOperationException("Type is not the next property");
            }

            Read();
            return Value as string;
        }

        public string ReadStringProperty(string propertyName)
        {
            // This must be a PropertyName token with the exact name, because a string value equal
            // to the name must not match.
            Read();
            if (TokenType != JsonTokenWrapper.PropertyName || Value as string != propertyName)
            {
                throw new FormatException("Invalid JSON format, expected property name " + propertyName);
            }

            Read();
            // This cast throws when the value is a number or bool. A JSON null returns null.
            return (string) Value;
        }

        public string[] ReadStringArrayProperty(string name)
        {
            Read();
            if (TokenType != JsonTokenWrapper.PropertyName || Value as string != name)
            {
                throw new FormatException($"Invalid JSON format, expected property name {name}");
            }

            Read();
            // A JSON null array returns null rather than an empty array.
            if (TokenType == JsonTokenWrapper.Null)
            {
                return null;
            }

            var items = new List<string>();
            Read();
            // Every element is cast to string, so non-string elements throw.
            while (TokenType != JsonTokenWrapper.EndArray)
            {
                items.Add((string) Value);
                Read();
            }

            return items.ToArray();
        }

        public IReadOnlyList<string> ReadManyStrings(string name)
        {
            return ReadStringArrayProperty(name);
        }

        /// <summary>
        /// The value must be a JSON number, as WriteIntProperty writes it; a JSON null returns
        /// null.
        /// </summary>
        public int? ReadIntProperty(string name)
        {
            Read();
            if (TokenType != JsonTokenWrapper.PropertyName || Value as string != name)
            {
                throw new FormatException($"Invalid JSON format, expected property name {name}");
            }

            Read();
            return TokenType == JsonTokenWrapper.Null ? null : Convert.ToInt32(Value);
        }

        /// <summary>
        /// Token-level reads on this same reader, so both views share one position.
        /// </summary>
        public IJsonTokenReader Tokens => this;

        public void ReadPropertyName(string name)
        {
            Read();
            if (TokenType != JsonTokenWrapper.PropertyName || Value as string != name)
            {
                throw new FormatException("Invalid JSON format, expected property name " + name);
            }
        }

        public void ReadStartObject()
        {
            ReadToken(JsonTokenWrapper.StartObject, JsonTokenWrapper.StartObject);
        }

        public bool ReadStartObjectOrNull()
        {
            return ReadToken(JsonTokenWrapper.StartObject, JsonTokenWrapper.Null);
        }

        public bool ReadStartArrayOrNull()
        {
            return ReadToken(JsonTokenWrapper.StartArray, JsonTokenWrapper.Null);
        }

        public bool ReadStartObjectOrEndArray()
        {
            return ReadToken(JsonTokenWrapper.StartObject, JsonTokenWrapper.EndArray);
        }

        public string? ReadPropertyNameOrEndObject()
        {
            return ReadToken(JsonTokenWrapper.PropertyName, JsonTokenWrapper.EndObject) ? (string) Value : null;
        }

        public void ReadEndObject()
        {
            ReadToken(JsonTokenWrapper.EndObject, JsonTokenWrapper.EndObject);
        }

        /// <summary>
        /// Reads one token: true when it is the expected one, false when it is the alternative;
        /// any other token throws.
        /// </summary>
        private bool ReadToken(JsonTokenWrapper expected, JsonTokenWrapper alternative)
        {
            Read();
            if (TokenType != expected && TokenType != alternative)
            {
                throw new FormatException($"Invalid JSON format, expected {expected} or {alternative} but found {TokenType}");
            }

            return TokenType == expected;
        }

        /// <summary>
        /// No null check is made here, so a JSON null in place of the dictionary object fails. Each
        /// key is read as the property name that ReadObject then skips past with its own Read.
        /// </summary>
        public async ValueTask<Dictionary<string, T>> ReadDictionary<T>(string name, PackingContext context)
        {
            var dictionary = new Dictionary<string, T>();

            ReadPropertyName(name);

            Read(); // read into the StartObject part.
            Read(); // read into the DicationaryKeyName part.

            while (TokenType != JsonTokenWrapper.EndObject)
            {
                var key = (Value as string)!;

                // ReadObject returns with the reader on the subobject's EndObject.
                var value = (T) await ReadObject(context);

                // This Read moves to the next key or to the dictionary's EndObject, not to the
                // subobject's end. Duplicate keys make Add throw.
                Read(); // Move to EndObject of the subobject.

                dictionary.Add(key, value);
            }

            return dictionary;
        }

        /// <summary>
        ///     This method is used when we serialize an object, wholly.
        /// </summary>
        public T ReadSerializedObject<T>(string name, PackingContext context)
        {
            // The embedded payload is written by WriteSerializedObject as a type field plus one
            // escaped string property.
            ReadPropertyName(name);
            Read(); // read into the subobject part

            if (TokenType == JsonTokenWrapper.Null)
            {
                return default(T);
            }

            // if this serialized object is a generic, we don't
            // know the exact type until we read it.
            var serializedType = ReadTypeField();

            // For generic types only, the exact type name is not checked, because the stored name
            // cannot be compared with typeof(T).FullName. The check fails when the writer used
            // compact type names.
            if (!typeof(T).IsGenericType && typeof(T).FullName != serializedType)
            {
                throw new ProgrammerSanityException("Serialized object is of " +
                                                    $"incorrect type, expected {typeof(T).FullName}" +
                                                    $" but found {serializedType}.");
            }

            var serializedObject = ReadStringProperty(OBJECT_SERIALIZED_OBJECT_NAME);

            // Leaves the reader on the wrapper's EndObject.
            Read(); // Move to EndObject.

            // We cannot trust that there were packing settings used in the construction
            // of this serialized object, did doesn't support parent/child by ref.

            using (var sr = new StringReader(serializedObject))
            {
                // The payload is a complete JSON document, so it is read by a separate reader and
                // not by this stream's reader.
                return context.Writer.FastRead<T>(sr);
            }
        }

        /// <summary>
        /// Each array element must be an object whose first property is the type field. A JSON null
        /// array is not handled here.
        /// </summary>
        public async ValueTask<IEnumerable<T>> ReadMany<T>(string name, PackingContext context)
        {
            var list = new List<T>();

            ReadPropertyName(name);

            Read(); // read into the StartArray part.
            Read(); // Advance to first item.

            while (TokenType != JsonTokenWrapper.EndArray)
            {
                var typeField = ReadTypeField();

                var item = await context.TypeConverterResolver
                                        .ResolveTypeConverter(typeField)
                                        .FromJson(this, context);

                // The first Read reaches the item's EndObject and the second reaches the next
                // StartObject or EndArray, so the loop condition sees the right token.
                Read(); // Go to EndObject of the item just read.
                Read(); // Advance to next item or EndArray.

                // The cast throws when a stored type does not convert to T.
                list.Add((T) item);
            }

            return list;
        }

        public ValueTask<IEnumerable<T>> ReadManyWithScope<T, K>(string name, K scopeObject, PackingContext context)
        {
            // The list is read inside the scope, so children can resolve scopeObject through the
            // context.
            return context.WithScopeAsync(scopeObject, () => ReadMany<T>(name, context));
        }

        /// <summary>
        /// Items carry no type field; a single converter for T reads every element, matching
        /// WriteManyKnownAsync.
        /// </summary>
        public async ValueTask<IEnumerable<T>> ReadManyKnown<T>(string name, PackingContext context)
        {
            var list = new List<T>();

            // Currently, this usage of name is ONLY
            // used as part of an object that has this "many"
            // as a direct member.
            ReadPropertyName(name);

            Read(); // read into the StartArray part or Null.

            if (TokenType == JsonTokenWrapper.Null) {
                // A JSON null returns null, not an empty sequence.
                return null;
            }

            Read(); // Advance to first item.

            var converter = context.TypeConverterResolver.ResolveTypeConverter(typeof(T));

            while (TokenType != JsonTokenWrapper.EndArray)
            {
                var item = await converter.FromJson(this, context);

                Read(); // Go to EndObject of the item just read.
                Read(); // Advance to next item or EndArray.

                list.Add((T) item);
            }

            return list;
        }

        /// <summary>
        ///     The basic type is an already converted object; we're
        ///     changing the "through" type.
        /// </summary>
        public IEnumerable<T> ReadManyObjectsCustom<T>(string name, PackingContext context,
            Func<T> convertFunc)
        {
            var list = new List<T>();

            ReadPropertyName(name);

            Read(); // read into the StartArray part; advance to the first object
            Read(); // Advance to first type field.

            while (TokenType != JsonTokenWrapper.EndArray)
            {
                var item = convertFunc();

                Read(); // Go to EndObject of the item just read.
                Read(); // Advance to next item or EndArray.

                list.Add(item);
            }

            return list;
        }

        public async ValueTask<IEnumerable<T>> ReadManyObjectsCustomAsync<T>(string name, PackingContext context,
            Func<ValueTask<T>> convertFunc)
        {
            var list = new List<T>();

            ReadPropertyName(name);

            Read(); // read into the StartArray part; advance to the first object
            Read(); // Advance to first type field.

            while (TokenType != JsonTokenWrapper.EndArray)
            {
                var item = await convertFunc();

                Read(); // Go to EndObject of the item just read.
                Read(); // Advance to next item or EndArray.

                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// readParentCoreFunc starts on the parent's StartObject and must stop on its last value.
        /// </summary>
        public T ReadParent<T>(Func<T> readParentCoreFunc)
        {
            ReadPropertyName(PARENT_OBJECT_NAME);
            Read(); // read into the StartObject

            var ret = readParentCoreFunc();

            // advance to the EndObject of the parent
            Read();

            return ret;
        }

        public async ValueTask<T> ReadParentAsync<T>(Func<ValueTask<T>> readParentCoreFunc)
        {
            ReadPropertyName(PARENT_OBJECT_NAME);
            Read(); // read into the StartObject

            var ret = await readParentCoreFunc();

            // advance to the EndObject of the parent
            Read();

            return ret;
        }

        public Dictionary<string, string> ReadDictionary(string name, PackingContext context)
        {
            var dictionary = new Dictionary<string, string>();

            ReadPropertyName(name);

            // Only this string overload accepts null; the typed ReadDictionary does not.
            Read(); // read into the StartObject or Null part.

            if (TokenType == JsonTokenWrapper.Null) {
                return null;
            }

            Read(); // read into the DictionaryKeyName part.

            while (TokenType != JsonTokenWrapper.EndObject)
            {
                var key = (Value as string)!;

                Read(); // read into the value part.

                var value = (Value as string)!;

                // Moves to the next key or to EndObject. A non-string value becomes null, and
                // duplicate keys throw.
                Read();

                dictionary.Add(key, value);
            }

            return dictionary;
        }

        public bool ReadBoolProperty(string name)
        {
            // The value must be a JSON string such as "True", because WriteBoolProperty writes
            // bool.ToString().
            return bool.Parse(ReadStringProperty(name));
        }

        public ValueTask<T?> ReadKnownObject<T>(string name, PackingContext context)
            where T : ITypeConvertable
        {
            ReadPropertyName(name);
            return ReadKnownObject<T>(context);
        }

        /// <summary>
        /// Same positioning rules as ReadObject, but with no type field; the converter for T reads
        /// the body.
        /// </summary>
        public async ValueTask<T?> ReadKnownObject<T>(PackingContext context)
            where T : ITypeConvertable
        {
            Read();
            if (TokenType == JsonTokenWrapper.Null)
            {
                return default(T);
            }

            var ret = await context.TypeConverterResolver
                                   .ResolveTypeConverter(typeof(T))
                                   .FromJson(this, context);

            // move to the EndObject of this ITypeConvertable.
            Read();

            return (T?) ret;
        }

        public async ValueTask<Dictionary<string, T>> ReadKnownDictionary<T>(string name, PackingContext context)
            where T : ITypeConvertable
        {
            var dictionary = new Dictionary<string, T>();

            ReadPropertyName(name);

            Read(); // read into the StartObject part.
            Read(); // read into the DicationaryKeyName part.

            while (TokenType != JsonTokenWrapper.EndObject)
            {
                var key = (Value as string)!;

                var value = await ReadKnownObject<T>(context);

                // As in ReadDictionary, this Read moves to the next key or EndObject.
                Read(); // Move to EndObject of the subobject.

                dictionary.Add(key, value);
            }

            return dictionary;
        }

        public Guid ReadGuidProperty(string name)
        {
            return Guid.Parse(ReadStringProperty(name));
        }

        /// <summary>
        /// Accepts either a parent section or a version tag as the first property. A parent is
        /// returned as T and leaves the reader on the parent's EndObject.
        /// </summary>
        public Either<int, T> ReadVersionTagOrParent<T>(Func<T> readParentCoreFunc)
        {

            Read();
            // The value is compared before the token type, so a string value equal to the name is
            // rejected here rather than skipped.
            if (Value as string == PARENT_OBJECT_NAME)
            {
                if (TokenType != JsonTokenWrapper.PropertyName) {
                    throw new InvalidOperationException(
                        "Invalid JSON format, expected a property");
                }

                Read();

                var ret = readParentCoreFunc();

                Read();

                return ret;
            }

            // Here no token type check is made, so a string value equal to the version name is
            // also accepted.
            if (Value as string == VERSION_FIELD_NAME)
            {
                var version = ReadAsInt32();

                if (!version.HasValue)
                {
                    throw new FormatException("Version could not be read as int32");
                }

                return version.Value;
            }

            throw new InvalidOperationException("Version or Parent is not the next property");
        }

        /// <summary>
        /// Returns either the named string property's value or the version number, whichever comes
        /// first.
        /// </summary>
        public Either<int, string> ReadVersionTagOrStringProperty(string name)
        {

            Read();
            if (Value as string == name)
            {
                if (TokenType != JsonTokenWrapper.PropertyName)
                {
                    throw new InvalidOperationException(
                        "Invalid JSON format, expected a property");
                }

                // advance to name
                Read();

                // advance to desired output
                return (string)Value;
            }

            if (Value as string == VERSION_FIELD_NAME)
            {
                var version = ReadAsInt32();

                if (!version.HasValue)
                {
                    throw new FormatException("Version could not be read as int32");
                }

                return version.Value;
            }

            throw new InvalidOperationException($"Version or '{name}' is not the next property");
        }
    }
}
