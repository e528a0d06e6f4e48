/*
 * Hands JSON reading and writing of a flow session to FlowSession itself. Its version and property
 * names are exposed as public static values.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Client.TypeConverters
{
    public class FlowSessionTypeConverter : IJsonTypeConverter
    {
        public static int VERSION => 2;

        public static string FLOW_SESSION_NAME => "f";
        public static string ACTIVE_THEME_NAME => "a";
        public static string EXTERNAL_CREDENTIALS_NAME => "e";
        public static string OPEN_ID_AUTHENTICATIONS_NAME => "oa";
        public static string OPEN_ID_CONFIGURATIONS_NAME => "oc";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Reading is synchronous: FlowSession.ReadFromJson builds the session, which is
            // wrapped in a completed ValueTask.
            return new ValueTask<ITypeConvertable>(FlowSession.ReadFromJson(reader, context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            ((FlowSession)canBeParsed).WriteToJson(writer, context);
            // Writing has already finished inside WriteToJson when this completed ValueTask is
            // returned.
            return new ValueTask();
        }
    }
}
