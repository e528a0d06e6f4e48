/*
 * Converts a BtleTriggerConfiguration to and from JSON as a version tag and three string
 * properties: the service UUID, the characteristic UUID and the data type name. Nothing nested is
 * read or written, so both methods finish synchronously and return completed ValueTasks.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Flow.Engine.Model.TypeConverters
{    
    public class BtleTriggerConfigurationTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string SERVICE_UUID_NAME = "s";
        private const string CHARACTERISTIC_UUID_NAME = "c";
        private const string DATA_TYPE_NAME = "d";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            // Guid.Parse accepts the default hyphenated form that Guid.ToString writes in ToJson;
            // a missing or malformed value throws instead of giving an empty Guid.
            var serviceUuid = Guid.Parse(reader.ReadStringProperty(SERVICE_UUID_NAME));
            var characteristicUuid = Guid.Parse(reader.ReadStringProperty(CHARACTERISTIC_UUID_NAME));
            // Enum.Parse turns the stored member name back into a BtleTriggerDataType and throws
            // ArgumentException for a name the enum does not define.
            var dataType = (BtleTriggerDataType) Enum.Parse(typeof(BtleTriggerDataType), reader.ReadStringProperty(DATA_TYPE_NAME));

            return new ValueTask<ITypeConvertable>(new BtleTriggerConfiguration(serviceUuid, characteristicUuid, dataType));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var configuration = (BtleTriggerConfiguration)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(SERVICE_UUID_NAME, configuration.ServiceUuid.ToString());
            writer.WriteStringProperty(CHARACTERISTIC_UUID_NAME, configuration.CharacteristicUuid.ToString());
            writer.WriteStringProperty(DATA_TYPE_NAME, configuration.DataType.ToString());

            return new ValueTask();
        }
    }    
}
