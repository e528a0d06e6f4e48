/*
 * Writes objects in the packed JSON layout. A polymorphic sub-object becomes a JSON object whose
 * first property is a type field naming its runtime type, followed by whatever the converter
 * resolved for that type writes. The Known variants resolve the converter from the static T and
 * write no type field, null objects and collections become JSON null, and dictionaries pair keys
 * with values by position. WriteSerializedObject flushes the JsonWriter and writes one string
 * property by hand into the shared TextWriter.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Framework.Json.JsonWrappers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using Newtonsoft.Json;
using static ElbeRix.Framework.Json.Manual.PackedJsonConstants;

namespace ElbeRix.Framework.Json.Manual
{

    /// <summary>
    ///    This class provides an interface to write a packed json object.
    /// </summary>
    public class PackedJsonWriter : JsonWriterWrapper, IJsonWriter, IJsonTokenWriter
    {
        /// <summary>
        /// A static cache shared by all writers, which may write on several threads at once.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, string> CompactTypeFieldCache = new ConcurrentDictionary<Type, string>();
        /// <summary>
        /// WriteSerializedObject writes raw text here between JSON tokens, so this should be the
        /// TextWriter beneath the wrapped JsonWriter; otherwise that property would land apart from
        /// its object.
        /// </summary>
        private readonly TextWriter _textWriter;

        public PackedJsonWriter(JsonWriter writer, TextWriter textWriter)
            : base(writer)
        {
            _textWriter = textWriter;
        }

        /// <summary>
        /// Token-level writes on this same writer.
        /// </summary>
        public IJsonTokenWriter Tokens => this;

        /// <summary>
        /// Call this right after WriteStartObject, because the reader's ReadTypeField expects the
        /// type field to be an object's first property.
        /// </summary>
        public void WriteTypeField(Type type, PackingContext context)
        {
            WritePropertyName(TYPE_FIELD_NAME);

            WriteValue(GetTypeRepresentation(type, context));
        }

        /// <summary>
        /// Without a compact context this returns the full type name. With one, types whose full
        /// name begins with "elberix" in any case are shortened to Type.Name; for example,
        /// ElbeRix.X.Foo is written as "Foo".
        /// </summary>
        private static string GetTypeRepresentation(Type type, PackingContext context)
        {
            if (!context.HasCompactContext())
            {
                return type.FullName;
            }

            // Only compact mode uses the cache, which is keyed by Type alone. Non-compact calls
            // return FullName every time without storing anything.
            if (CompactTypeFieldCache.TryGetValue(type, out var typeField))
            {
                return typeField;
            }

            // Type.Name drops the namespace and any declaring type, so a nested
            // ElbeRix.A.Outer+Inner becomes "Inner" and a generic keeps its arity suffix, e.g.
            // "Box`1". Names not starting with elberix, such as System.String, stay full.
            typeField = type.FullName.StartsWith("elberix", StringComparison.OrdinalIgnoreCase) ? type.Name : type.FullName;
            // Two threads racing on one type compute the same string, so the later write changes
            // nothing.
            CompactTypeFieldCache[type] = typeField;
            return typeField;
        }

        /// <summary>
        /// A null sub-object becomes name: null, which the reader's ReadObject turns back into
        /// null. Otherwise the converter is chosen by runtime type, so a derived instance is
        /// written with its own type field and converter.
        /// </summary>
        public async ValueTask WriteObject(string name, ITypeConvertable? subObject, PackingContext context)
        {
            WritePropertyName(name);

            if (subObject == null)
            {
                WriteNull();
                return;
            }

            WriteStartObject();

            var convertType = subObject.GetType();
            WriteTypeField(convertType, context);
            await context.TypeConverterResolver
                         .ResolveTypeConverter(convertType)
                         .ToJson(subObject, this, context);

            WriteEndObject();
        }

        public void WriteVersionTag(int version)
        {
            WritePropertyName(VERSION_FIELD_NAME);
            // The int binds to the long? overload of WriteValue, so the version is a plain JSON
            // number, which ReadVersionTag reads through ReadAsInt32.
            WriteValue(version);
        }

        public void WriteStringProperty(string propertyName, string value)
        {
            WritePropertyName(propertyName);
            WriteValue(value);
        }

        public void WriteStringArrayProperty(string propertyName, string[] stringArray)
        {
            WritePropertyName(propertyName);
            // A null array becomes JSON null and an empty one becomes []; the reader returns null
            // and an empty array respectively.
            if (stringArray == null)
            {
                WriteNull();
            }
            else
            {
                WriteStartArray();
                for (var i = 0; i < stringArray.Length; i++)
                {
                    WriteValue(stringArray[i]);
                }

                WriteEndArray();
            }
        }

        /// <summary>
        /// Each value goes through WriteObject with its key as the property name, so a null value
        /// becomes key: null and every other value carries a type field.
        /// </summary>
        public async ValueTask WriteDictionaryAsync(string name, IEnumerable<string> keys, IEnumerable<ITypeConvertable> values,
            PackingContext context)
        {
            WritePropertyName(name);
            WriteStartObject();

            using (var keyEnumerator = keys.GetEnumerator())
            using (var valueEnumerator = values.GetEnumerator())
            {
                // Keys and values pair by position, and writing stops at the shorter sequence. For
                // example, three keys with two values give two properties, and surplus values are
                // never read.
                while (keyEnumerator.MoveNext())
                {
                    if (!valueEnumerator.MoveNext())
                    {
                        break;
                    }

                    // write key
                    await WriteObject(keyEnumerator.Current, valueEnumerator.Current, context);
                }
            }

            WriteEndObject();
        }

        public async ValueTask WriteDictionaryAsync(string name, IEnumerable<string> keys, IAsyncEnumerable<ITypeConvertable> values,
            PackingContext context)
        {
            WritePropertyName(name);
            WriteStartObject();

            using (var keyEnumerator = keys.GetEnumerator())
            await using (var valueEnumerator = values.GetAsyncEnumerator())
            {
                while (keyEnumerator.MoveNext())
                {
                    if (!await valueEnumerator.MoveNextAsync())
                    {
                        break;
                    }

                    // write key
                    await WriteObject(keyEnumerator.Current, valueEnumerator.Current, context);
                }
            }

            WriteEndObject();
        }

        /// <summary>
        /// Produces { type field, OBJECT_SERIALIZED_OBJECT_NAME: "&lt;FastWrite output&gt;" },
        /// which ReadSerializedObject reads back as a string and hands to FastRead; a null obj
        /// becomes name: null.
        /// </summary>
        public void WriteSerializedObject(string name, object? obj, PackingContext context)
        {
            WritePropertyName(name);
            if (obj == null)
            {
                WriteNull();
                return;
            }

            WriteStartObject();

            WriteTypeField(obj.GetType(), context);

            // one must flush other json writers before direct writes.
            Flush();

            // jtw writes into the same _textWriter, so FastWrite's output lands between the
            // opening and closing quotes written by hand around it.
            var jtw = new EscapedJsonTextWriter(_textWriter);

            // write our own separator
            _textWriter.Write(", \"" + OBJECT_SERIALIZED_OBJECT_NAME + "\" : \"");
            // The leading comma is needed because the JsonWriter, having just written the type
            // value, does not know another property follows. Since it never sees this property,
            // the later WriteEndObject simply closes the object.
            _textWriter.Flush();

            context.Writer.FastWrite(obj, jtw);
            // Pushes anything jtw still holds into _textWriter before the closing quote, so the
            // quote follows the whole value.
            jtw.Flush();

            // and again, now finish.
            _textWriter.Write("\"");
            _textWriter.Flush();

            WriteEndObject();
        }

        /// <summary>
        /// There is no null branch here: the enumerable and each of its items must be non-null,
        /// because item.GetType() is called on every item. Each item carries its own type field,
        /// which ReadMany reads per element.
        /// </summary>
        public async ValueTask WriteMany(string name, IEnumerable<ITypeConvertable> enumerable,
            PackingContext context)
        {
            WritePropertyName(name);

            WriteStartArray();
            foreach (var item in enumerable)
            {
                WriteStartObject();

                var convertType = item.GetType();
                WriteTypeField(convertType, context);
                await context.TypeConverterResolver
                             .ResolveTypeConverter(convertType)
                             .ToJson(item, this, context);

                WriteEndObject();
            }

            WriteEndArray();
        }

        public async ValueTask WriteManyKnownAsync<T>(string name, IEnumerable<T?>? enumerable,
            PackingContext context)
            where T : ITypeConvertable
        {
            WritePropertyName(name);
            if (enumerable == null)
            {
                WriteNull();
                return;
            }

            WriteStartArray();
            // The converter comes from T once for all items, so a derived item is written by T's
            // converter without a type field, and a null item is handed to that converter inside
            // its braces.
            var converter = context.TypeConverterResolver.ResolveTypeConverter(typeof(T));
            foreach (var item in enumerable)
            {
                WriteStartObject();
                await converter.ToJson(item, this, context);
                WriteEndObject();
            }

            WriteEndArray();
        }

        /// <summary>
        /// An argument such as List&lt;T&gt; fits both overloads, so this more specific
        /// IReadOnlyList one is chosen; its output is the same.
        /// </summary>
        public async ValueTask WriteManyKnownAsync<T>(string name, IReadOnlyList<T?>? list, PackingContext context)
            where T : ITypeConvertable
        {
            WritePropertyName(name);
            if (list == null)
            {
                WriteNull();
                return;
            }

            WriteStartArray();
            var converter = context.TypeConverterResolver.ResolveTypeConverter(typeof(T));
            for (var index = 0; index < list.Count; index++)
            {
                var item = list[index];
                WriteStartObject();
                await converter.ToJson(item, this, context);
                WriteEndObject();
            }

            WriteEndArray();
        }

        /// <summary>
        /// Nests the parent's part of the object under PARENT_OBJECT_NAME; the action writes
        /// property/value pairs straight into that nested object, where ReadParent reads them back.
        /// </summary>
        public void WriteParent(Action writerParentCoreAction)
        {
            WritePropertyName(PARENT_OBJECT_NAME);
            WriteStartObject();
            writerParentCoreAction();
            WriteEndObject();
        }

        public async System.Threading.Tasks.Task WriteParentAsync(Func<ValueTask> writerParentCoreFunc)
        {
            WritePropertyName(PARENT_OBJECT_NAME);
            WriteStartObject();
            await writerParentCoreFunc();
            WriteEndObject();
        }

        public void WriteDictionary(string name, IReadOnlyDictionary<string, string> dictionary, PackingContext context)
        {
            WritePropertyName(name);

            if (dictionary == null)
            {
                WriteNull();
                return;
            }

            WriteStartObject();

            // Each entry becomes a string property. A null value is written as JSON null, which
            // the reader's ReadDictionary stores as a null value.
            foreach (var element in dictionary)
            {
                WriteStringProperty(element.Key, element.Value);
            }

            WriteEndObject();
        }

        public void WriteBoolProperty(string name, bool value)
        {
            // Stored as the string "True" or "False", not as a JSON boolean; ReadBoolProperty
            // reads it back with ReadStringProperty and bool.Parse.
            WriteStringProperty(name, value.ToString());
        }

        /// <summary>
        /// Written as a JSON number, to match ReadIntProperty.
        /// </summary>
        public void WriteIntProperty(string name, int value)
        {
            WritePropertyName(name);
            WriteValue(value);
        }

        public async ValueTask WriteKnownObjectAsync<T>(string name, T? obj, PackingContext context)
            where T : ITypeConvertable
        {
            WritePropertyName(name);
            // For a value-type T this is never null. The converter is chosen from typeof(T), so a
            // derived instance passed as T is written by T's converter with no type field and must
            // be read back with ReadKnownObject of the same T.
            if (obj == null)
            {
                WriteNull();
                return;
            }

            WriteStartObject();
            await context.TypeConverterResolver
                         .ResolveTypeConverter(typeof(T))
                         .ToJson(obj, this, context);
            WriteEndObject();
        }

        public async ValueTask WriteKnownDictionary<T>(string name, IEnumerable<string> keys,
            IEnumerable<T> values, PackingContext context)
            where T : ITypeConvertable
        {
            WritePropertyName(name);
            WriteStartObject();

            using (var keyEnumerator = keys.GetEnumerator())
            using (var valueEnumerator = values.GetEnumerator())
            {
                // Uses the same positional pairing as WriteDictionaryAsync and stops at the
                // shorter sequence, but each value goes through WriteKnownObjectAsync, so a null
                // value becomes key: null and no type field is written.
                while (keyEnumerator.MoveNext())
                {
                    if (!valueEnumerator.MoveNext())
                    {
                        break;
                    }

                    // write key
                    await WriteKnownObjectAsync(keyEnumerator.Current, valueEnumerator.Current, context);
                }
            }

            WriteEndObject();
        }

        public void WriteGuidProperty(string name, Guid identity)
        {
            // Guid.ToString() gives the hyphenated 36-character form, which ReadGuidProperty turns
            // back into a Guid with Guid.Parse.
            WriteStringProperty(name, identity.ToString());
        }
    }
}
