/*
 * Picks the current or an external database; Current is the zero default.
 */
namespace Elberix.Connector.Service.Core.Areas.Management.Database.Model
{
	public enum DatabaseStrategyType
	{
		Current = 0,
		External = 1
	}
}
