/*
 * Converts a RuntimeSession to and from JSON by writing or checking a version tag and delegating
 * the body to the session's own WriteToJson and Create.
 */
using ElbeRix.Flow.Client.Runtime.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.TypeConverters
{
	public class RuntimeSessionTypeConverter : IJsonTypeConverter
	{
		/// <summary>
		/// FromJson checks the stored tag against this value before any session data is read.
		/// </summary>
		internal static int VERSION => 1;
		internal static string MENU_CONFIGURATIONS_NAME => "m";
		internal static string IS_REGISTERED_FOR_PUSH_NOTIFICATIONS_NAME => "i";
		internal static string QUEUE_NAME => "q";
		internal static string JOBS_NAME => "j";
		internal static string SUITCASES_NAME => "s";
		internal static string SEEDS_NAME => "se";
		internal static string EXECUTIONS_NAME => "e";

		public async ValueTask<ITypeConvertable> FromJson( IJsonReader reader, PackingContext context )
		{
			reader.AssertVersionTag( VERSION );

			return await RuntimeSession.Create( reader, context );
		}

		public async ValueTask ToJson( ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context )
		{
			// Any object other than a RuntimeSession makes this cast throw InvalidCastException.
			var runtimeSession = (RuntimeSession)canBeParsed;

			writer.WriteVersionTag( VERSION );
			await runtimeSession.WriteToJson( writer, context );
		}
	}
}
