/*
 * Converts a flow server contact to and from JSON by storing only its server info under a version
 * tag. Reading rebuilds the contact from that info and the packing context.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Client.TypeConverters
{
    public class FlowServerContactTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string SERVER_INFO_NAME = "s";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            // The server info is read through the packing context, so its own converter handles
            // the nested object.
            var serverAddress = reader.ReadSerializedObject<SharedServerInfo>(SERVER_INFO_NAME, context);
            // Besides the server info, the rebuilt contact is also given the packing context
            // itself.
            var obj = new FlowServerContact(serverAddress, context);
            return new ValueTask<ITypeConvertable>(obj);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var obj = (FlowServerContact)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteSerializedObject(SERVER_INFO_NAME, obj.ServerInfo, context);
            return new ValueTask();
        }
    }
}
