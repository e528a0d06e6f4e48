/*
 * Converts a flow client to and from JSON as a version tag plus its server address. The client
 * context is not stored; when reading, it is taken from the packing context.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Client.TypeConverters
{
    public class FlowClientTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string SERVER_ADDRESS_NAME = "s";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Reading asserts version 1, the only version ToJson writes.
            reader.AssertVersionTag(VERSION);
            var serverAddress = reader.ReadStringProperty(SERVER_ADDRESS_NAME);

            // The FlowClientContext comes from the packing context, so it has to be placed there
            // before a client is read.
            var clientContext = context.Peek<FlowClientContext>();
            var obj = new FlowClient(serverAddress, clientContext);
            return new ValueTask<ITypeConvertable>(obj);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var obj = (FlowClient)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(SERVER_ADDRESS_NAME, obj.ServerAddress);
            return new ValueTask();
        }
    }
}
