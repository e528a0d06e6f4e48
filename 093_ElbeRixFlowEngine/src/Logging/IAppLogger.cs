/*
 * Extends IExecutionLogger with flags and enable or disable methods for HTTP, step and
 * user-message logging, plus a trace logger for each script name.
 */
using Engine.Scripting2.Runtime.Lib.Logging;

namespace ElbeRix.Flow.Engine.Logging;

public interface IAppLogger : IExecutionLogger
{
	bool IsLoggingHttp { get; }
	bool IsLoggingSteps { get; }
	bool IsLoggingUserMessage { get; }
	void DisableUserLogging();
	void DisableStepLogging();
	void DisableHttpLogging();
	void EnableUserLogging();
	void EnableStepLogging();
	void EnableHttpLogging();

	ITraceLogger GetTraceLogger(string scriptName);
}
