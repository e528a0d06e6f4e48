/*
 * Converts a ConnectorTaskCollection to and from JSON as a version tag followed by one dictionary
 * of ConnectorTask entries under the key "d". On read the collection is built directly from the
 * dictionary that comes back; on write the keys and values of ConnectorTasks are passed to the
 * writer as two separate sequences.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class ConnectorTaskCollectionTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string CONNECTOR_TASKS_NAME = "d";
        

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {            
            reader.AssertVersionTag(VERSION);
           
            // Each value is a ConnectorTask, the type that ConnectorTaskTypeConverter handles.
            var connectorTasks = await reader.ReadKnownDictionary<ConnectorTask>(CONNECTOR_TASKS_NAME, context);            

            return new ConnectorTaskCollection(connectorTasks);            
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {            
            var connectorTaskCollection = (ConnectorTaskCollection) canBeParsed; 
            writer.WriteVersionTag(VERSION);                        
            
            await writer.WriteKnownDictionary<ConnectorTask>(CONNECTOR_TASKS_NAME, connectorTaskCollection.ConnectorTasks.Keys, connectorTaskCollection.ConnectorTasks.Values, context);            
        }
    }
}
