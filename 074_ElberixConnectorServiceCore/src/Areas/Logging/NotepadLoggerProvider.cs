/*
 * Mirrors formatted log entries into open Notepad edit windows on Windows, using a window name per
 * log level plus a catch-all window. The provider reads the Logging:Notepad settings, re-reads
 * them on each configuration reload, and hands them to each per-category logger it creates. A
 * logger filters by its enabled flag and by category, strips the correlation and partner markers,
 * and formats one line. It then sends that line through User32 messages to a window found by its
 * title. Window handles are cached per logger and looked up again once a handle no longer refers
 * to a window.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.ObjectPool;
using Microsoft.Extensions.Primitives;
using Elberix.Connector.Runtime.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Elberix.Connector.Service.Core.Areas.Logging;

/// <summary>
/// Support logger that writes name of partner and name of correlationId before every log message
/// </summary>
public sealed class NotepadLoggerProvider : ILoggerProvider
{
    private readonly IServiceProvider? serviceProvider;
    private readonly ConcurrentDictionary<string, NotepadLogger> loggers = new();
    private readonly IDisposable? changeTokenDisposable;
    /// <summary>
    /// Shared with the reload callback, which pushes each new value into existing loggers through
    /// SetEnabled.
    /// </summary>
    private bool isEnabled;
    private bool ignoreCategory;
    private readonly ObjectPool<StringBuilder> stringBuilderPool;
    /// <summary>
    /// target and ignoreCategory are copied into a logger only when it is created. A reload
    /// therefore changes them for categories created later, while existing loggers keep their
    /// values.
    /// </summary>
    private NotepadLogLevelTarget target;

    public NotepadLoggerProvider(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
        var config = serviceProvider.GetService<IConfiguration>();
        // Without configuration the provider stays disabled permanently and no reload callback is
        // registered. target stays null, but no logger reads it because none is ever enabled.
        if (config == null)
        {
            this.isEnabled = false;
        }
        else
        {
            this.isEnabled = config.GetValue<bool>("Logging:Notepad:Enabled");
            this.ignoreCategory = config.GetValue<bool>("Logging:Notepad:IgnoreCategory");
            // When the LogLevelTarget section is missing, only All is set, to
            // "CaaS_LiveLogging.txt", so the window searched for is titled "CaaS_LiveLogging.txt -
            // Notepad".
            this.target = config.GetSection("Logging:Notepad:LogLevelTarget")
                .Get<NotepadLogLevelTarget>()
                ?? new NotepadLogLevelTarget { All = "CaaS_LiveLogging.txt" };
            // OnChange runs the lambda after every reload and re-registers itself; the returned
            // handle is released in Dispose.
            this.changeTokenDisposable = ChangeToken.OnChange(
                config.GetReloadToken,
                () =>
                {
                    // Updating the state of all CreatedLoggers
                    this.isEnabled = config.GetValue<bool>("Logging:Notepad:Enabled");
                    foreach (var current in this.loggers.Values)
                    {
                        current.SetEnabled(this.isEnabled);
                    }

                    this.ignoreCategory = config.GetValue<bool>("Logging:Notepad:IgnoreCategory");
                    this.target = config.GetSection("Logging:Notepad:LogLevelTarget")
                        .Get<NotepadLogLevelTarget>() ?? new NotepadLogLevelTarget { All = "CaaS_LiveLogging.txt" };
                });
        }

        // One StringBuilder pool is shared by every logger of this provider; WriteMessage borrows
        // a builder per entry and returns it.
        var objectPoolProvider = new DefaultObjectPoolProvider();
        this.stringBuilderPool = objectPoolProvider.CreateStringBuilderPool();
    }

    public ILogger CreateLogger(string categoryName)
    {
        return loggers.GetOrAdd(categoryName, CreateLoggerImplementation);
    }

    private NotepadLogger CreateLoggerImplementation(string name)
    {
        return new NotepadLogger(serviceProvider, stringBuilderPool, name, target, ignoreCategory, isEnabled);
    }

    public void Dispose()
    {
        this.changeTokenDisposable?.Dispose();
    }

    private sealed class NotepadLogger : ILogger
    {
        private readonly IServiceProvider serviceProvider;
        /// <summary>
        /// Evaluated once per logger; on other platforms IsEnabled is always false, so the User32
        /// calls below are never reached.
        /// </summary>
        private readonly bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        private readonly ObjectPool<StringBuilder> stringBuilderPool;
        private readonly string categoryName;
        /// <summary>
        /// Handles are cached per logger, so each category looks its windows up separately; a zero
        /// handle is cached when no window was found.
        /// </summary>
        private readonly ConcurrentDictionary<string, IntPtr> notepadWindows = new ConcurrentDictionary<string, IntPtr>();
        private readonly NotepadLogLevelTarget notepadLogLevelTarget;
        private readonly bool ignoreCategory;
        private bool enabled;
        private ILogCategoryService? categoryService;
        private IDateTimeService? dateTimeService;


        /// <summary>
        /// Thread-static because EnumWindowsCallback is a static method given no state through
        /// lParam. It reads the searched name and writes the found handle here without mixing
        /// searches running on different threads.
        /// </summary>
        [ThreadStatic]
        private static IntPtr _handle;
        [ThreadStatic]
        private static StringBuilder? _sb;
        [ThreadStatic]
        private static string? _targetWindow;
        /// <summary>
        /// Edit-control message that replaces the current selection with the given text, or inserts
        /// it at the caret when nothing is selected.
        /// </summary>
        private const int EM_REPLACESEL = 0xC2;

        [DllImport("User32.dll", EntryPoint = "FindWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindWindowEx(IntPtr hWndParent, IntPtr hWndChildAfter, string? lpszClass, string? lpszWindow);

        [DllImport("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        static extern bool EnumWindows(EnumWindowsDelegate lpEnumFunc, IntPtr lParam);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool EnumWindowsDelegate(IntPtr hWnd, IntPtr lParam);

        [DllImport("User32.dll", EntryPoint = "GetWindowText")]
        private static extern int GetWindowText(IntPtr hWndParent, StringBuilder sb, int maxCount);

        [DllImport("User32.dll", EntryPoint = "IsWindow")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWindow(IntPtr hWnd);

        public NotepadLogger(IServiceProvider serviceProvider, ObjectPool<StringBuilder> stringBuilderPool, string categoryName, NotepadLogLevelTarget notepadLogLevelTarget, bool ignoreCategory, bool isEnabled)
        {
            this.serviceProvider = serviceProvider;
            this.stringBuilderPool = stringBuilderPool;
            this.categoryName = categoryName;
            this.notepadLogLevelTarget = notepadLogLevelTarget;
            this.ignoreCategory = ignoreCategory;
            this.enabled = isEnabled;
        }

        public IDisposable BeginScope<TState>(TState state) => NullDisposable.Instance;

        public void SetEnabled(bool isEnabled)
        {
            this.enabled = isEnabled;
        }
        /// <summary>
        /// The level is not consulted: every level passes while the logger is enabled on Windows.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel) => this.isWindows && enabled;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;

            if (formatter == null)
            {
                throw new ArgumentNullException(nameof(formatter));
            }

            // Resolved lazily and cached once found; while the service is missing, every entry is
            // dropped and the lookup is retried.
            if (categoryService == null)
            {
                categoryService = this.serviceProvider.GetService<ILogCategoryService>();
            }

            if (categoryService == null)
            {
                return;
            }

            // With IgnoreCategory set, every category is written, but a category service must
            // still exist because it supplies the short name.
            if (!ignoreCategory && !categoryService.IsCategoryEnabled(categoryName))
            {
                return;
            }


            dateTimeService ??= this.serviceProvider?.GetService<IDateTimeService>() ?? new DateTimeService();

            var message = formatter(state, exception);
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
            // The time is UTC and formatted like "14:03:07.250", without a date.
            WriteMessage(dateTimeService.UtcNow.ToString("HH:mm:ss.fff"), logLevel, categoryService.GetShortName(categoryName), correlationId, server, message, exception);
        }

        private void WriteMessage(string timestamp, LogLevel logLevel, string categoryName, string? correlationId, string? partner, string message, Exception? ex)
        {
            var sb = stringBuilderPool.Get();
            try
            {
                // Produces, for example, "[info] [14:03:07.250] [P1] [abc] [Sender] hi" plus a
                // newline; an empty partner or correlation id gives "[] ".
                sb.Append('[').Append(GetLogLevelString(logLevel)).Append("] ");
                sb.Append('[').Append(timestamp).Append("] ");
                sb.Append('[').Append(partner).Append("] ");
                sb.Append('[').Append(correlationId).Append("] ");
                sb.Append('[').Append(categoryName).Append("] ");
                sb.AppendLine(message);
                if (ex != null)
                {
                    // Only the first line of the exception text is indented; ToString includes the
                    // message and the stack trace.
                    sb.Append("    ");
                    sb.AppendLine(ex.ToString());
                }

                // The line goes to the window named for this level, then also to the All window
                // unless the two names are equal.
                var targetWindow = notepadLogLevelTarget.GetTargetWindow(logLevel);
                WriteToNotepad(sb.ToString(), targetWindow);
                if (targetWindow != notepadLogLevelTarget.All)
                {
                    WriteToNotepad(sb.ToString(), notepadLogLevelTarget.All);
                }
            }
            finally
            {
                stringBuilderPool.Return(sb);
            }
        }

        private static string GetLogLevelString(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Trace:
                    return "trce";
                case LogLevel.Debug:
                    return "dbug";
                case LogLevel.Information:
                    return "info";
                case LogLevel.Warning:
                    return "warn";
                case LogLevel.Error:
                    return "fail";
                case LogLevel.Critical:
                    return "crit";
                default:
                    // LogLevel.None, or any value outside the six levels, throws here.
                    throw new ArgumentOutOfRangeException(nameof(logLevel));
            }
        }

        private void WriteToNotepad(string message, string targetWindow)
        {
            var edit = notepadWindows.GetOrAdd(targetWindow, s => FindNotepadWindow(targetWindow));

            // If the cached handle no longer names a window, it is treated as stale, for example
            // because the window was closed.
            SendMessage(edit, EM_REPLACESEL, 1, message);
            // When no window is open, zero is cached and the send goes nowhere. IsWindow(0) is
            // false, so the entry is removed and the search runs again. Each later message then
            // repeats one search until the window appears.
            if (!IsWindow(edit))
            {
                // Only the thread that actually removes the entry searches again and resends; a
                // thread that loses this race does not resend.
                if (notepadWindows.TryRemove(targetWindow, out var _))
                {
                    edit = notepadWindows.GetOrAdd(targetWindow, s => FindNotepadWindow(targetWindow));
                    SendMessage(edit, EM_REPLACESEL, 1, message);
                }
            }
        }

        private static IntPtr FindNotepadWindow(string targetWindow)
        {
            // Stores the name for the callback; _sb is allocated once per thread with room for
            // 4096 characters of title.
            _targetWindow = targetWindow;
            _sb ??= new StringBuilder(4096);
            try
            {
                EnumWindows(EnumWindowsCallback, IntPtr.Zero);
                return _handle;
            }
            finally
            {
                // Reset so the next search on this thread cannot return an old handle; zero is
                // returned when nothing matched.
                _handle = IntPtr.Zero;
                _sb.Clear();
            }
        }

        private static bool EnumWindowsCallback(IntPtr hWnd, IntPtr lParam)
        {
            var len = GetWindowText(hWnd, _sb, _sb!.Capacity);
            if (len < 0) { return true; }
            // A leading "*" is dropped before comparing, so titles with and without it both match.
            if (_sb.Length > 0 && _sb[0] == '*')
            {
                // Unsaved changes
                _sb.Remove(0, 1);
            }
            // The comparison is exact and case-sensitive: target "CaaS_LiveLogging.txt" matches
            // "CaaS_LiveLogging.txt - Notepad", and also "*CaaS_LiveLogging.txt - Notepad" once
            // the asterisk is removed.
            if (_sb.ToString() == $"{_targetWindow} - Notepad")
            {
                // The stored handle is the window's first child of class EDIT, which receives the
                // text, not the top-level window; returning false stops the enumeration.
                _handle = FindWindowEx(hWnd, IntPtr.Zero, "EDIT", null);
                return false;
            }
            return true;
        }
    }
}
