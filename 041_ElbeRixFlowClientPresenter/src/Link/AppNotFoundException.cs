/*
 * An exception that carries only a message, for when an app cannot be found.
 */
namespace ElbeRix.Flow.Client.Presenter.Link;

public class AppNotFoundException(string errorMessage) : Exception(errorMessage);
