/*
 * Two preload expiration kinds: at the end of the day, or once a time has passed.
 */
namespace ElbeRix.Flow.Engine.Model;

public enum PreloadExpirationType
{
	EndOfDay,
	TimePast
}
