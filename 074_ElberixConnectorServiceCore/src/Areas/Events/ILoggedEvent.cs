namespace Elberix.Connector.Service.Core.Areas.Events;

/// <summary>
/// Allows for the dynamic assignment of a logger instance to an event. Currently used
/// together with Worker topics.
/// </summary>
public interface ILoggedEvent
{
	/// <summary>
	/// Settable so a logger can be attached after the event is created rather than passed to its
	/// constructor.
	/// </summary>
	Microsoft.Extensions.Logging.ILogger Logger { get; set; }
}
