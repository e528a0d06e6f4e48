/*
 * Writes no properties for the nil record, and reading always returns the shared
 * NilRecordTrinket.Instance rather than a new object.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class NilRecordTrinketTypeConverter : IJsonTypeConverter
    {
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            return new ValueTask<ITypeConvertable>(NilRecordTrinket.Instance);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            return default(ValueTask);
        }
    }
}
