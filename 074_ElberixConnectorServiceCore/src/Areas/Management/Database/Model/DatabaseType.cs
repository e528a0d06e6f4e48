/*
 * Names the three database engines handled; SqlServer is the zero default.
 */
namespace Elberix.Connector.Service.Core.Areas.Management.Database.Model
{
	public enum DatabaseType
	{
		SqlServer = 0,
		Postgres = 1,
		Sqlite = 2
	}
}
