/*
 * ModuleProviderTypeConverter can only write a ModuleProvider: a version tag, then the type, name
 * and source. Reading throws NotSupportedException. The Id property is not written.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class ModuleProviderTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string TYPE_NAME = "t";
        private const string NAME_NAME = "n";
        private const string SOURCE_NAME = "s";
        
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            throw new NotSupportedException("From part is not used in designer");
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var moduleProvider = (ModuleProvider)canBeParsed;
            writer.WriteVersionTag(VERSION);
            // The enum is written by its member name, for example ModuleType.Phrasebook becomes
            // "Phrasebook".
            writer.WriteStringProperty(TYPE_NAME, moduleProvider.Type.ToString());
            writer.WriteStringProperty(NAME_NAME, moduleProvider.Name);
            writer.WriteStringProperty(SOURCE_NAME, moduleProvider.Source);
        }
    }
}
