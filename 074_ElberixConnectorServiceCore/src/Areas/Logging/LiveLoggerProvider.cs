/*
 * Forwards log entries to a live log. Each category gets one cached logger, which drops entries
 * whose category is not enabled in the category service. It then pulls the embedded correlation id
 * and partner name out of the formatted text, strips those markers, and hands the rest to the live
 * logger with a short category name and a UTC time. The category and time services are resolved
 * lazily on the first log call, but the live logger must already be resolvable when a logger is
 * created.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using System;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using Elberix.Connector.Service.Core.Areas.Logging.Model;

namespace Elberix.Connector.Service.Core.Areas.Logging;

public class LiveLoggerProvider : ILoggerProvider
{
    private readonly IServiceProvider? serviceProvider;
    /// <summary>
    /// One logger per category name; GetOrAdd returns the existing one, so repeated CreateLogger
    /// calls for the same name share it.
    /// </summary>
    private readonly ConcurrentDictionary<string, Logger> loggers = new();

    public LiveLoggerProvider(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
    }

    public ILogger CreateLogger(string categoryName)
    {
        return loggers.GetOrAdd(categoryName, CreateLoggerImplementation);
    }

    private Logger CreateLoggerImplementation(string name)
    {
        return new Logger(this.serviceProvider, name);
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }

    private sealed class Logger : ILogger
    {
        private readonly IServiceProvider? serviceProvider;
        private readonly string categoryName;
        private ILogCategoryService? categoryService;
        private IDateTimeService? dateTimeService;
        private readonly ILiveLogger liveLogger;
        public Logger(IServiceProvider? serviceProvider, string categoryName)
        {
            this.serviceProvider = serviceProvider;
            this.categoryName = categoryName;
            // Resolved eagerly: if no live logger is registered, GetRequiredService throws and
            // CreateLogger fails for this category.
            this.liveLogger = serviceProvider.GetRequiredService<ILiveLogger>();
        }
        public IDisposable BeginScope<TState>(TState state) => NullDisposable.Instance;
        /// <summary>
        /// Every level passes here; filtering happens only by category further down.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception,
            Func<TState, Exception?, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            // Cached only once resolved, so while the service is missing the lookup is retried on
            // each call and the entry is dropped.
            if (categoryService == null)
            {
                categoryService = this.serviceProvider?.GetService<ILogCategoryService>();
            }

            if (categoryService == null)
            {
                return;
            }

            dateTimeService ??= this.serviceProvider?.GetService<IDateTimeService>() ?? new DateTimeService();

            if (categoryService != null && !categoryService.IsCategoryEnabled(categoryName))
            {
                return;
            }

            var message = formatter(state, exception);
            // Example: "$correlationId<abc>$partner<P1>hello" gives correlationId "abc"; removing
            // every correlation marker leaves "$partner<P1>hello", from which the partner step
            // takes "P1" and leaves "hello".
            var correlationMatch = LoggingUtils.CorrelationIdMatch.Match(message);
            var correlationId = string.Empty;
            if (correlationMatch.Success)
            {
                correlationId = correlationMatch.Value;
                message = LoggingUtils.CorrelationIdMatchFull.Replace(message, "");
            }

            var serverMatch = LoggingUtils.ServerMatch.Match(message);
            var server = string.Empty;
            if (serverMatch.Success)
            {
                server = serverMatch.Value;
                message = LoggingUtils.ServerMatchFull.Replace(message, "");
            }
            
            liveLogger.AddLog(new LiveLoggingItem
            {
                Category = categoryService.GetShortName(this.categoryName),
                CorrelationId = correlationId,
                Log = message,
                LogLevel = logLevel,
                PartnerName = server,
                Time = dateTimeService.UtcNow
            });
        }
    }
}
