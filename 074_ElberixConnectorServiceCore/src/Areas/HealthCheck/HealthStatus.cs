/*
 * Orders health states by number: Unhealthy is zero and the default, Healthy is highest.
 */
namespace Elberix.Connector.Service.Core.Areas.HealthCheck
{
	public enum HealthStatus
	{
		Unhealthy = 0,
		Degraded = 1,
		Healthy = 2 
	}
}
