/*
 * Describes a positional JSON reader for hand-written converters: named property reads for
 * strings, ints, bools, Guids and string arrays, version tags, type fields, nested objects, lists
 * and dictionaries, and a parent section read through a supplied delegate. Reads that take a
 * PackingContext and build ITypeConvertable values or collections of T mostly return ValueTask,
 * while primitive reads are synchronous.
 */
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Serialization.Manual
{
    public interface IJsonReader
    {
        ValueTask<ITypeConvertable> ReadObject(string name, PackingContext context);
        /// <summary>
        /// AssertVersionTag takes the expected number and returns nothing, while ReadVersionTag
        /// returns the tag for the caller to branch on.
        /// </summary>
        void AssertVersionTag(int expectedVersion);
        int ReadVersionTag();
        string ReadStringProperty(string name);
        string[] ReadStringArrayProperty(string name);
        /// <summary>
        /// The strings written by IJsonWriter.WriteStringArrayProperty; null for a JSON null.
        /// </summary>
        IReadOnlyList<string> ReadManyStrings(string name);
        /// <summary>
        /// Null for a JSON null.
        /// </summary>
        int? ReadIntProperty(string name);
        ValueTask<Dictionary<string, T>> ReadDictionary<T>(string name, PackingContext context);
        Dictionary<string, string> ReadDictionary(string name, PackingContext context);
        string ReadTypeField();
        T ReadSerializedObject<T>(string name, PackingContext context);
        ValueTask<IEnumerable<T>> ReadMany<T>(string name, PackingContext context);
        ValueTask<IEnumerable<T>> ReadManyWithScope<T, K>(string name, K scopeObject, PackingContext context);
        ValueTask<IEnumerable<T>> ReadManyKnown<T>(string name, PackingContext context);
        /// <summary>
        /// The parent reads take a delegate for the base part and return a T, the type that
        /// delegate produces, in a synchronous and a ValueTask form.
        /// </summary>
        T ReadParent<T>(Func<T> readParentCoreFunc);
        ValueTask<T> ReadParentAsync<T>(Func<ValueTask<T>> readParentCoreFunc);
        bool ReadBoolProperty(string name);
        ValueTask<T> ReadKnownObject<T>(string name, PackingContext context) where T : ITypeConvertable;
        ValueTask<Dictionary<string, T>> ReadKnownDictionary<T>(string name, PackingContext context) where T : ITypeConvertable;
        IEnumerable<T> ReadManyObjectsCustom<T>(string name, PackingContext context, Func<T> convertFunc);
        ValueTask<IEnumerable<T>> ReadManyObjectsCustomAsync<T>(string name, PackingContext context, Func<ValueTask<T>> convertFunc);
        Guid ReadGuidProperty(string name);
        /// <summary>
        /// Each of these yields an Either with int in the first slot for a version tag, and a
        /// parent result or string property in the second.
        /// </summary>
        Either<int, T> ReadVersionTagOrParent<T>(Func<T> readParentCoreFunc);
        Either<int, string> ReadVersionTagOrStringProperty(string name);
        /// <summary>
        /// Token-level reads on the same position, for formats the property calls do not cover.
        /// </summary>
        IJsonTokenReader Tokens { get; }
    }
}
