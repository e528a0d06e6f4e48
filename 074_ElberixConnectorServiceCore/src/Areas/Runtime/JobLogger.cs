/*
 * Copies each log entry into the job's Logs list after removing correlation-id and server markers
 * from the formatted text. It then forwards the unchanged call to the wrapped logger, and the
 * entry is stamped with the UTC time from the date-time service.
 */
using System;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Logging;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

public class JobLogger : ILogger
{
  public readonly  ILogger          ActualLogger;
  private readonly Job       job;
  private readonly IDateTimeService dateTimeService;

  public JobLogger(ILogger actualLogger, Job job, IDateTimeService dateTimeService)
  {
    ActualLogger      = actualLogger;
    this.job          = job;
    this.dateTimeService = dateTimeService;
  }

  public IDisposable BeginScope<TState>(TState state)
  {
     return ActualLogger.BeginScope(state);
  }

  public bool IsEnabled(LogLevel logLevel)
  {
    return ActualLogger.IsEnabled(logLevel);
  }

  public void Log<TState>(LogLevel    logLevel,    EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
  {
    // There is no IsEnabled check here, so the job list gets entries even at levels the inner
    // logger filters out.
    var originalMessage = formatter(state, exception);
    var match           = LoggingUtils.CorrelationIdMatch.Match(originalMessage);
    var correlationId   = string.Empty;
    if (match.Success)
    {
      correlationId   =  match.Value;
      // The stored id comes from CorrelationIdMatch, but the text removed is whatever
      // CorrelationIdMatchFull matches.
      originalMessage =  LoggingUtils.CorrelationIdMatchFull.Replace(originalMessage, "");
    }
    
    // This runs on text already stripped of the correlation id. When a marker does not match, its
    // field stays an empty string.
    var serverMatch           = LoggingUtils.ServerMatch.Match(originalMessage);
    var serverName   = string.Empty;
    if (serverMatch.Success) {
      serverName      =  serverMatch.Value;
      originalMessage =  LoggingUtils.ServerMatchFull.Replace(originalMessage, "");
    }
    
    job.Logs.Add(new JobLogMessage { CorrelationId = correlationId, Log = originalMessage, LogTime = this.dateTimeService.UtcNow, PartnerName = serverName});
    // The original state and formatter are passed on, so the inner logger still sees the markers
    // that were removed from the job copy.
    ActualLogger.Log(logLevel, eventId, state, exception, formatter);
  }
}
