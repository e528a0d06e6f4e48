/*
 * Sieve kinds: Seed (0) or Handover (1).
 */
namespace ElbeRix.Flow.Communication.DC
{
	public enum SieveType
	{
		Seed,
		Handover
	}
}
