/*
 * Serves the Writer contract in three ways. The dictionary path builds a
 * JObjectFormattingDictionary, rewrites core-library assembly names in every $type value to
 * mscorlib, and writes the tree as JSON. The fast path hands whole objects to an IFastSerializer,
 * by default DefaultFastSerializer. The manual path writes or reads one object as a JSON object
 * whose first field is its type name, with the rest produced by an IJsonTypeConverter looked up in
 * the PackingContext.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElbeRix.Framework.Json.Manual;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Framework.Json
{
    public class JsonDotNetWriter : Writer
    {
        /// <summary>
        /// Shared instance that uses the default fast serializer.
        /// </summary>
        public static JsonDotNetWriter Instance { get; } = new JsonDotNetWriter();

        public JsonDotNetWriter(IFastSerializer fastSerializer = null)
        {
            // TypeNameHandling.All makes every object and collection carry $type, which
            // NormalizeFrameworkTypes later rewrites; dictionaries created here read values back
            // with this serializer.
            objectSerializer = new JsonSerializer
            {
                TypeNameHandling = TypeNameHandling.All,
                DateParseHandling = DateParseHandling.None,
                SerializationBinder = new DotFrameworkToNetCompatibleSerializationBinder(),
                MaxDepth = 32767
            };
            this.fastSerializer = fastSerializer ?? new DefaultFastSerializer();
        }

        private readonly JsonSerializer objectSerializer;
        private readonly IFastSerializer fastSerializer;

        public override IMutableFormattingDictionary CreateFormattingDictionary(string unpackedTypeName, string packedTypeName)
        {
            return new JObjectFormattingDictionary(
                new JObject(
                    new JProperty("$unpackedType", unpackedTypeName),
                    new JProperty("$packedType", packedTypeName)
                    ),
                    objectSerializer);
        }

        public override string Write(IFormattingDictionary dictionary)
        {
            JObjectFormattingDictionary wrappedDictionary = (JObjectFormattingDictionary)dictionary;
            // The JObject is changed in place, so the dictionary keeps the rewritten names after
            // writing.
            NormalizeFrameworkTypes(wrappedDictionary.JObject);
            return wrappedDictionary.JObject.ToString();
        }

        public override void WriteStream(IFormattingDictionary dictionary, TextWriter writer)
        {
            JObjectFormattingDictionary wrappedDictionary = (JObjectFormattingDictionary)dictionary;
            NormalizeFrameworkTypes(wrappedDictionary.JObject);
            using (JsonTextWriter jsonWriter = new JsonTextWriter(writer))
            {
                wrappedDictionary.JObject.WriteTo(jsonWriter);
            }
        }

        public override IFormattingDictionary Read(TextReader textReader)
        {
            using (JsonTextReader reader = new JsonTextReader(textReader))
            {
                // Date-like strings stay strings, matching the serializer's
                // DateParseHandling.None.
                reader.DateParseHandling = DateParseHandling.None;

                return new JObjectFormattingDictionary(JObject.Load(reader), objectSerializer);
            }
        }

        private void NormalizeFrameworkTypes(JObject root)
        {
            // The $type properties are collected into an array first, so their values are replaced
            // only after the walk over Descendants has finished.
            JProperty[] typeFields = root.Descendants().OfType<JProperty>().Where(p => p.Name == "$type").ToArray();
            // Matches a space, "System." and the characters that follow up to a quote, '(', ')' or
            // ']'. For example, "List`1[[System.Int32, System.Private.CoreLib]],
            // System.Private.CoreLib" becomes "List`1[[System.Int32, mscorlib]], mscorlib", while
            // System.Int32 is kept because no space precedes it.
            Regex regex = new Regex(@"(?!,) System\.([^(\""\])]*)");
            foreach (JProperty itemTypeField in typeFields)
            {
                var value = (string) itemTypeField.Value;
                value = regex.Replace(value, " mscorlib");
                itemTypeField.Value.Replace(new JValue(value));
            }
        }

        public override T FastRead<T>(TextReader reader)
        {
            // The fast serializer returns object, so a result that is not assignable to T throws
            // InvalidCastException here.
            return (T)fastSerializer.Deserialize(reader, typeof(T));
        }

        public override void FastWrite<T>(T obj, TextWriter writer)
        {
            fastSerializer.Serialize(writer, obj);
        }


        #region Manualne

        public override async ValueTask<string> WriteManual(ITypeConvertable obj, PackingContext context)
        {
            using StringWriter sw = new StringWriter();
            // The text comes from the stream overload writing into a StringWriter.
            await WriteManual(obj, sw, context);
            return sw.ToString();
        }

        public override async ValueTask WriteManual(ITypeConvertable obj, TextWriter writer, PackingContext context)
        {
            using JsonTextWriter jsonWriter = new JsonTextWriter(writer);
            PackedJsonWriter jsonWriterWrapper = new PackedJsonWriter(jsonWriter, writer);
            Type type = obj.GetType();
            // The converter is looked up by the runtime type.
            IJsonTypeConverter jsonFormatter = context.TypeConverterResolver.ResolveTypeConverter(type);

            jsonWriterWrapper.WriteStartObject();
            // The type field is written before the converter's fields, which is the order
            // ReadManual expects.
            jsonWriterWrapper.WriteTypeField(type, context);

            await jsonFormatter.ToJson(obj, jsonWriterWrapper, context);

            jsonWriterWrapper.WriteEndObject();
        }

        public override async ValueTask<ITypeConvertable?> ReadManual(TextReader sr, PackingContext manualSerializationContext)
        {
            using JsonTextReader jsonReader = new JsonTextReader(sr);
            PackedJsonReader jsonReaderWrapper = new PackedJsonReader(jsonReader);

            if (!jsonReaderWrapper.Read())
                throw new ProgrammerSanityException("Invalid JSON format");
            if (jsonReaderWrapper.TokenType != Json.JsonWrappers.JsonTokenWrapper.StartObject)
                throw new ProgrammerSanityException("Expected JSON to start with object");
            // The type name read here picks the converter, so it must be the first field after the
            // opening brace.
            string typeName = jsonReaderWrapper.ReadTypeField();

            IJsonTypeConverter jsonConverter = manualSerializationContext.TypeConverterResolver.ResolveTypeConverter(typeName);


            var value = await jsonConverter.FromJson(jsonReaderWrapper, manualSerializationContext);
            // After the converter has read its fields, the next token must close the object opened
            // at the start.
            if (!jsonReaderWrapper.Read())
                throw new ProgrammerSanityException("Invalid JSON format");
            if (jsonReaderWrapper.TokenType != Json.JsonWrappers.JsonTokenWrapper.EndObject)
                throw new ProgrammerSanityException("Expected JSON to end with object");
            return value;
        }
        #endregion
    }
}
