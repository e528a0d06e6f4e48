/*
 * Accepts a time measurement for the implementation to save.
 */
namespace ElbeRix.Flow.Client
{
	using ElbeRix.Framework.Diagnostic;

	public interface IPerformanceLogger
	{
		void Save(TimeMeasurement measurement);
	}
}
