/*
 * Returns the shared walk logger only while the performance measurement preference is on, and null
 * otherwise. The preference is read on each call, so toggling it takes effect immediately.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
	public class WalkLoggerService : IWalkLoggerService
	{
		private readonly IPreferences _preferences;
		private readonly IWalkLogger _logger;

		public WalkLoggerService(IPreferences preferences, IWalkLogger logger)
		{
			_preferences = preferences;
			_logger = logger;
		}
		
		public IWalkLogger? GetLoggerOrNull()
		{
			if (!_preferences.PerformanceMeasurementMode)
			{
				return null;
			}
			return _logger;
		}
	}
}
