/*
 * Wraps another ILogger so that each entry is logged again together with the current request
 * context. BeginScope and IsEnabled pass straight through. Log formats the message first, then
 * sends it through the extension call that matches the level and takes the IRequestContext.
 */
using System;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Logging;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

public class ContextLogger : ILogger
{
  private readonly ILogger                          actualLogger;
  private readonly IRequestContext requestContext;

  public ContextLogger(ILogger actualLogger, IRequestContext requestContext)
  {
    this.actualLogger   = actualLogger;
    this.requestContext = requestContext;
  }

  public IDisposable BeginScope<TState>(TState state)
  {
    return actualLogger.BeginScope(state);
  }

  public bool IsEnabled(LogLevel logLevel)
  {
    return actualLogger.IsEnabled(logLevel);
  }

  public void Log<TState>(LogLevel    logLevel,    EventId eventId, TState state, Exception exception,
    Func<TState, Exception, string> formatter)
  {
    // The event id is not passed on. The exception goes to the inner logger as its own argument
    // only at Critical; at the other levels it appears only as far as formatter renders it.
    switch (logLevel)
    {
      case LogLevel.Trace:
        actualLogger.LogTrace(  requestContext, formatter(state, exception));
        break;
      case LogLevel.Debug:
        actualLogger.LogDebug(  requestContext, formatter(state, exception));
        break;
      case LogLevel.Information:
        actualLogger.LogInformation(  requestContext, formatter(state, exception));
        break;
      case LogLevel.Warning:
        actualLogger.LogWarning(  requestContext, formatter(state, exception));
        break;
      case LogLevel.Error:
        actualLogger.LogError(  requestContext, formatter(state, exception));
        break;
      case LogLevel.Critical:
        actualLogger.LogCritical(  exception, requestContext, formatter(state, exception));
        break;
      // Values outside the defined enum throw, while None has its own case and writes nothing.
      default:
        throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null);
      case LogLevel.None:
        break;
    }
  }
}
