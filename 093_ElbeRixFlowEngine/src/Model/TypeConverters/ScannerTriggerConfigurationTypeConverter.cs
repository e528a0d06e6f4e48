/*
 * Converts a ScannerTriggerConfiguration, which carries no stored fields: ToJson writes only the
 * version tag, and FromJson checks that tag and returns a new configuration.
 */
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class ScannerTriggerConfigurationTypeConverter : IJsonTypeConverter
    {
        #region Private Constants

        private const int VERSION = 1;

        #endregion

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // Every configuration read here is a fresh default instance, since the JSON holds
            // nothing beyond the tag.
            return new ValueTask<ITypeConvertable>(new ScannerTriggerConfiguration());
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            ScannerTriggerConfiguration config = (ScannerTriggerConfiguration)canBeParsed;

            writer.WriteVersionTag(VERSION);

            return new ValueTask();
        }
    }
}
