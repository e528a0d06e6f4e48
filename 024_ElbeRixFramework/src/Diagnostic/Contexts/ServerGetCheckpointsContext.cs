/*
 * Context routed to a single shared dedicated file with three-day retention.
 */
namespace ElbeRix.Framework.Diagnostic.Contexts
{
	public class ServerGetCheckpointsContext : DiagnosticContext, IDedicatedStorageContext
	{
		public string GetDedicatedStorageName()
		{
			return "GetCheckpointsContext.txt";
		}

		public int GetNumberOfDaysAfterWhichDeleteOldFiles()
		{
			return 3;
		}
	}
}
