/*
 * Stores a treasure as its identity string under "identity" and rebuilds it through Guid.Parse and
 * TreasureId.
 */
using Client.Glossary;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class TreasureTypeConverter : IJsonTypeConverter
    {
        private const string IDENTITY_PROPERTY_NAME = "identity";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Guid.Parse throws if the stored text isn't in a GUID format.
            return new ValueTask<ITypeConvertable>(new Treasure(new TreasureId(Guid.Parse(reader.ReadStringProperty(IDENTITY_PROPERTY_NAME)))));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var treasure = (Treasure)canBeParsed;
            // The text from Identity.ToString has to be something Guid.Parse accepts, or reading
            // it back fails.
            writer.WriteStringProperty(IDENTITY_PROPERTY_NAME, treasure.Identity.ToString());
            return default(ValueTask);
        }
    }
}
