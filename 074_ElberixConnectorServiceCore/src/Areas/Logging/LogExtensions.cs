/*
 * Extension methods that prefix each message with a correlation id and partner name, as
 * "$correlationId<id>$partner<name>", before handing it to the standard ILogger.Log call with the
 * caller's arguments. The overloads, grouped by level, only differ in where they take the
 * correlation id and partner name from: an execution or request context, a partner, a plain name,
 * or nothing. They all delegate to one of the two Log methods at the end, one of which also
 * carries an exception. The live and notepad loggers cut these markers back out with the
 * LoggingUtils patterns.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using System;

namespace Elberix.Connector.Service.Core.Areas.Logging;

/// <summary>
/// Support logger that writes name of partner and name of correlationId before every log message
/// </summary>
public static class LogExtensions
{
    #region Debug

    /// <summary>
    /// Debug log
    /// </summary>
    public static void LogDebug<T>(this ILogger logger, IExecutionContext<T> context, string message, params object[] args)
        where T : ConnectorConfigurationBase
    {
        // Accepts any execution context whose configuration derives from
        // ConnectorConfigurationBase. context.Partner must be non-null, or reading Name throws
        // before anything is logged.
        Log(logger, LogLevel.Debug, context.CorrelationId, context.Partner.Name, message, args);
    }

    /// <summary>
    /// Debug log
    /// </summary>
    public static void LogDebug(this ILogger logger, Guid correlationId, IPartner partner, string message,
        params object[] args)
    {
        // Only partner.Name reaches the log, and partner itself must be non-null.
        Log(logger, LogLevel.Debug, correlationId, partner.Name, message, args);
    }

    /// <summary>
    /// Debug log
    /// </summary>
    public static void LogDebug(this ILogger logger, Guid correlationId, string message, params object[] args)
    {
        // Without a partner the marker is left empty, giving "$partner<>", which the parsing
        // loggers turn into an empty partner name.
        Log(logger, LogLevel.Debug, correlationId, "", message, args);
    }

    /// <summary>
    /// Debug log
    /// </summary>
    public static void LogDebug(this ILogger logger, Guid correlationId, string partnerName, string message,
        params object[] args)
    {
        // partnerName is written as given; Log turns a null value into an empty marker.
        Log(logger, LogLevel.Debug, correlationId, partnerName, message, args);
    }
    
    /// <summary>
    /// Debug log
    /// </summary>
    public static void LogDebug(this ILogger logger, IRequestContext context, string message,
        params object[] args)
    {
        // Takes the correlation id and partner from a request context; as with execution contexts,
        // Partner must be non-null.
        Log(logger, LogLevel.Debug, context.CorrelationId, context.Partner.Name, message, args);
    }
    
    #endregion

    #region Trace

    /// <summary>
    /// Verbose log
    /// </summary>
    public static void LogTrace<T>(this ILogger logger, IExecutionContext<T> context, string message, params object[] args)
        where T : ConnectorConfigurationBase
    {
        // The Trace overloads mirror the Debug ones one for one and differ only in the level
        // passed to Log.
        Log(logger, LogLevel.Trace, context.CorrelationId, context.Partner.Name, message, args);
    }

    /// <summary>
    /// Verbose log
    /// </summary>
    public static void LogTrace(this ILogger logger, Guid correlationId, IPartner partner, string message,
        params object[] args)
    {
        Log(logger, LogLevel.Trace, correlationId, partner.Name, message, args);
    }

    /// <summary>
    /// Verbose log
    /// </summary>
    public static void LogTrace(this ILogger logger, Guid correlationId, string message, params object[] args)
    {
        // Even without a partner, both markers are written, so the parsers always find the partner
        // marker after the correlation one.
        Log(logger, LogLevel.Trace, correlationId, "", message, args);
    }

    /// <summary>
    /// Verbose log
    /// </summary>
    public static void LogTrace(this ILogger logger, Guid correlationId, string server, string message,
        params object[] args)
    {
        // Here the partner slot is named server, but whatever is passed still lands in the partner
        // marker and is reported as the partner name.
        Log(logger, LogLevel.Trace, correlationId, server, message, args);
    }
    
    /// <summary>
    /// Verbose log
    /// </summary>
    public static void LogTrace(this ILogger logger, IRequestContext context, string message,
        params object[] args)
    {
        Log(logger, LogLevel.Trace, context.CorrelationId, context.Partner.Name, message, args);
    }
    #endregion

    #region Information

    /// <summary>
    /// Information log
    /// </summary>
    public static void LogInformation<T>(this ILogger logger, IExecutionContext<T> context, string message,
        params object[] args)
        where T : ConnectorConfigurationBase
    {
        // Information entries go through the same prefixing; whether they are emitted depends on
        // logger.IsEnabled for this level.
        Log(logger, LogLevel.Information, context.CorrelationId, context.Partner.Name, message, args);
    }

    /// <summary>
    /// Information log
    /// </summary>
    public static void LogInformation(this ILogger logger, Guid correlationId, IPartner partner, string message, params object[] args)
    {
        Log(logger, LogLevel.Information, correlationId, partner.Name, message, args);
    }

    /// <summary>
    /// Information log
    /// </summary>
    public static void LogInformation(this ILogger logger, Guid correlationId, string message, params object[] args)
    {
        Log(logger, LogLevel.Information, correlationId, "", message, args);
    }

    /// <summary>
    /// Information log
    /// </summary>
    public static void LogInformation(this ILogger logger, Guid correlationId, string server, string message,
        params object[] args)
    {
        Log(logger, LogLevel.Information, correlationId, server, message, args);
    }
    
    /// <summary>
    /// Information log
    /// </summary>
    public static void LogInformation(this ILogger logger, IRequestContext context, string message, params object[] args)
    {
        Log(logger, LogLevel.Information, context.CorrelationId, context.Partner.Name, message, args);
    }
    #endregion

    #region Warning
    /// <summary>
    /// Warning log
    /// </summary>
    public static void LogWarning<T>(this ILogger logger, IExecutionContext<T> context, string message, params object[] args)
        where T : ConnectorConfigurationBase
    {
        Log(logger, LogLevel.Warning, context.CorrelationId, context.Partner.Name, message, args);
    }

    /// <summary>
    /// Warning log
    /// </summary>
    public static void LogWarning(this ILogger logger, Guid correlationId, IPartner partner, string message,
        params object[] args)
    {
        Log(logger, LogLevel.Warning, correlationId, partner.Name, message, args);
    }

    /// <summary>
    /// Warning log
    /// </summary>
    public static void LogWarning(this ILogger logger, Guid correlationId, string message, params object[] args)
    {
        Log(logger, LogLevel.Warning, correlationId, "", message, args);
    }

    /// <summary>
    /// Warning log
    /// </summary>
    public static void LogWarning(this ILogger logger, Guid correlationId, string server, string message,
        params object[] args)
    {
        Log(logger, LogLevel.Warning, correlationId, server, message, args);
    }
    
    /// <summary>
    /// Warning log
    /// </summary>
    public static void LogWarning(this ILogger logger, IRequestContext context, string message,
        params object[] args)
    {
        Log(logger, LogLevel.Warning, context.CorrelationId, context.Partner.Name, message, args);
    }
    #endregion

    #region Error

    /// <summary>
    /// Error log
    /// </summary>
    public static void LogError<T>(this ILogger logger, IExecutionContext<T> context, string message, params object[] args)
        where T : ConnectorConfigurationBase
    {
        // Error has more overloads than the other levels: besides the plain forms, three take an
        // exception and go through the exception-aware Log.
        Log(logger, LogLevel.Error, context.CorrelationId, context.Partner.Name, message, args);
    }

    /// <summary>
    /// Error log
    /// </summary>
    public static void LogError(this ILogger logger, Exception eventId, Guid correlationId, IPartner partner, string message,
        params object[] args)
    {
        // The exception argument is passed on together with the message.
        Log(logger, LogLevel.Error, eventId, correlationId, partner.Name, message, args);
    }
    
    /// <summary>
    /// Error log
    /// </summary>
    public static void LogError(this ILogger logger, Exception eventId, IRequestContext requestContext, string message,
        params object[] args)
    {
        // The exception argument is passed on together with the message.
        Log(logger, LogLevel.Error, eventId, requestContext.CorrelationId, requestContext.Partner.Name, message, args);
    }

    /// <summary>
    /// Error log
    /// </summary>
    public static void LogError(this ILogger logger, Guid correlationId, string message, params object[] args)
    {
        Log(logger, LogLevel.Error, correlationId, "", message, args);
    }

    /// <summary>
    /// Error log
    /// </summary>
    public static void LogError(this ILogger logger, Guid correlationId, string server, string message,
        params object[] args)
    {
        // Server name but no exception; the exception-taking variant below expects the exception
        // right after the logger.
        Log(logger, LogLevel.Error, correlationId, server, message, args);
    }

    /// <summary>
    /// Error log
    /// </summary>
    public static void LogError(this ILogger logger, Exception ex, Guid correlationId, string server, string message,
        params object[] args)
    {
        // ex goes through the exception-aware Log, so sinks receive the exception object alongside
        // the prefixed text.
        Log(logger, LogLevel.Error, ex, correlationId, server, message, args);
    }

    /// <summary>
    /// Error log
    /// </summary>
    public static void LogError(this ILogger logger, Guid correlationId, IPartner partner, string message,
        params object[] args)
    {
        // Same as the exception-taking IPartner overload above, without the exception.
        Log(logger, LogLevel.Error, correlationId, partner.Name, message, args);
    }
    
    /// <summary>
    /// Error log
    /// </summary>
    public static void LogError(this ILogger logger, IRequestContext requestContext, string message,
        params object[] args)
    {
        Log(logger, LogLevel.Error, requestContext.CorrelationId, requestContext.Partner.Name, message, args);
    }
    #endregion
    #region Critical

    /// <summary>
    /// Critical log
    /// </summary>
    public static void LogCritical<T>(this ILogger logger, IExecutionContext<T> context, string message, params object[] args)
        where T : ConnectorConfigurationBase
    {
        // Critical has two exception-taking overloads: one with a partner name and one with a
        // request context.
        Log(logger, LogLevel.Critical, context.CorrelationId, context.Partner.Name, message, args);
    }

    /// <summary>
    /// Critical log
    /// </summary>
    public static void LogCritical(this ILogger logger, Guid correlationId, IPartner partner, string message,
        params object[] args)
    {
        Log(logger, LogLevel.Critical, correlationId, partner.Name, message, args);
    }

    /// <summary>
    /// Critical log
    /// </summary>
    public static void LogCritical(this ILogger logger, Guid correlationId, string message, params object[] args)
    {
        Log(logger, LogLevel.Critical, correlationId, "", message, args);
    }

    /// <summary>
    /// Critical log
    /// </summary>
    public static void LogCritical(this ILogger logger, Guid correlationId, string server, string message,
        params object[] args)
    {
        Log(logger, LogLevel.Critical, correlationId, server, message, args);
    }

    /// <summary>
    /// Critical log
    /// </summary>
    public static void LogCritical(this ILogger logger, Exception ex, Guid correlationId, string partnerName, string message, params object[] args)
    {
        // ex travels with the message; a null partnerName becomes an empty partner marker.
        Log(logger, LogLevel.Critical, ex, correlationId, partnerName, message, args);
    }

    /// <summary>
    /// Critical log
    /// </summary>
    public static void LogCritical(this ILogger logger, Exception ex, IRequestContext requestContext, string message, params object[] args)
    {
        // requestContext.Partner must be non-null, since its Name fills the partner marker.
        Log(logger, LogLevel.Critical, ex, requestContext.CorrelationId, requestContext.Partner.Name, message, args);
    }
    #endregion

    #region Common

    /// <summary>
    /// LoggingUtils matches these exact spellings, so changing a prefix here needs the same change
    /// in its patterns.
    /// </summary>
    private const string CorrelationIdLogPrefix = "$correlationId<";
    private const string PartnerLogPrefix = "$partner<";
    private const string PrefixTerminator = ">";

    /// <summary>
    /// Logs based on LoggLevel
    /// </summary>
    public static void Log(this ILogger logger, LogLevel level, Guid correlationId, string partnerName, string message, params object[] args)
    {
        // Checked first so that nothing is concatenated for a disabled level.
        if (!logger.IsEnabled(level))
            return;

        // For partner "P1" and message "Sent {Count} items", the text becomes "$correlationId<",
        // then the Guid in its default hyphenated form, then ">$partner<P1>Sent {Count} items". A
        // null partner name gives "$partner<>".
        var newMessage = CorrelationIdLogPrefix + correlationId + PrefixTerminator + PartnerLogPrefix + (partnerName ?? string.Empty) + PrefixTerminator + message;
        // The combined text is the message template, so placeholders in message are still filled
        // from args by position; the Guid's default form adds no braces.
        logger.Log(level, newMessage, args);
    }

    /// <summary>
    /// Same layout as the method above, but the exception is passed on as well.
    /// </summary>
    public static void Log(this ILogger logger, LogLevel level, Exception ex, Guid correlationId, string partnerName, string message, params object[] args)
    {
        if (!logger.IsEnabled(level))
            return;

        var newMessage = CorrelationIdLogPrefix + correlationId + PrefixTerminator + PartnerLogPrefix + (partnerName ?? string.Empty) + PrefixTerminator + message;
        logger.Log(level, ex, newMessage, args);
    }

    #endregion
}
