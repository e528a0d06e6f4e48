/*
 * Adds a JSON module to a script scope, with functions that turn records and tables into JSON text
 * and back. Encoding works on trinkets: a record is converted to a TrinketDictionary, and a table
 * is read into record trinkets and then into dictionaries before serializing. Decoding takes the
 * generic type argument T and hands its complex contents to the converter, so the JSON is read
 * against T's members. Decoded tables are rebuilt in memory with T's member names as their
 * columns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.Variables.Serialization;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;

namespace ElbeRix.Flow.Engine.Scripting.Modules
{
    internal static class JsonModule
    {
        public static string CodeName { get { return "JSON"; }}

        public static void Register(IMutableScope scope)
        {
            // An existing variable named JSON is left untouched, so calling Register again does
            // nothing.
            if (!scope.HasVariable(JsonModule.CodeName))
                scope.AddVariable(JsonModule.CodeName, new ModuleValue(new JsonFunctions()));
        }

        private class JsonFunctions : NativeFunctionCollection
        {
            public JsonFunctions()
            {
                // Each entry pairs a name with a signature string. The return forms use the same
                // placeholder names that ParsedFunctionSignature binds, and *T marks a table of T,
                // matching the TableTrinket cast in EncodeTable.
                Register("Encode", "<T>(value: T) => $simple", EncodeRecord);
                Register("EncodeTable", "<T>(value: *T) => $simple", EncodeTable);
                Register("Decode", "<T>(data) => $record(T)", DecodeRecord);
                Register("DecodeTable", "<T>(data) => $table(T)", DecodeTable);
            }

            private ElbeRix.Flow.Engine.Runtime.Data.Trinket EncodeRecord(IDictionary<string, ElbeRix.Flow.Engine.Runtime.Data.Trinket> args)
            {
                var processor = new JsonTrinketSerializer(new JsonTrinketEngineConverter());
                var json = new StringBuilder();
                var sw = new StringWriter(json);
                // serializing a record trinket, so first convert to TrinketDictionary
                var record = (RecordTrinket)args["value"];
                processor.Serialize(record.ToTrinketDictionary(), sw);
                return new StringTrinket(sw.ToString());
            }

            private ElbeRix.Flow.Engine.Runtime.Data.Trinket EncodeTable(IDictionary<string, ElbeRix.Flow.Engine.Runtime.Data.Trinket> args)
            {
                var processor = new JsonTrinketSerializer(new JsonTrinketEngineConverter());
                var json = new StringBuilder();
                var sw = new StringWriter(json);
                // serializing a table trinket, so first convert to enumerable record trinkets
                var table = (TableTrinket)args["value"];
                // Serialization happens inside the using block, so the records are written before
                // the reader is disposed.
                using (var reader = table.GetReader())
                {
                    var records = reader.ToRecordTrinkets(table.FieldNames);
                    processor.Serialize(records.Select(r => r.ToTrinketDictionary()), sw);
                    return new StringTrinket(sw.ToString());
                }
            }

            private IValue DecodeRecord(IDictionary<string, IValue> args)
            {
                // The generic type comes in as an argument named T beside data, and its
                // ComplexContents steer how the converter reads the JSON.
                var type = args["T"].AsType();
                var json = args["data"].AsTrinket().Trinket.ToString();
                var processor = new JsonTrinketSerializer(new JsonTrinketEngineConverter(null, type.ComplexContents));
                // A record decodes from one dictionary, while DecodeTable below reads a list of
                // dictionaries, one for each row.
                var d = processor.Deserialize<TrinketDictionary>(new StringReader(json));
                return new RecordTrinket(d).ToIValue();
            }

            private IValue DecodeTable(IDictionary<string, IValue> args)
            {
                var type = args["T"].AsType();
                var json = args["data"].AsTrinket().Trinket.ToString();
                var processor = new JsonTrinketSerializer(new JsonTrinketEngineConverter(null, type.ComplexContents));
                var d = processor.Deserialize<List<TrinketDictionary>>(new StringReader(json));
                var rSeq = d.Select((TrinketDictionary item) => new RecordTrinket(item));
                // Column names and their order come from T's members, not from the keys present in
                // the JSON.
                var reader = new RecordTrinketEnumerableReader(rSeq, type.ComplexContents.Members.Keys);
                var table = new TableTrinket(MemoryTableTrinketDataProvider.FromReader(reader, type.ComplexContents.Members.Keys));
                return table.ToIValue();
            }
        }
    }
}
