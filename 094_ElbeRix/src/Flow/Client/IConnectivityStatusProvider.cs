/*
 * Reports whether the client is online, whether its link is metered, and whether it should update
 * automatically.
 */
namespace ElbeRix.Flow.Client
{
	public interface IConnectivityStatusProvider
	{
		bool IsOnline();
		bool IsMetered();
		bool ShouldUpdateAutomatically();
	}
}
