/*
 * Immutable log entry holding a timestamp, message text, message type and log type.
 */
namespace ElbeRix.Flow.Engine.Logging;
public record Log( DateTimeOffset Time, string Message, string MessageType, LogType Type);
