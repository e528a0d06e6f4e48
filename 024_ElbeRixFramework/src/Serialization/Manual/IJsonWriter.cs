/*
 * Describes the writing counterpart of IJsonReader: named properties, version tags, type fields,
 * nested objects, lists, dictionaries and a parent section written by a supplied delegate. Calls
 * that write ITypeConvertable values are asynchronous, while primitive, string dictionary and
 * serialized object writes are synchronous.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Serialization.Manual
{
    public interface IJsonWriter
    {
        ValueTask WriteObject(string name, ITypeConvertable subObject, PackingContext context);
        void WriteVersionTag(int version);
        void WriteStringProperty(string propertyName, string value);
        void WriteStringArrayProperty(string propertyName, string[] stringArray);
        void WritePropertyName(string v);
        ValueTask WriteMany(string name, IEnumerable<ITypeConvertable> enumerable, PackingContext context);
        void WriteGuidProperty(string name, Guid identity);
        void WriteTypeField(Type type, PackingContext context);
        void WriteDictionary(string name, IReadOnlyDictionary<string, string> dictionary, PackingContext context);
        void WriteSerializedObject(string name, object obj, PackingContext context);
        void WriteParent(Action writerParentCoreAction);
        /// <summary>
        /// Unlike the other asynchronous calls, this returns Task rather than ValueTask, though its
        /// delegate returns ValueTask.
        /// </summary>
        Task WriteParentAsync(Func<ValueTask> writerParentCoreFunc);
        void WriteBoolProperty(string name, bool value);
        void WriteIntProperty(string name, int value);
        /// <summary>
        /// Keys and values come as two separate sequences, and the second overload takes the values
        /// as IAsyncEnumerable.
        /// </summary>
        ValueTask WriteDictionaryAsync(string name, IEnumerable<string> keys, IEnumerable<ITypeConvertable> values, PackingContext context);
        ValueTask WriteDictionaryAsync(string name, IEnumerable<string> keys, IAsyncEnumerable<ITypeConvertable> values, PackingContext context);
        /// <summary>
        /// Passing a List&lt;T&gt; picks the IReadOnlyList overload, since it is the more specific
        /// conversion; an argument typed only as IEnumerable picks this one.
        /// </summary>
        ValueTask WriteManyKnownAsync<T>(string name, IEnumerable<T> enumerable, PackingContext context) where T : ITypeConvertable;
        ValueTask WriteManyKnownAsync<T>(string name, IReadOnlyList<T> enumerable, PackingContext context) where T : ITypeConvertable;
        ValueTask WriteKnownObjectAsync<T>(string name, T obj, PackingContext context) where T : ITypeConvertable;
        ValueTask WriteKnownDictionary<T>(string name, IEnumerable<string> keys, IEnumerable<T> values, PackingContext context) where T : ITypeConvertable;
        /// <summary>
        /// Token-level writes on the same writer, for formats the property calls do not cover.
        /// </summary>
        IJsonTokenWriter Tokens { get; }
    }
}
