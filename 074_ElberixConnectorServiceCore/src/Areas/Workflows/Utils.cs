/*
 * Static helpers that turn a trinket space into a JSON string and a JSON string back into a
 * trinket dictionary. Each helper builds a JsonTrinketEngineConverter2 from the given treasurer
 * and the optional expected type contents, which shapes how nulls and empty tables are read.
 * Errors are printed to the console and then rethrown.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Json.JsonWrappers;
using ITrinketSpace = ElbeRix.Flow.Engine.Runtime.ITrinketSpace;

namespace Elberix.Connector.Service.Core.Areas.Workflows
{
    public class Utils
    {
        public static async Task<string> TransformTrinketSpaceToJson(ITrinketSpace trinketSpace, ITreasurer treasurer, IComplexContents complexContents = null)
        {
            try
            {
                var converter = new JsonTrinketEngineConverter2(treasurer, complexContents);
               
                var builder = new StringBuilder();
                // Output goes straight into the StringBuilder through a StringWriter, so no file
                // or stream is involved.
                var jsonWriter = new JsonWriterWrapper(new Newtonsoft.Json.JsonTextWriter(new System.IO.StringWriter(builder)));
                // WriteJson blocks on its async writes internally, so this method finishes its
                // work synchronously despite being async.
                converter.WriteJson(jsonWriter, trinketSpace);

                return builder.ToString();
            
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        public static TrinketDictionary TransformToTrinketDictionary(string json, ITreasurer treasurer,IComplexContents complexContents = null)
        {
            try
            {
                var converter = new JsonTrinketEngineConverter2(treasurer, complexContents);
                // The serializer is given the converter configured with the treasurer and contents
                // above.
                var serializer = new JsonTrinketSerializer(converter);
                return serializer.Deserialize<TrinketDictionary>(new System.IO.StringReader(json));

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
