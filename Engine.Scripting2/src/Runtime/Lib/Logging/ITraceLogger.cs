namespace Engine.Scripting2.Runtime.Lib.Logging;

/// <summary>
/// Receives the trace of one named script; hosts hand it out per script name.
/// </summary>
public interface ITraceLogger;
