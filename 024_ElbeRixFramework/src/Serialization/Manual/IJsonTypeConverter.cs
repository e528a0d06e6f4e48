/*
 * Pairs ToJson, writing an ITypeConvertable through IJsonWriter, with FromJson, reading one back
 * through IJsonReader; both are asynchronous.
 */
using System.Threading.Tasks;

namespace ElbeRix.Framework.Serialization.Manual
{
    public interface IJsonTypeConverter
    {
        ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context);
        ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context);
    }
}
