/*
 * Writes one formatted line per walk-log entry to a size-capped disk log, tagging each line with
 * the session login, connector name, a per-instance correlation GUID and the portlet. Instances
 * come only from the static factory, which returns null when walk logging is disabled, so callers
 * must check for null before logging.
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.DotNet.Log;

namespace ElbeRix.Portal2.Session.Service.Misc
{
    /// <summary>
    /// Simple disk walk-logger for query (query sets, query sets parts) connector(s).
    /// </summary>
    public class SimpleQueryDiskWalkLogger : IWalkLogger
    {
        private readonly IWebSession _session;
        private readonly string _portletInfo;
        private readonly string _connectorName;
        private readonly ILogWriter _writer;
        private readonly string _id;

        private SimpleQueryDiskWalkLogger(IWebSession session, int? portletId, string connectorName)
        {
            _session = session;
            // A fresh GUID per logger instance lets every line written through one logger be
            // grouped within the shared log file.
            _id = String.Format("(Log Correlation ID: {0})", Guid.NewGuid());
            // Null and zero ids both render as UNKNOWN; for example, 42 gives "(Portlet: 42)".
            _portletInfo = portletId.HasValue && portletId.Value != 0 ? String.Format("(Portlet: {0})", portletId) : "(Portlet: UNKNOWN)";
            _connectorName = connectorName;
            _writer = SimpleDiskEventLogger.GetLogger(CommonWebConfiguration.WalkLoggingPath, CommonWebConfiguration.WalkLogMaxSize, 10);
        }

        public void LogInfo(WalkLogContext context)
        {
            // The login is read on each call, not at construction, so it follows the session's
            // current flow session.
            _writer.LogEvent(String.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}][{1}ms][{2}][{3}]: {4}{5} > {6}",
                context.DateTime,
                context.Time,
                _session.CurrentFlowSession.Login,
                _connectorName,
                _id,
                _portletInfo,
                context.Info));
        }

        public static SimpleQueryDiskWalkLogger GetQueryWalkLoggerOrNull(IWebSession session, int? portletId, string connectorName)
        {
            // Returning null here avoids opening a disk writer at all while walk logging is
            // switched off.
            if (!CommonWebConfiguration.IsWalkLoggingEnabled)
            {
                return null;
            }
            return new SimpleQueryDiskWalkLogger(session, portletId, connectorName);
        }
    }
}
