/*
 * Stores a name together with a trinket of any concrete type. Writing puts the name first, then a
 * type field for the trinket's runtime type, then lets the converter resolved for that type write
 * the trinket's contents into the same object. Reading follows the same order and resolves the
 * inner converter from the type tag.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class NamedTrinketTypeConverter : IJsonTypeConverter
    {
        private const string VALUE_PROPERTY_NAME = "name";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var name = reader.ReadStringProperty(VALUE_PROPERTY_NAME);
            // The type field has to be read after the name, matching the order ToJson writes them.
            var typeTag = reader.ReadTypeField();
            var typeConverter = context.TypeConverterResolver.ResolveTypeConverter(typeTag);
            // Whatever the resolved converter returns is cast to Trinket, so it throws if a
            // different type comes back.
            var trinket = (Trinket)await typeConverter.FromJson(reader, context);
            return new NamedTrinket(name, trinket);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var namedTrinket = (NamedTrinket)canBeParsed;
            writer.WriteStringProperty(VALUE_PROPERTY_NAME, namedTrinket.Name);
            // Both the converter and the type field come from the runtime type, so a subclass is
            // stored under its own type.
            var typeConverter = context.TypeConverterResolver.ResolveTypeConverter(namedTrinket.Trinket.GetType());
            writer.WriteTypeField(namedTrinket.Trinket.GetType(), context);
            await typeConverter.ToJson(namedTrinket.Trinket, writer, context);
        }
    }
}
