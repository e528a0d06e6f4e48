/*
 * Receives finished TimeMeasurement records through one Save call.
 */
using ElbeRix.Framework.Diagnostic;
namespace ElbeRix.Flow.Client {
	public interface IPerformanceLogger {
		void Save(TimeMeasurement measurement);
	}
}
