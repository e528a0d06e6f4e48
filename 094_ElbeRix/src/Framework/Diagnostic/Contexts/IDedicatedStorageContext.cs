/*
 * Names a dedicated storage target and gives the number of days after which its old files are
 * deleted.
 */
namespace ElbeRix.Framework.Diagnostic.Contexts
{
	public interface IDedicatedStorageContext
	{
		string GetDedicatedStorageName();
		int GetNumberOfDaysAfterWhichDeleteOldFiles();
	}
}
