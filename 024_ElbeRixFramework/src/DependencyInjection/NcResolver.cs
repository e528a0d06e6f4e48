using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Framework.DependencyInjection
{
	/// <summary>
	/// Shortcut for the loggers, with silent defaults so logging works before anything is
	/// registered.
	/// </summary>
	public class NcResolver
	{
		public static INcLogger Logger
		{
			get
			{
				var loggerInstance = NcDependencyResolver.Instance.Resolve<INcLogger, NcLoggerEmpty>();
				return loggerInstance;
			}
		}

		public static INcDiagnosticLogger DiagnosticLogger
		{
			get
			{
				var loggerInstance =
					NcDependencyResolver.Instance.Resolve<INcDiagnosticLogger,
						NcDiagnosticLoggerEmpty>();
				return loggerInstance;
			}
		}
	}
}
