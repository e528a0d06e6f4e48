/*
 * Provides the script-visible "JSON" module with four native functions. Two encode a record or a
 * table to a string through JsonTrinketConverter, and two decode such a string into a record or a
 * table of the type argument T. Register lazily builds one ModuleValue that every scope shares and
 * binds it under CodeName. Decoding passes T's ComplexContents to the converter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

using ElbeRix.Framework.Json.JsonWrappers;

using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting.Modules
{
    internal static class JsonModule
    {
        /// <summary>
        /// Created on the first Register call and reused afterwards, so all scopes see the same
        /// module instance.
        /// </summary>
        static ModuleValue SingletonJsonModule;

        public static string CodeName 
        { 
            get
            {
                return "JSON";
            }
        }

        public static void Register(IMutableScope scope)
        {
            if (SingletonJsonModule == null)
            {
                SingletonJsonModule = new ModuleValue(new JsonFunctions());
            }

            // A scope that already has a variable named "JSON" keeps it, so calling Register twice
            // on a scope adds nothing.
            if (!scope.HasVariable(CodeName))
            {
                scope.AddVariable(CodeName, SingletonJsonModule);
            }
        }

        class JsonFunctions : NativeFunctionCollection
        {
            public JsonFunctions()
            {
                // Each signature string declares the argument names read from args below: value, T
                // and data.
                Register("Encode", "<T>(value: T) => $simple", EncodeRecord);
                Register("EncodeTable", "<T>(value: *T) => $simple", EncodeTable);
                Register("Decode", "<T>(data) => $record(T)", DecodeRecord);
                Register("DecodeTable", "<T>(data) => $table(T)", DecodeTable);
            }

            ValueTask<Trinket> EncodeRecord(IReadOnlyDictionary<string, Trinket> args)
            {
                // A value that is not a RecordTrinket makes this cast throw InvalidCastException.
                // EncodeTable does the same for TableTrinket.
                var value = (RecordTrinket)args["value"];
                return Encode(value);
            }

            ValueTask<Trinket> EncodeTable(IReadOnlyDictionary<string, Trinket> args)
            {
                var value = (TableTrinket)args["value"];
                return Encode(value);
            }

            async ValueTask<Trinket> Encode(Trinket trinket)
            {
                var builder = new StringBuilder();
                using (var writer = new StringWriter(builder))
                {
                    var wrapper = Framework.Json.JsonTrinketSerializer.CreateWriterWrapper(writer);
                    var converter = new JsonTrinketConverter(null, null);
                    await converter.WriteTrinket(wrapper, trinket);
                    // Flushing before builder.ToString() puts everything written through the
                    // writer into the returned string.
                    await writer.FlushAsync();
                    return StringTrinket.Create(builder.ToString());
                }

            }

            async ValueTask<IValue> DecodeRecord(IReadOnlyDictionary<string, IValue> args)
            {
                var type = args["T"].AsType();
                // The data argument is turned into text by calling ToString on its trinket, and
                // that text is what gets parsed.
                var data = args["data"].AsTrinket().Trinket.ToString();
                using (var reader = new StringReader(data))
                {
                    var wrapper = Framework.Json.JsonTrinketSerializer.CreateReaderWrapper(reader);
                    // T's ComplexContents goes to both the converter and ReadRecordTrinket.
                    // DecodeTable differs only in calling ReadTableTrinket.
                    var converter = new JsonTrinketConverter(null, type.ComplexContents);
                    var result = await converter.ReadRecordTrinket(wrapper, type.ComplexContents);
                    return result.ToIValue();
                }
            }

            async ValueTask<IValue> DecodeTable(IReadOnlyDictionary<string, IValue> args)
            {
                var type = args["T"].AsType();
                var data = args["data"].AsTrinket().Trinket.ToString();
                using (var reader = new StringReader(data))
                {
                    var wrapper = Framework.Json.JsonTrinketSerializer.CreateReaderWrapper(reader);
                    var converter = new JsonTrinketConverter(null, type.ComplexContents);
                    var result = await converter.ReadTableTrinket(wrapper, type.ComplexContents);
                    return result.ToIValue();
                }
            }
        }
    }
}
