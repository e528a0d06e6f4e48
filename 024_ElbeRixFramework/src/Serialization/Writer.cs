/*
 * Abstract contract for a text format backend: fast generic reading and writing of objects,
 * creating and reading formatting dictionaries, and asynchronous manual reading and writing of
 * ITypeConvertable objects under a PackingContext. Subclasses supply every member.
 */
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Serialization
{
    public abstract class Writer
    {
        public abstract T FastRead<T>(TextReader reader);
        public abstract void FastWrite<T>(T obj, TextWriter writer);
        public abstract IMutableFormattingDictionary CreateFormattingDictionary(string unpackedTypeName, string packedTypeName);
        public abstract string Write(IFormattingDictionary dictionary);
        public abstract IFormattingDictionary Read(TextReader reader);
        public abstract void WriteStream(IFormattingDictionary dictionary, TextWriter writer);
        public abstract ValueTask WriteManual(ITypeConvertable obj, TextWriter writer, PackingContext context);
        /// <summary>
        /// This overload takes no TextWriter and returns the written text as a string instead.
        /// </summary>
        public abstract ValueTask<string> WriteManual(ITypeConvertable obj, PackingContext context);
        public abstract ValueTask<ITypeConvertable> ReadManual(TextReader sr, PackingContext context);
    }
}
