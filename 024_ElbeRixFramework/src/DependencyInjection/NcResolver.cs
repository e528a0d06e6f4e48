/*
 * Static shortcuts to the registered loggers, resolved afresh on each get and falling back to
 * shared no-op loggers when none is registered.
 */
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Framework.DependencyInjection
{
	public class NcResolver
	{
		public static INcLogger Logger
		{
			get
			{
				return NcDependencyResolver.Instance.Resolve<INcLogger, NcLoggerEmpty>();
			}
		}

		public static INcDiagnosticLogger DiagnosticLogger
		{
			get
			{
				return
					NcDependencyResolver.Instance.Resolve<INcDiagnosticLogger,
						NcDiagnosticLoggerEmpty>();
			}
		}
	}
}
