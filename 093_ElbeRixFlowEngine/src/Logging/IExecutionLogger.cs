namespace ElbeRix.Flow.Engine.Logging;

/// <summary>
/// The central contract for all logging routing within an execution.
/// </summary>
public interface IExecutionLogger
{
	/// <summary>
	/// Logs a message as a step log.
	/// This method should never include any sensitive/confidential data.
	/// </summary>
	/// <param name="message">message that will be logged.</param>
	/// <param name="messageType">Type of this message. Each application should use some consistent value to mark these.</param>
	void LogStep(string message, string messageType);
	/// <summary>
	/// Takes a delegate rather than a message so the message is built only when needed.
	/// </summary>
	ValueTask LogUser(Func<ValueTask<(string Message, string MessageType)>> logFunc);
	void LogUser(DateTimeOffset time, string message, string messageType);
	void LogHttp(DateTimeOffset time, string message, string messageType);
	/// <summary>
	/// Deferred form of LogHttp; the delegate also supplies the timestamp.
	/// </summary>
	ValueTask LogHttp(Func<ValueTask<(DateTimeOffset Time, string Message, string MessageType)>> logFunc);
	void LogHttpError(string message, string messageType);

	/// <returns>A snapshot of all stored logs</returns>
	IReadOnlyList<Log> GetLogs();
	/// <summary>
	/// Removes stored logs; snapshots already returned by GetLogs are unaffected.
	/// </summary>
	void ClearLogs();
}

public enum LogType
{
	User,
	Http,
	Step,
	Error
}
