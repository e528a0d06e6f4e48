/*
 * Two session failure levels, InactiveSitting (0) and InvalidSitting (1).
 */
namespace ElbeRix.Flow.Client
{
	public enum SessionExceptionLevel
	{
		InactiveSitting,
		InvalidSitting
	}
}
