/*
 * Sieve kinds Seed and Handover; Seed is the zero value, so it is the default.
 */
namespace Elberix.Flow.Communication.DC
{
    public enum SieveType
    {
        Seed,
        Handover
    }
}
